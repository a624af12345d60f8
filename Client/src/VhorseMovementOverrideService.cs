/*
 * Supplies the Vhorse movement override, building a new instance on every call.
 */
using Domain;

public class VhorseMovementOverrideService:IMovementOverrideService
{
	public VhorseMovementOverrideService()
	{
	}

	public virtual IMovementOverride GetOverride(GameState gs)
	{
		return new VhorseMovementOverride();
	}
}

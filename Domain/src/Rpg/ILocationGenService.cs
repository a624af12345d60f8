/*
 * Contract building a Location from a location id and a zone id.
 */
namespace Domain.Rpg
{
	public interface ILocationGenService
	{
		Location Generate(GameState gs, int locationId, int zoneId);
	}
}

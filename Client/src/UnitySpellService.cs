using Domain;
using Domain.Rpg;
using Services;
using Services.Rpg;

/// <summary>
/// Implement SendSpellCastCommandToServer to send the spell cast command onto the server
/// </summary>
public class UnitySpellService : SpellService
{
	public UnitySpellService()
	{
	}

	/// <summary>
	/// The command is forwarded unchanged. No local check or result happens here.
	/// </summary>
	public override void SendSpellCastCommandToServer(GameState gs, Command comm)
    {
        RealtimeClient.SendCommand(comm);
    }
}

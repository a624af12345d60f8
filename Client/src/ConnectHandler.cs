using Domain;
using Domain.Rpg;

/// <summary>
/// The zone's room has taken the player in (the answer to the Connect a connection starts with).
/// On a remote connection the client then asks for the zone's state; the local connection asks
/// for it itself as it connects. A refusal ends the move with its reason.
/// </summary>
public class ConnectHandler : IResultHandler, ISetupDictionary
{
	public object GetKey()
	{
		return "Connect";
	}

	public bool HandleResult(GameState gs, Result res)
	{
		if (gs == null || gs.fact == null || res == null)
		{
			return false;
		}
		if (!res.Ok)
		{
			gs.fact.GetInstance<IZoneGenService>().ShowGenError(gs, res.Msg);
			return false;
		}
		if (RealtimeClient.IsConnectedRemotely())
		{
			gs.fact.GetInstance<IWorldService>().ClientGetZoneState(gs);
		}
		return true;
	}
}

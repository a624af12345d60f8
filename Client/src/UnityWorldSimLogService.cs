/*
 * Wraps each world-sim action in an Ok result named AddWorldSimAction for the result service;
 * nothing is recorded when gs.rs is null.
 */
using Domain;
using Domain.Rpg;
using Services;
using Services.Rpg;

public class UnityWorldSimLogService : BaseWorldSimLogService
{
	public UnityWorldSimLogService()
	{
	}

	public override void AddNewAction(GameState gs, WorldSimAction action)
	{
		if (gs == null || action == null)
			return;
		if (gs.rs != null)
		{
			var r = new Result();
			r.Ok = true;
			r.Name = "AddWorldSimAction";
			r.Data = action;
			gs.rs.AddResult(r);
		}
	}
}

// The horse game's online command that no file of the project implements on the server side: an
// animal's event record (AnimalShow "Events"), the entries of any animal as the game's event data
// service loads them.
using Common;
using Domain;
using Domain.Vhorse;

namespace GameServer
{
	public partial class SessionCommandService
	{
		public Result LoadAnimalEventsComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			IVhorseEventDataService events = gs.fact.GetInstance<IVhorseEventDataService>();
			if (events == null)
			{
				return Refuse(comm, "This game has no events.");
			}
			return new Result() { Ok = true, Data = events.LoadAnimalEvents(gs, comm.GetLong("animalid")) };
		}
	}
}

/*
 * Server-side recorder: each action is wrapped in an "AddPlayerActionLog" command and posted to
 * one of the simulation queues that GetNewActions drains. AddWorldSimActionComm is the command
 * entry point that feeds an uploaded action into the same path.
 */
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
    public class ServerWorldSimLogService : BaseWorldSimLogService, IWorldSimLogService
    {
        protected MyRandom rand = new MyRandom();
        public override void AddNewAction(GameState gs, WorldSimAction action)
        {
            if (gs == null || action == null)
                return;
            var queueService = gs.fact.GetInstance<IQueueService>();
            var comm = new Command();
            comm.Name = "AddPlayerActionLog";
            comm.Data = action;
            // The queue index is a random number modulo WorldSimQueueCount; with a count of 1 it
            // is always 0.
            int num = rand.Next() % WorldSimQueueCount;
            queueService.AddMessage(comm,
                 $"{WorldSimQueueName}{num}");
        }

        public Result AddWorldSimActionComm(GameState gs, Command comm)
        {
            if (Common.Params.GSBad(gs))
            {
                return Common.Params.Failure(gs, comm);
            }
            // Data that is not a WorldSimAction becomes null, which AddNewAction ignores, yet the
            // result still reports success.
            AddNewAction(gs, comm.Data as WorldSimAction);
            return new Result() { Ok = true };
        }
    }
}

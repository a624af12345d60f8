/*
 * Client-side recorder that adds each non-null action to the game state's result set as an
 * "AddWorldSimAction" result instead of using a queue, and does nothing when there is no result
 * set.
 */
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
    public class ClientWorldSimLogService : BaseWorldSimLogService
    {
        public override void AddNewAction(GameState gs, WorldSimAction action)
        {
            if (gs == null || gs.rs == null || action == null)
            {
                return;
            }
            gs.rs.AddResult(new Result()
            {
                Ok = true,
                Name = "AddWorldSimAction",
                Data = action
            });
        }
    }
}

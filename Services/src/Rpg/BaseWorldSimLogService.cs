/*
 * Shared base for recording world simulation actions: subclasses decide where a single action
 * goes, and this class feeds lists through that method and drains the simulation queues. A queue's
 * name is WorldSimQueueName followed by an index below WorldSimQueueCount, so with a count of 1
 * the only queue is "WorldSimQueue0".
 */
using Domain;
using Domain.Rpg;
using System;
using System.Collections.Generic;

namespace Services.Rpg
{
    public abstract class BaseWorldSimLogService : IWorldSimLogService
    {
        public const string WorldSimQueueName = "WorldSimQueue";
        public const int WorldSimQueueCount = 1; // multiple queues, for slower sim server
        public abstract void AddNewAction(GameState gs, WorldSimAction action);
        public void AddNewActions(GameState gs, IList<WorldSimAction> list)
        {
            if (gs == null || list == null)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                AddNewAction(gs, list[i]);
            }
        }

        /// <summary>
        /// Reads batches of 20 from each queue until a batch comes back null or short, capped at
        /// 100 batches, so one call takes at most 2000 actions per queue; 45 waiting messages give
        /// batches of 20, 20 and 5. Messages whose Data is not a WorldSimAction are left out.
        /// </summary>
        public IList<WorldSimAction> GetNewActions(GameState gs)
        {
            IList<WorldSimAction> ret = new List<WorldSimAction>();
            if (gs == null || gs.fact == null)
                return ret;
            int maxToGetPerRound = 100;
            int numToGetPerBatch = 20;
            var queueService = gs.fact.GetInstance<IQueueService>();
            for (int j = 0; j < WorldSimQueueCount; j++)
            {
                string q = $"{WorldSimQueueName}{j}";
                for (int i = 0; i < maxToGetPerRound; i++)
                {
                    var msgs = queueService.GetMessages(q, numToGetPerBatch);

                    if (msgs != null)
                    {
                        for (int k = 0; k < msgs.Count; k++)
                        {
                            var wa = msgs[k].Data as WorldSimAction;
                            if (wa != null)
                            {
                                ret.Add(wa);
                            }
                        }
                    }
                    if (msgs == null || msgs.Count < numToGetPerBatch)
                    {
                        break;
                    }
                }
            }
            return ret;
        }
    }
}

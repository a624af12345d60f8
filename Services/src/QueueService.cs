using System.Collections.Generic;
using Domain;

namespace Services
{
    /// <summary>
    /// In-process queues. A queue name means the same queue for every instance in the process, so
    /// the player states that add messages and the world sim that reads them share it.
    /// </summary>
    public class QueueService : IQueueService, IService
    {
        private static Dictionary<string, Queue<Command>> _queues = new Dictionary<string, Queue<Command>>();

        public void AddMessage(Command message, string queueName)
        {
            if (message == null || queueName == null) return;
            lock (_queues)
            {
                Queue<Command> queue;
                if (!_queues.TryGetValue(queueName, out queue))
                {
                    queue = new Queue<Command>();
                    _queues[queueName] = queue;
                }
                queue.Enqueue(message);
            }
        }

        public IList<Command> GetMessages(string queueName, int maxCount)
        {
            List<Command> list = new List<Command>();
            if (queueName == null) return list;
            lock (_queues)
            {
                Queue<Command> queue;
                if (!_queues.TryGetValue(queueName, out queue)) return list;
                while (list.Count < maxCount && queue.Count > 0)
                {
                    list.Add(queue.Dequeue());
                }
            }
            return list;
        }
    }
}

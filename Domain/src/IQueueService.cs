using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// Named first-in first-out message queues.
	/// </summary>
	public interface IQueueService
	{
		void AddMessage(Command message, string queueName);

		/// <summary>
		/// Takes up to maxCount messages off the front of the queue; an empty list when there are
		/// none.
		/// </summary>
		IList<Command> GetMessages(string queueName, int maxCount);
	}
}

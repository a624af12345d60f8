// Stands in for UnityEngine.AsyncOperation: work going on outside the frame loop (a download, a web request, unloading assets) that a coroutine can wait for.
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal Task task;

		internal AsyncOperation(Task task)
		{
			this.task = task;
			if (task != null && !task.IsCompleted)
			{
				EngineLoop.Track(this);
			}
		}

		public bool isDone
		{
			get { return task == null || task.IsCompleted; }
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}
}

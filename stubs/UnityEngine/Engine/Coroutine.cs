// Stands in for UnityEngine.Coroutine: an IEnumerator run by EngineLoop, resumed when what it yielded is over (next frame, WaitForSeconds, a nested IEnumerator, another coroutine, a download).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int lastFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			_stack.Push(routine);
		}

		internal void Finish()
		{
			done = true;
			_stack.Clear();
			wait = null;
		}

		internal bool Ready()
		{
			object w = wait;
			if (w is WaitForSeconds)
			{
				return Time.time >= resumeAt;
			}
			if (w is WaitForEndOfFrame)
			{
				return false;
			}
			Coroutine other = w as Coroutine;
			if (other != null)
			{
				return other.done;
			}
			AsyncOperation op = w as AsyncOperation;
			if (op != null)
			{
				return op.isDone;
			}
			return true;
		}

		/// <summary>
		/// Runs the routine to its next yield; a yielded IEnumerator runs nested at once.
		/// </summary>
		internal void Advance()
		{
			wait = null;
			while (!done && _stack.Count > 0)
			{
				IEnumerator top = _stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (System.Exception ex)
				{
					Debug.LogException(ex);
					Finish();
					return;
				}
				if (done)
				{
					return;
				}
				if (!moved)
				{
					_stack.Pop();
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					_stack.Push(nested);
					continue;
				}
				wait = current;
				WaitForSeconds seconds = current as WaitForSeconds;
				if (seconds != null)
				{
					resumeAt = Time.time + seconds.seconds;
				}
				return;
			}
			Finish();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}

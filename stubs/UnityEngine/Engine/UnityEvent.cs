// Stands in for UnityEngine.Events.UnityEvent: an event whose listeners are wired in the Unity editor; with no editor there are none, so Invoke calls nothing.
namespace UnityEngine.Events
{
	public class UnityEvent
	{
		public void Invoke()
		{
		}
	}
}

// Stands in for UnityEngine.Time: game time that moves on by a fixed step each frame of EngineLoop, not by the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; private set; }

		internal static void Step(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}

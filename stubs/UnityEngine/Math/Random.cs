// Stands in for UnityEngine.Random: a pseudo-random source for scripts.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random _rand = new System.Random();

		/// <summary>
		/// An int from min (included) to max (excluded).
		/// </summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : _rand.Next(min, max);
		}

		/// <summary>
		/// A float from min to max, both included.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)_rand.NextDouble() * (max - min);
		}
	}
}

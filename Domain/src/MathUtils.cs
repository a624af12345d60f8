using System;

namespace Domain
{
	public static class MathUtils
	{
		/// <summary>
		/// A value in [min, max).
		/// </summary>
		public static float FloatRange(float min, float max, MyRandom rand)
		{
			return (float)(min + (max - min) * rand.NextDouble());
		}

		/// <summary>
		/// A value in [min, max) for bounds given as doubles; callers keep it as a float.
		/// </summary>
		public static float FloatRange(double min, double max, MyRandom rand)
		{
			return (float)(min + (max - min) * rand.NextDouble());
		}

		/// <summary>
		/// An int from min to max, both included.
		/// </summary>
		public static int IntRange(int min, int max, MyRandom rand)
		{
			if (max <= min)
			{
				return min;
			}
			return rand.Next(min, (int)Math.Min((long)max + 1, int.MaxValue));
		}

		public static int Clamp(int min, int value, int max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		public static float Clamp(float min, float value, float max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static float Sqrt(float val)
		{
			return (float)Math.Sqrt(val);
		}

		public static float Abs(float val)
		{
			return Math.Abs(val);
		}

		/// <summary>
		/// A smooth ramp: 0 up to start, 1 from end on, smoothstep in between.
		/// </summary>
		public static float GetSmoothScalePercent(float start, float end, float value)
		{
			if (end <= start)
			{
				return value < start ? 0f : 1f;
			}
			float t = Clamp(0f, (value - start) / (end - start), 1f);
			return t * t * (3f - 2f * t);
		}
	}
}

using System;

namespace Domain
{
	/// <summary>
	/// Seeded random numbers (SplitMix64): the same seed always gives the same sequence, on every
	/// platform and runtime.
	/// </summary>
	public class MyRandom
	{
		private ulong _state;

		public MyRandom() : this(DateTime.UtcNow.Ticks ^ Environment.TickCount64 ^ Guid.NewGuid().GetHashCode())
		{
		}

		public MyRandom(long seed)
		{
			_state = (ulong)seed;
		}

		private ulong NextULong()
		{
			_state += 0x9E3779B97F4A7C15UL;
			ulong z = _state;
			z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
			z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
			return z ^ (z >> 31);
		}

		/// <summary>
		/// A non-negative int below int.MaxValue.
		/// </summary>
		public int Next()
		{
			return (int)(NextULong() % int.MaxValue);
		}

		/// <summary>
		/// An int from min up to but not including max; min when the range is empty.
		/// </summary>
		public int Next(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			ulong range = (ulong)((long)max - min);
			return (int)(min + (long)(NextULong() % range));
		}

		/// <summary>
		/// A double in [0, 1).
		/// </summary>
		public double NextDouble()
		{
			return (NextULong() >> 11) * (1.0 / 9007199254740992.0);
		}
	}
}

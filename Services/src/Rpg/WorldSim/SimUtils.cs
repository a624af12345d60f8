using System;

namespace Services.Rpg.WorldSim
{
	public static class SimUtils
	{
		/// <summary>
		/// A density below its normal value of 1 grows back by step, up to 1; a higher one (set
		/// so by the game data) is left alone.
		/// </summary>
		public static float GrowBack(float density, float step)
		{
			if (density < 1)
			{
				return Math.Min(1, density + step);
			}
			return density;
		}
	}
}

using System;
using System.Collections.Generic;
using Domain;

namespace Assets.Scripts
{
	/// <summary>
	/// Random point sets that keep a minimum distance (Poisson disk samples).
	/// </summary>
	public class SamplingService : IService
	{
		/// <summary>
		/// Throws random points into the rectangle and keeps each one that is at least
		/// MinSeparation from every point kept before, until Count are kept or Count times
		/// MaxAttemptsPerItem points were tried. The same data gives the same points.
		/// </summary>
		public List<MyPoint2> PlanePoissonSample(GameState gs, SamplingData sd)
		{
			List<MyPoint2> points = new List<MyPoint2>();
			if (sd == null || sd.Count < 1 || sd.XMax <= sd.XMin || sd.YMax <= sd.YMin)
			{
				return points;
			}
			MyRandom rand = new MyRandom(sd.Seed);
			double minSep = Math.Max(0, sd.MinSeparation);
			// Points are filed by grid cell of the separation's size, so only the 3 x 3 cells
			// around a new point need checking.
			double cell = Math.Max(1, minSep);
			Dictionary<long, List<MyPoint2>> grid = new Dictionary<long, List<MyPoint2>>();
			long attempts = (long)sd.Count * Math.Max(1, sd.MaxAttemptsPerItem);
			for (long a = 0; a < attempts && points.Count < sd.Count; a++)
			{
				double x = MathUtils.FloatRange(sd.XMin, sd.XMax, rand);
				double y = MathUtils.FloatRange(sd.YMin, sd.YMax, rand);
				long gx = (long)Math.Floor(x / cell);
				long gy = (long)Math.Floor(y / cell);
				bool tooClose = false;
				for (long i = gx - 1; i <= gx + 1 && !tooClose; i++)
				{
					for (long j = gy - 1; j <= gy + 1 && !tooClose; j++)
					{
						List<MyPoint2> list;
						if (!grid.TryGetValue(i * 1000003 + j, out list))
						{
							continue;
						}
						foreach (MyPoint2 p in list)
						{
							if ((p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y) < minSep * minSep)
							{
								tooClose = true;
								break;
							}
						}
					}
				}
				if (tooClose)
				{
					continue;
				}
				MyPoint2 pt = new MyPoint2(x, y);
				points.Add(pt);
				long key = gx * 1000003 + gy;
				if (!grid.ContainsKey(key))
				{
					grid[key] = new List<MyPoint2>();
				}
				grid[key].Add(pt);
			}
			return points;
		}
	}
}

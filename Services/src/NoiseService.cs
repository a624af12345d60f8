using System;
using Domain;

namespace Services
{
	/// <summary>
	/// Perlin gradient noise maps. The same seed and arguments always give the same map.
	/// </summary>
	public class NoiseService : IService
	{
		/// <summary>
		/// A width x height map of fractal Perlin noise. frequency is the number of noise cycles
		/// across the larger side of the map; each further octave doubles the frequency and
		/// multiplies the amplitude by persistence. Values lie roughly within plus or minus the sum
		/// of the octave amplitudes. zStart picks the slice through the 3D noise; xStart and yStart
		/// shift the map in cells.
		/// </summary>
		public float[,] Perlin(GameState gs, double persistence, double frequency, double amplitude, int octaves,
			int seed, int width, int height, double zStart = 0, double xStart = 0, double yStart = 0)
		{
			float[,] map = new float[Math.Max(0, width), Math.Max(0, height)];
			if (width < 1 || height < 1)
			{
				return map;
			}
			if (octaves < 1)
			{
				octaves = 1;
			}

			MyRandom rand = new MyRandom(seed);
			int[] perm = CreatePermutation(rand);
			// Each octave samples the noise at its own offset, so the octaves do not line up and
			// no sample falls on a lattice point, where the noise is always 0.
			double[] offX = new double[octaves];
			double[] offY = new double[octaves];
			double[] offZ = new double[octaves];
			for (int o = 0; o < octaves; o++)
			{
				offX[o] = rand.NextDouble() * 256 + 0.5;
				offY[o] = rand.NextDouble() * 256 + 0.5;
				offZ[o] = rand.NextDouble() * 256 + 0.5;
			}

			double step = frequency / Math.Max(width, height);
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					double total = 0;
					double freq = 1;
					double amp = amplitude;
					for (int o = 0; o < octaves; o++)
					{
						total += amp * Noise(perm,
							(x + xStart) * step * freq + offX[o],
							(y + yStart) * step * freq + offY[o],
							zStart * freq + offZ[o]);
						freq *= 2;
						amp *= persistence;
					}
					map[x, y] = (float)total;
				}
			}
			return map;
		}

		private static int[] CreatePermutation(MyRandom rand)
		{
			int[] p = new int[256];
			for (int i = 0; i < 256; i++)
			{
				p[i] = i;
			}
			for (int i = 255; i > 0; i--)
			{
				int j = rand.Next() % (i + 1);
				int t = p[i];
				p[i] = p[j];
				p[j] = t;
			}
			int[] perm = new int[512];
			for (int i = 0; i < 512; i++)
			{
				perm[i] = p[i & 255];
			}
			return perm;
		}

		/// <summary>
		/// Perlin's improved gradient noise at one point, in about -1..1.
		/// </summary>
		private static double Noise(int[] p, double x, double y, double z)
		{
			double fx = Math.Floor(x);
			double fy = Math.Floor(y);
			double fz = Math.Floor(z);
			int X = (int)((long)fx & 255);
			int Y = (int)((long)fy & 255);
			int Z = (int)((long)fz & 255);
			x -= fx;
			y -= fy;
			z -= fz;
			double u = Fade(x);
			double v = Fade(y);
			double w = Fade(z);

			int A = p[X] + Y;
			int AA = p[A] + Z;
			int AB = p[A + 1] + Z;
			int B = p[X + 1] + Y;
			int BA = p[B] + Z;
			int BB = p[B + 1] + Z;

			return Lerp(w,
				Lerp(v,
					Lerp(u, Grad(p[AA], x, y, z), Grad(p[BA], x - 1, y, z)),
					Lerp(u, Grad(p[AB], x, y - 1, z), Grad(p[BB], x - 1, y - 1, z))),
				Lerp(v,
					Lerp(u, Grad(p[AA + 1], x, y, z - 1), Grad(p[BA + 1], x - 1, y, z - 1)),
					Lerp(u, Grad(p[AB + 1], x, y - 1, z - 1), Grad(p[BB + 1], x - 1, y - 1, z - 1))));
		}

		private static double Fade(double t)
		{
			return t * t * t * (t * (t * 6 - 15) + 10);
		}

		private static double Lerp(double t, double a, double b)
		{
			return a + t * (b - a);
		}

		private static double Grad(int hash, double x, double y, double z)
		{
			int h = hash & 15;
			double u = h < 8 ? x : y;
			double v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
			return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
		}
	}
}

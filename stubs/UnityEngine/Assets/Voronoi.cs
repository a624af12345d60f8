// Stands in for the BenTools.Mathematics Voronoi library (Vector, VoronoiEdge, VoronoiGraph, Fortune): the Voronoi diagram of 2D points, computed here as the dual of their Delaunay triangulation. An edge open to infinity has an unknown (NaN) vertex.
using System;
using System.Collections;
using System.Collections.Generic;

namespace BenTools.Mathematics
{
	public class Vector
	{
		private readonly double[] _data;

		public Vector(int dim)
		{
			_data = new double[dim];
		}

		public Vector(params double[] x)
		{
			_data = (double[])x.Clone();
		}

		public double this[int i]
		{
			get { return _data[i]; }
			set { _data[i] = value; }
		}

		public int Dim
		{
			get { return _data.Length; }
		}

		public override bool Equals(object obj)
		{
			Vector v = obj as Vector;
			if (v == null || v._data.Length != _data.Length)
			{
				return false;
			}
			for (int i = 0; i < _data.Length; i++)
			{
				if (!_data[i].Equals(v._data[i]))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int h = 17;
			foreach (double d in _data)
			{
				h = h * 31 + d.GetHashCode();
			}
			return h;
		}

		public override string ToString()
		{
			return "(" + string.Join(";", Array.ConvertAll(_data, d => d.ToString())) + ")";
		}
	}

	public class VoronoiEdge
	{
		public Vector LeftData;
		public Vector RightData;
		public Vector VVertexA = Fortune.VVUnkown;
		public Vector VVertexB = Fortune.VVUnkown;
	}

	public class VoronoiGraph
	{
		public HashSet<Vector> Vertizes = new HashSet<Vector>();
		public HashSet<VoronoiEdge> Edges = new HashSet<VoronoiEdge>();
	}

	public static class Fortune
	{
		public static readonly Vector VVUnkown = new Vector(double.NaN, double.NaN);

		private struct Tri
		{
			public int a;
			public int b;
			public int c;
			public double cx;
			public double cy;
			public double r2;
		}

		/// <summary>
		/// Each edge separates two sites (LeftData, RightData) and runs between two Voronoi vertices
		/// (the circumcentres of the Delaunay triangles on either side).
		/// </summary>
		public static VoronoiGraph ComputeVoronoiGraph(IEnumerable datapoints)
		{
			VoronoiGraph graph = new VoronoiGraph();
			List<Vector> sites = new List<Vector>();
			HashSet<Vector> seen = new HashSet<Vector>();
			foreach (Vector v in datapoints)
			{
				if (v != null && seen.Add(new Vector(v[0], v[1])))
				{
					sites.Add(v);
				}
			}
			if (sites.Count < 2)
			{
				return graph;
			}

			int n = sites.Count;
			double[] xs = new double[n + 3];
			double[] ys = new double[n + 3];
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			for (int i = 0; i < n; i++)
			{
				xs[i] = sites[i][0];
				ys[i] = sites[i][1];
				minX = Math.Min(minX, xs[i]);
				minY = Math.Min(minY, ys[i]);
				maxX = Math.Max(maxX, xs[i]);
				maxY = Math.Max(maxY, ys[i]);
			}
			double span = Math.Max(Math.Max(maxX - minX, maxY - minY), 1.0) * 1000.0;
			double midX = (minX + maxX) / 2, midY = (minY + maxY) / 2;
			xs[n] = midX - 2 * span;
			ys[n] = midY - span;
			xs[n + 1] = midX + 2 * span;
			ys[n + 1] = midY - span;
			xs[n + 2] = midX;
			ys[n + 2] = midY + 2 * span;

			List<Tri> tris = new List<Tri>();
			Tri super;
			if (MakeTri(n, n + 1, n + 2, xs, ys, out super))
			{
				tris.Add(super);
			}
			for (int p = 0; p < n; p++)
			{
				List<Tri> keep = new List<Tri>();
				Dictionary<long, int> boundary = new Dictionary<long, int>();
				List<int[]> edges = new List<int[]>();
				foreach (Tri t in tris)
				{
					double dx = xs[p] - t.cx, dy = ys[p] - t.cy;
					if (dx * dx + dy * dy < t.r2)
					{
						AddEdge(t.a, t.b, boundary, edges);
						AddEdge(t.b, t.c, boundary, edges);
						AddEdge(t.c, t.a, boundary, edges);
					}
					else
					{
						keep.Add(t);
					}
				}
				foreach (int[] e in edges)
				{
					Tri nt;
					if (boundary[Key(e[0], e[1])] == 1 && MakeTri(e[0], e[1], p, xs, ys, out nt))
					{
						keep.Add(nt);
					}
				}
				tris = keep;
			}

			Dictionary<long, List<Tri>> byEdge = new Dictionary<long, List<Tri>>();
			List<long> order = new List<long>();
			foreach (Tri t in tris)
			{
				if (t.a >= n || t.b >= n || t.c >= n)
				{
					continue;
				}
				graph.Vertizes.Add(new Vector(t.cx, t.cy));
				foreach (long k in new long[] { Key(t.a, t.b), Key(t.b, t.c), Key(t.c, t.a) })
				{
					List<Tri> list;
					if (!byEdge.TryGetValue(k, out list))
					{
						list = new List<Tri>();
						byEdge[k] = list;
						order.Add(k);
					}
					list.Add(t);
				}
			}

			if (order.Count == 0)
			{
				List<int> sorted = new List<int>();
				for (int i = 0; i < n; i++)
				{
					sorted.Add(i);
				}
				sorted.Sort((i, j) => xs[i] != xs[j] ? xs[i].CompareTo(xs[j]) : ys[i].CompareTo(ys[j]));
				for (int i = 0; i + 1 < sorted.Count; i++)
				{
					graph.Edges.Add(new VoronoiEdge { LeftData = sites[sorted[i]], RightData = sites[sorted[i + 1]] });
				}
				return graph;
			}

			foreach (long k in order)
			{
				List<Tri> list = byEdge[k];
				VoronoiEdge edge = new VoronoiEdge
				{
					LeftData = sites[(int)(k / (n + 3))],
					RightData = sites[(int)(k % (n + 3))],
					VVertexA = new Vector(list[0].cx, list[0].cy)
				};
				if (list.Count > 1)
				{
					edge.VVertexB = new Vector(list[1].cx, list[1].cy);
					if (Math.Abs(list[0].cx - list[1].cx) < 1e-10 && Math.Abs(list[0].cy - list[1].cy) < 1e-10)
					{
						continue;
					}
				}
				graph.Edges.Add(edge);
			}
			return graph;

			long Key(int i, int j)
			{
				return i < j ? (long)i * (n + 3) + j : (long)j * (n + 3) + i;
			}

			void AddEdge(int i, int j, Dictionary<long, int> boundary, List<int[]> edges)
			{
				long k = Key(i, j);
				int count;
				boundary.TryGetValue(k, out count);
				if (count == 0)
				{
					edges.Add(new int[] { i, j });
				}
				boundary[k] = count + 1;
			}
		}

		private static bool MakeTri(int a, int b, int c, double[] xs, double[] ys, out Tri t)
		{
			t = new Tri { a = a, b = b, c = c };
			double ax = xs[a], ay = ys[a], bx = xs[b], by = ys[b], cx = xs[c], cy = ys[c];
			double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
			if (Math.Abs(d) < 1e-12)
			{
				return false;
			}
			double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
			t.cx = (a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d;
			t.cy = (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d;
			t.r2 = (ax - t.cx) * (ax - t.cx) + (ay - t.cy) * (ay - t.cy);
			return true;
		}
	}
}

/*
 * Float RGBA colour with scaling and addition over all four channels. Each operator returns a new
 * instance and leaves its operands unchanged.
 */
namespace Domain
{
	public class MyColorF
	{
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }

		public MyColorF()
		{
		}

		public static MyColorF operator *(MyColorF c, float f)
		{
			// Alpha scales too, and nothing is clamped: (1, 0.5, 0, 1) * 0.5 gives (0.5, 0.25, 0,
			// 0.5).
			return new MyColorF() { R = c.R * f, G = c.G * f, B = c.B * f, A = c.A * f };
		}

		public static MyColorF operator +(MyColorF a, MyColorF b)
		{
			return new MyColorF() { R = a.R + b.R, G = a.G + b.G, B = a.B + b.B, A = a.A + b.A };
		}
	}
}

/*
 * Mutable float point with X, Y and Z, all zero when built with no arguments.
 */
namespace Domain
{
	public class MyPointF
	{
		public float X { get; set; }
		public float Y { get; set; }
		public float Z { get; set; }

		public MyPointF()
		{
		}

		public MyPointF(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}
}

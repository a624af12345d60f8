namespace Assets.Scripts
{
	/// <summary>
	/// A point on a plane.
	/// </summary>
	public class MyPoint2
	{
		public double X { get; set; }
		public double Y { get; set; }

		public MyPoint2(double x, double y)
		{
			X = x;
			Y = y;
		}
	}
}

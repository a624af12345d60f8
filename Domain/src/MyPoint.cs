/*
 * Mutable integer point; the parameterless constructor leaves it at (0, 0).
 */
namespace Domain
{
	public class MyPoint
	{
		public int X { get; set; }
		public int Y { get; set; }

		public MyPoint()
		{
		}

		public MyPoint(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}

using System;

namespace Domain.Rpg
{
	/// <summary>
	/// A place inside a zone (a clearing, a town, a ranch plot), centred at (CenterX, CenterY) with
	/// half sizes XSize and YSize, in heightmap cells.
	/// </summary>
	public class Location : WorldObject
	{
		public int ZoneId { get; set; }
		public int LocationTypeId { get; set; }
		public int Seed { get; set; }
		public int CenterX { get; set; }
		public int CenterY { get; set; }
		public int XSize { get; set; }
		public int YSize { get; set; }

		/// <summary>
		/// Locations with an even seed are laid out as boxes (plots that hold maps and fences),
		/// those with an odd seed as round clearings.
		/// </summary>
		public bool IsRectangular()
		{
			return Seed % 2 == 0;
		}

		public bool Contains(float x, float y)
		{
			float dx = Math.Abs(x - CenterX);
			float dy = Math.Abs(y - CenterY);
			if (IsRectangular())
			{
				return dx <= XSize && dy <= YSize;
			}
			if (XSize < 1 || YSize < 1)
			{
				return false;
			}
			return (dx * dx) / (XSize * XSize) + (dy * dy) / (YSize * YSize) <= 1;
		}
	}
}

using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// A point of a road network at (X, Y) with the ids of the points it may connect to. PosId is
	/// a key made from its position.
	/// </summary>
	public class VertexEdges
	{
		public int Id { get; set; }
		public int PosId { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
		public List<int> AdjacentVerts { get; set; }

		public VertexEdges()
		{
			AdjacentVerts = new List<int>();
		}
	}
}

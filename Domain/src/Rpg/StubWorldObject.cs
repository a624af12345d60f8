namespace Domain.Rpg
{
	/// <summary>
	/// The position, heading (degrees) and speed of a monster where no scene object exists (on the
	/// server), also sent to clients to move their objects. StartX/StartZ is where the current
	/// move began.
	/// </summary>
	public class StubWorldObject
	{
		public float X { get; set; }
		public float Z { get; set; }
		public float Rot { get; set; }
		public float Speed { get; set; }
		public float StartX { get; set; }
		public float StartZ { get; set; }
	}
}

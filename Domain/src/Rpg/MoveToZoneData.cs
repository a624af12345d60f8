namespace Domain.Rpg
{
	/// <summary>
	/// Who enters a zone, through which entrance, and where and how the mover stands when its
	/// position is already known.
	/// </summary>
	public class MoveToZoneData
	{
		public IMonster ch { get; set; }
		public string entrance { get; set; }
		public StubWorldObject WorldStub { get; set; }
	}
}

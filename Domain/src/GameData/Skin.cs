namespace Domain
{
	/// <summary>
	/// A look a team can pick in the board game; its art files start with FileNamePrefix.
	/// </summary>
	public class Skin
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string FileNamePrefix { get; set; }
	}
}

namespace Domain
{
	/// <summary>
	/// A named file of the game (a sound, a texture) and where to get it.
	/// </summary>
	public class DataFile
	{
		public string Key { get; set; }
		public string Url { get; set; }
	}
}

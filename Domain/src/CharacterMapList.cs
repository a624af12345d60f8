namespace Domain
{
	/// <summary>
	/// The maps a character has made; CurrId holds the map ids sent when loading a zone.
	/// </summary>
	public class CharacterMapList
	{
		public string CurrId { get; set; }
	}
}

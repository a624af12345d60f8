namespace Domain
{
	/// <summary>
	/// A named text kept in the game data (read with GameData.GetSetting), e.g. "HelpText".
	/// </summary>
	public class GameDataSetting
	{
		public string Key { get; set; }
		public string Value { get; set; }
	}
}

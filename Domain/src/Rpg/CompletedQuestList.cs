namespace Domain.Rpg
{
	/// <summary>
	/// The quests a character has completed; Id is the character's id.
	/// </summary>
	public class CompletedQuestList
	{
		public string Id { get; set; }
	}
}

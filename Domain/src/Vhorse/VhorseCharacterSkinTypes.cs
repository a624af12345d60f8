namespace Domain.Vhorse
{
	/// <summary>
	/// A skin worn by a character, one per slot; CharacterId is the appearance row id.
	/// </summary>
	public class VhorseCharacterSkinTypes
	{
		public long Id { get; set; }
		public long CharacterId { get; set; }

		/// <summary>
		/// The slot of the skin (SkinType.Slot).
		/// </summary>
		public string SkinType { get; set; }
		public string SkinNameId { get; set; }
	}
}

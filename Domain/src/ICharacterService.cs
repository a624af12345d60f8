namespace Domain
{
	public interface ICharacterService
	{
		Character CreateCharacterObject();
		Character Load(string id, IRepositoryFactory repoFact);
		bool Save(Character ch, IRepositoryFactory repoFact, string id = "");

		/// <summary>
		/// Gives a new character (gs.ch when ch is null) its starting values and a place in the
		/// user's character list.
		/// </summary>
		void SetupNewCharacter(GameState gs, Character ch);

		/// <summary>
		/// Carries the progress held in gs.ch over to the freshly loaded copy of the same character.
		/// </summary>
		void UpdateFromLocalData(GameState gs, Character ch);

		/// <summary>
		/// Makes the user's character (the current one when charId is empty) gs.ch and returns it.
		/// </summary>
		Character LoadMyCharacter(GameState gs, string charId = "");
	}
}

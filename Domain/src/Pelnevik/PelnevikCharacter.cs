using Domain.Rpg;
using Domain.Vhorse;

namespace Domain.Pelnevik
{
	/// <summary>
	/// A character (ranch) of the animal game: the animal it rides, the ranch it is visiting and
	/// the public view of the character it looks at. VhorseCharacter is the class the game uses.
	/// </summary>
	public class PelnevikCharacter : RpgCharacter
	{
		public long CurrentRidingAnimalId { get; set; }

		/// <summary>
		/// The user (database id) and character whose ranch this character is in; 0 on its own.
		/// </summary>
		public long VisitingRanchOfThisUserDatabaseId { get; set; }
		public string VisitingRanchOfThisCharId { get; set; }

		public VhorseCharacterPublicView ViewingChar { get; set; }
	}
}

/*
 * Contract that changes the character's skin type by id, returning a bool.
 */
namespace Domain
{
	public interface ICharacterSkinService
	{
		bool ChangeSkinType(GameState gs, int skintypeid);
	}
}

/*
 * Skin types subclass with no members beyond those it inherits.
 */
using Domain.Vhorse;

namespace Domain.Pelnevik
{
	public class PelnevikCharacterSkinTypes : VhorseCharacterSkinTypes
	{
	}
}

/*
 * Equipment subclass that adds no members; all data comes from its base.
 */
using Domain.Vhorse;

namespace Domain.Pelnevik
{
	public class PelnevikCharacterEquipment : VhorseCharacterEquipment
	{
	}
}

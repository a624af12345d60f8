/*
 * Character subclass of RpgCharacter that adds no members of its own.
 */
using Domain.Rpg;

namespace Domain.Genrpg
{
	public class GenrpgCharacter : RpgCharacter
	{
	}
}

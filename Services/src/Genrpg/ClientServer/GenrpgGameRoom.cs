using Domain.Genrpg;
using Domain.Rpg;
using Services.Rpg.ClientServer;

namespace Services.Genrpg.ClientServer
{
	/// <summary>
	/// The zone room of Genrpg: the plain RPG room with this game's user and character.
	/// </summary>
	public class GenrpgGameRoom : RpgGameRoom<GenrpgUser, GenrpgCharacter, RpgGameData>
	{
	}
}

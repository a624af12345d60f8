/*
 * Binds the generic client connector to the Genrpg user, character, game data and room types, and
 * serves it as IClientConnectorService.
 */
using Domain;
using Domain.Rpg;
using Assets.Scripts.GameNetwork;
using Services.Genrpg.ClientServer;
using UnityEngine;
using Domain.Genrpg;

public class GenrpgClientConnectorService : BaseClientConnectorService<GenrpgUser,GenrpgCharacter,RpgGameData, GenrpgGameRoom>, IClientConnectorService
{
}

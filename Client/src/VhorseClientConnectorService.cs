/*
 * Binds the shared client connector to the Vhorse user, character, game data and room types.
 */
using Domain;
using Domain.Vhorse;
using Assets.Scripts.GameNetwork;
using Services.Vhorse.ClientServer;

public class VhorseClientConnectorService:BaseClientConnectorService<VhorseUser,VhorseCharacter,VhorseGameData ,VhorseGameRoom>
{
	public VhorseClientConnectorService()
	{
	}
}

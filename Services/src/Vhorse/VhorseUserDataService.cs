using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse
{
    public class VhorseUserDataService : UserDataService<VhorseDataUser, VhorseDataUserFull>
    {		
		// Override to get the basic user and then add animals. If a charId is specified, only return animals owned by that char
		public override DataUserFull LoadFullUser(GameState gs, long dbId, string CharId)
		{
			if(gs == null || gs.fact == null) return null;
			
			VhorseDataUserFull fullUser = base.LoadFullUser(gs, dbId, "") as VhorseDataUserFull;
			// If the base result is not a VhorseDataUserFull, null is returned and no animals are
			// loaded.
			if(fullUser != null)
			{
				IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
			    fullUser.Animals = ads.LoadUserAnimals(gs, dbId, CharId);
				fullUser.PublicView = ads.LoadViewingChar(gs, dbId, CharId);
			}
			
			// Return
			return fullUser;
		}
	}
}

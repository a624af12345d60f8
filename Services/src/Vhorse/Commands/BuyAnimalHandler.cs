/*
 * Handles the client side of a BuyAnimal reply by showing either the server's message or a success
 * line on the AnimalShow screen's error text.
 */
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse.Commands
{
    public class BuyAnimalHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "BuyAnimal";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
			
			IScreenService sc = gs.fact.GetInstance<IScreenService>();
			// Only an exact empty string counts as success here, so a null message also takes the
			// error branch and shows as a single space.
			if(res.Msg != "")
			{
				sc.SetText(gs, "AnimalShow", "ErrorText", " " + res.Msg);	
			}
			else
			{
				AnimalFull a = res.Data as AnimalFull;
				// The animal is added locally only when both it and its Data are present, but the
				// purchased text is shown either way; the returned res.Ok still reports the server
				// status.
				if(a != null && a.Data != null)
				{
		 			ClientUserAnimalService cu = gs.fact.GetInstance<ClientUserAnimalService>();
					cu.AddMyFullAnimal(gs, res.Data as AnimalFull);
				}
				sc.SetText(gs, "AnimalShow", "ErrorText", "Animal Purchased!");
			}
			
			// All done
			return res.Ok;
		}
    }
}

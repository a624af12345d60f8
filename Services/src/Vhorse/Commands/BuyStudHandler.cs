using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Client reaction to BuyStud, which moves to the breeding screen on success.
    /// </summary>
    public class BuyStudHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "BuyStud";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
			
			IScreenService sc = gs.fact.GetInstance<IScreenService>();
			if(res.Msg != "")
			{
				sc.SetText(gs, "AnimalShow", "ErrorText", " " + res.Msg);	
				// Any message stops the flow before the breeding screen opens.
				return false;
			}
			
			// Go to breeding screen
			sc.ShowScreen(gs, "AnimalBreed", true, res.Data);
			
			// All done
			return res.Ok;
		}
    }
}

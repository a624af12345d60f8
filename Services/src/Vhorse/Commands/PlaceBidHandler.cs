using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Client reaction to PlaceBid, where only successful messages are shown.
    /// </summary>
    public class PlaceBidHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "PlaceBid";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
		
			// A failed bid shows nothing on screen.
			if(!res.Ok)
			{
				return false;
			}
			
			if(!string.IsNullOrEmpty(res.Msg))
			{
				IScreenService sc = gs.fact.GetInstance<IScreenService>();
				sc.SetText(gs, "AnimalShow", "ErrorText", res.Msg);			
			}
			
			// All done
			return res.Ok;
		}
    }
}

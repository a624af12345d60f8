using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    /// <summary>
    /// Applies the skin returned by the server to the character.
    /// </summary>
    public class ChangeSkinTypeHandler : IResultHandler, ISetupDictionary
    {
  		// The command, for debugging
		public object GetKey()
		{
			return "ChangeSkinType";
		}

		// What do we do with a successful result?
		public bool HandleResult(GameState gs, Result res)
		{
			if(gs == null || res == null) return false;
			
			// Get the skin
			SkinType skin = res.Data as SkinType;
			
			// Save it
			if(skin != null)
			{
				ICharacterSkinService ser = gs.fact.GetInstance<ICharacterSkinService>();
				// A missing skin is skipped quietly, and the method still returns true.
				ser.ChangeSkinType(gs, skin.Id);
			}
			
			// All done
			return true;
		}
    }
}

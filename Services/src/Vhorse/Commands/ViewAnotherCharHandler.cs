/*
 * Stores the public character view from a "ViewAnotherChar" result on the current VhorseCharacter
 * as ViewingChar.
 */
using Domain;
using Domain.Vhorse;

namespace Services.Vhorse.Commands
{
    public class ViewAnotherCharHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "ViewAnotherChar";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || res == null)
                return false;

            VhorseCharacterPublicView vchartr = res.Data as VhorseCharacterPublicView;
            VhorseCharacter vchar = gs.ch as VhorseCharacter;
            // If either the view or the Vhorse character is missing, nothing is stored, yet the
            // handler returns true.
            if (vchartr != null && vchar != null)
            {
                vchar.ViewingChar = vchartr;
                gs.ch = vchar;
            }
            return true;
        }
    }
}

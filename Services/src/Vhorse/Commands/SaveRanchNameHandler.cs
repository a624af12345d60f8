/*
 * Handles "SaveRanchName": when the result carries a message, the user's SecondName is passed to
 * IUserService.SaveRanchName and the result's Ok flag is returned.
 */
using Domain;
using Domain.Vhorse;
using System;

namespace Services.Vhorse.Commands
{
    public class SaveRanchNameHandler : IResultHandler, ISetupDictionary
    {
        public object GetKey()
        {
            return "SaveRanchName";
        }
        public bool HandleResult(GameState gs, Result res)
        {
            if (gs == null || gs.fact == null || res == null
                || gs.user == null)
            {
                return false;
            }
            var screenServ = gs.fact.GetInstance<IScreenService>();
            if (gs.user == null)
            {
                return false;
            }
            // An empty or null message is replaced with a default, and the handler returns false
            // without saving.
            if (String.IsNullOrEmpty(res.Msg))
            {
                res.Msg = "Name error";
                return false;
            }

            var aserv = gs.fact.GetInstance<IUserService>();
            aserv.SaveRanchName(gs, gs.user.SecondName);
            return res.Ok;
        }
    }
}

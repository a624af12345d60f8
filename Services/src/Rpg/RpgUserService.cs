using System;
using Domain;
using Common;

namespace Services.Rpg
{
    /// <summary>
    /// Users of the RPG games, who play characters: the ranch name is also the name of the current
    /// character.
    /// </summary>
    public class RpgUserService<T> : BaseUserService<T> where T : User, new()
    {
        public override bool SaveRanchName(GameState gs, string name)
        {
            if (!base.SaveRanchName(gs, name)) return false;
            if (gs.ch != null && gs.fact != null)
            {
                gs.ch.Name = gs.user.SecondName;
                ICharacterService charServ = gs.fact.GetInstance<ICharacterService>();
                if (charServ != null) charServ.Save(gs.ch, gs.repoFact);
            }
            return true;
        }

        /// <summary>
        /// Answers with the saved name as Msg; an empty Msg tells the client the name was refused.
        /// </summary>
        public Result SaveRanchNameComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            string name = comm.GetVar("name");
            if (!SaveRanchName(gs, name))
            {
                return new Result("", false) { Name = "SaveRanchName" };
            }
            return new Result(gs.user.SecondName, true) { Name = "SaveRanchName" };
        }
    }
}

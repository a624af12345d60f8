/*
 * Saves a DataUser through the state's repository under the id the object itself carries, and
 * returns false when no repository is available.
 */
using Domain;

namespace Services.Rpg
{
    /// <summary>
    /// Public user rows of the RPG games.
    /// </summary>
    public class RpgUserDataService : UserDataService<DataUser, DataUserFull>
    {
        public virtual bool SaveDatabaseUser(GameState gs, DataUser du)
        {
            if (gs == null || gs.repoFact == null || du == null) return false;
            IRepository<DataUser> repo = gs.repoFact.Find<DataUser>();
            if (repo == null) return false;
            return repo.Save(du, "");
        }
    }
}

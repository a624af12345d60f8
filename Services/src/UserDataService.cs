/*
 * Loads users from the repository as type U and wraps a loaded user in a new F container, setting
 * the character the caller asked for on the user first.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Common;

namespace Services
{
    public class UserDataService<U, F> : IUserDataService
        where U : DataUser
        where F : DataUserFull, new()
    {
        public Result LoadFullUserComm(GameState gs, Command comm) {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            return new Result() {
                Ok = true,
                Name = "LoadFullUser",
                Data = LoadFullUser(gs, comm.GetLong("userid"), comm.GetVar("charid"))
            };
        }

        public virtual DataUser LoadDatabaseUser(GameState gs, long dbId) {
            if (gs == null || gs.repoFact == null) {
                return null;
            }
            return gs.repoFact.Find<U>().Load (dbId.ToString ());
        }

        /// <summary>
        /// The character id is written onto the loaded user itself before it is wrapped. A missing
        /// game state, repository or user gives null.
        /// </summary>
        public virtual DataUserFull LoadFullUser(GameState gs, long dbId, string CharId="") {
            if (gs == null || gs.repoFact == null) {
                return null;
            }
            //load database user
            DataUser user = LoadDatabaseUser(gs, dbId);
            if (user == null) {
                return null;
            }

            //set character in user
            user.CurrentCharId = CharId;

            return new F {
                Data = user
            };
        }


		/// <summary>
		/// Loads every stored U through the repository and returns them typed as the base DataUser.
		/// </summary>
		public virtual List<DataUser> LoadAllUsers(GameState gs) {
			if (gs == null || gs.repoFact == null) {
				return null;
			}
			IList<U> users = gs.repoFact.Find<U> ().LoadAll ("");
			return users.Cast<DataUser>().ToList();
		}
    }
}

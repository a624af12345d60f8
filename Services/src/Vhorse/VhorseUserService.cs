/*
 * Vhorse user service that keeps a VhorseDataUser row matching the account user, allows users to
 * be created from accounts, and defines the owner id given to retired animals.
 */
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Rpg;
using Services.Vhorse.Update;

namespace Services.Vhorse
{
	public class VhorseUserService : Services.Rpg.RpgUserService<VhorseUser>
    {
		/// <summary>
		/// HorseVhorseAnimalUpdater moves an animal to this owner id when it reaches retirement
		/// age.
		/// </summary>
		public const int RetirementOwnerId = 3;
		
   		// Setup the database user
		protected override void SetupDatabaseUser(GameState gs, User user)
		{
			if(gs == null || gs.repoFact == null || user == null) return;
			
			IQueryRepository<VhorseDataUser> repo = gs.repoFact.Find<VhorseDataUser>() as IQueryRepository<VhorseDataUser>;
			VhorseDataUser du = null;
			// A database id below 1 means the user has no row yet, so a new row id is claimed and
			// a fresh record is started without loading.
			if(user.DatabaseId < 1)
			{
				// Create a new one
				user.DatabaseId = (int)repo.CreateNewRowId(du, 0);
				du = new VhorseDataUser();
			}
			
			if(du == null)
			{
			 	du = repo.Load(user.DatabaseId.ToString()) as VhorseDataUser;
			}
			
			// A failed load also falls back to a new record, so a row is saved in every path.
			if(du == null)
			{
				du = new VhorseDataUser();
			}
			
			// Make sure the ids match up
			du.Id = user.DatabaseId;			
			// These fields are copied on every call, so the saved row always mirrors the current
			// user.
			du.UserId = user.Id;		
			du.Name = user.Name;				
			du.SecondName = user.SecondName;					
			
			// Save
			repo.Save(du, "");						
		}
		
		public override bool AllowUserCreationFromAccount()
		{
			return true;
		}
		
		// Setup any new stuff (overrideable)
		public override void SetupNewStuff(GameState gs)
		{
			// Returns without doing anything, whether or not the state is complete.
			if(!(gs != null && gs.user != null) || gs.data == null) return;			
		}
    }
}

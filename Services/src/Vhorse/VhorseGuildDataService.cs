using Domain;
using Domain.Guilds;
using Domain.Pelnevik;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse
{
	/// <summary>
	/// The guild data service of the horse game: PelnevikGuildDataService, whose rows are also the
	/// Vhorse guild types, taking the Vhorse types where the club commands pass them.
	/// </summary>
	public class VhorseGuildDataService : PelnevikGuildDataService, IVhorseGuildDataService
	{
		public bool SaveGuildAnimal(GameState gs, VhorseGuildAnimal a)
		{
			return base.SaveGuildAnimal(gs, a as PelnevikGuildAnimal);
		}

		public bool DeleteGuildAnimal(GameState gs, VhorseGuildAnimal a)
		{
			return base.DeleteGuildAnimal(gs, a as PelnevikGuildAnimal);
		}

		/// <summary>
		/// The club with its applicants' names, which the applications list shows.
		/// </summary>
		public override FullGuild LoadFullGuild(GameState gs, long Id)
		{
			FullGuild fg = base.LoadFullGuild(gs, Id);
			if (fg == null || fg.Applications == null)
			{
				return fg;
			}
			IUserService userServ = gs.fact.GetInstance<IUserService>();
			foreach (GuildApplication app in fg.Applications)
			{
				VhorseGuildApplication vapp = app as VhorseGuildApplication;
				User user = vapp != null && userServ != null ? userServ.LoadStubBy(gs, "DatabaseId", vapp.UserId.ToString()) as User : null;
				if (user != null)
				{
					vapp.Name = user.Name;
				}
			}
			return fg;
		}

		/// <summary>
		/// Removes an application once it has been dealt with.
		/// </summary>
		public bool DeleteGuildApplication(GameState gs, VhorseGuildApplication app)
		{
			PelnevikGuildApplication row = app as PelnevikGuildApplication;
			if (gs == null || gs.repoFact == null || row == null)
			{
				return false;
			}
			IRepository<PelnevikGuildApplication> repo = gs.repoFact.Find<PelnevikGuildApplication>();
			if (repo == null)
			{
				return false;
			}
			return repo.Delete(row);
		}
	}
}

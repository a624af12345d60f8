using Domain;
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

using System.Collections.Generic;
using Domain;
using Domain.Vhorse;
using Services.Pelnevik;

namespace Services.Vhorse
{
	/// <summary>
	/// The character service of the horse game: PelnevikCharacterService, also keeping the Vhorse
	/// appearance rows that the animal data service reads for public views.
	/// </summary>
	public class VhorseCharacterService : PelnevikCharacterService
	{
		public override void SetupNewCharacter(GameState gs, Character ch)
		{
			base.SetupNewCharacter(gs, ch);
			VhorseCharacter vch = (ch ?? (gs == null ? null : gs.ch)) as VhorseCharacter;
			if (vch != null && gs.user != null)
			{
				vch.UserId = gs.user.Id;
			}
		}

		/// <summary>
		/// Writes the appearance row of the base service, then the same appearance as a
		/// VhorseCharacterAppearance, reusing that character's row when there is one.
		/// </summary>
		public override void SaveCharacterAppearance(GameState gs)
		{
			base.SaveCharacterAppearance(gs);

			VhorseCharacter ch = gs.ch as VhorseCharacter;
			if (ch == null || string.IsNullOrEmpty(ch.Id) || gs.user == null || gs.repoFact == null)
			{
				return;
			}
			IQueryRepository<VhorseCharacterAppearance> repo = gs.repoFact.Find<VhorseCharacterAppearance>() as IQueryRepository<VhorseCharacterAppearance>;
			if (repo == null)
			{
				return;
			}

			VhorseCharacterAppearance ap = new VhorseCharacterAppearance();
			IList<VhorseCharacterAppearance> rows = repo.LoadAll(ch.Id);
			ap.Id = rows.Count > 0 ? rows[0].Id : 0;
			ap.ChId = ch.Id;
			ap.UserId = gs.user.DatabaseId;
			ap.Name = string.IsNullOrEmpty(ch.Name) ? "Unnamed Ranch" : ch.Name;
			ap.CurrentRidingAnimalId = ch.CurrentRidingAnimalId;
			ap.ZoneId = ch.ZoneId;
			repo.Save(ap, "");
		}
	}
}

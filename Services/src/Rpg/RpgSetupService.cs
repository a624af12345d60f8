using Domain;

namespace Services.Rpg
{
	/// <summary>
	/// Settings and services of the games built on the RPG layer.
	/// </summary>
	public class RpgSetupService : SetupService
	{
		public override void SetupServiceOverrides(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings)
		{
			new RpgFactorySetupService().Setup(fact, repoFact, settings);
		}

		public override void SetupSettingsOverrides(IGameSettings settings)
		{
			if (settings == null)
			{
				return;
			}
			base.SetupSettingsOverrides(settings);

			settings.Add("GuildName", "Guild");
			// The create screen tells players a club costs 50.
			settings.Add(Services.Guilds.GuildService.GuildStartCost, "50");

			// Resources folders of the art each kind of object is loaded from.
			settings.AddAssetPath("creatureprefabs", "Creatures/");
			settings.AddAssetPath("equipmentprefabs", "Equipment/");
			settings.AddAssetPath("clutterprefabs", "Clutter/");
			settings.AddAssetPath("spelleffectprefabs", "SpellEffects/");
			settings.AddAssetPath("terraintextureprefabs", "TerrainTextures/");
			settings.AddAssetPath("rockprefabs", "Rocks/");
		}
	}
}

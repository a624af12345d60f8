using System;
using Domain;
using Domain.Rpg;
using Domain.Guilds;
using Services.Guilds;

namespace Services.Rpg
{
	/// <summary>
	/// Registers the generic RPG services on top of the ones every game uses. Users and characters
	/// are of the game's own classes where it has them (GenrpgUser, GenrpgCharacter). A game's
	/// factory setup calls this first and then replaces services behind the same keys.
	/// </summary>
	public class RpgFactorySetupService : FactorySetupService
	{
		public override void Setup(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings)
		{
			if (fact == null || repoFact == null || settings == null)
			{
				return;
			}
			base.Setup(fact, repoFact, settings);

			Type userType = GetGameClass(settings, typeof(User), "User");
			Type charType = GetGameClass(settings, typeof(RpgCharacter), "Character");
			fact.Inject<IUserService>((IUserService)Activator.CreateInstance(typeof(RpgUserService<>).MakeGenericType(userType)));
			fact.Inject<ICharacterService>((ICharacterService)Activator.CreateInstance(typeof(RpgCharacterService<,>).MakeGenericType(charType, typeof(CharacterStub))));
			fact.Inject<IUserDataService>(new RpgUserDataService());

			fact.Inject<IGameDataService>(new RpgGameDataService<RpgGameData>());
			fact.Inject<IGameStateService>(new RpgGameStateService());
			fact.Inject<IGuildDataService>(new GuildDataService<FullGuild, Guild, GuildMember, GuildTier, GuildApplication>());
			fact.Inject<GuildService>(new GuildService());

			fact.Inject<IWorldService>(new WorldService());
			fact.Inject<IWorldGenService>(new WorldGenService());
			fact.Inject<IZoneService>(new ZoneService());
			fact.Inject<MapService>(new MapService());
			fact.Inject<IZoneGenService>(new ZoneGenService());
			fact.Inject<IMonsterGenService>(new ServerMonsterGenService());
			fact.Inject<IAddMonsterService>(new AddMonsterService());
			fact.Inject<IItemGenService>(new ServerItemGenService());
			fact.Inject<IProjectileService>(new ServerProjectileService());
			fact.Inject<ISpellService>(new SpellService());
			fact.Inject<IStatService>(new StatService());
			fact.Inject<IQuestService>(new QuestService());
			fact.Inject<InventoryService>(new InventoryService());
			fact.Inject<ILocationGenService>(new LocationGenService());
			fact.Inject<IWorldSimLogService>(new ServerWorldSimLogService());
			fact.Inject<IGameUIHandler>(new RpgUIHandler());
		}
	}
}

using System;
using Domain;

namespace Services
{
	/// <summary>
	/// Registers the services every game uses; a game's factory setup runs this first and then
	/// replaces what it does differently.
	/// </summary>
	public class FactorySetupService
	{
		public virtual void Setup(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings)
		{
			if (fact == null || repoFact == null || settings == null)
			{
				return;
			}
			fact.Inject<IGameDataService>(new GameDataService<GameData>());
			fact.Inject<ILocalizationService>(new LocalizationService());
			fact.Inject<IUserService>(new UserService());
			fact.Inject<IUserDataService>(new StubUserDataService());
			fact.Inject<ICharacterService>(new Services.Rpg.RpgCharacterService<Character, CharacterStub>());
			fact.Inject<IFriendService>(new Services.Rpg.RpgFriendService<Friend>());
			fact.Inject<ITutorialService>(new ServerTutorialService());
			fact.Inject<IGameService>(new GameService());
			fact.Inject<IQueueService>(new QueueService());
			fact.Inject<ILogService>(new LogService());
			fact.Inject<MessageService>(new ServerMessageService());
			fact.Inject<IShopService>(new ShopService());
			fact.Inject<IScoreService>(new ScoreService());
		}

		/// <summary>
		/// The game's own class for a kind of object, found by name (GamePrefix followed by the
		/// name of baseType, e.g. GenrpgUser), or baseType when the game has none.
		/// </summary>
		protected Type GetGameClass(IGameSettings settings, Type baseType, string suffix)
		{
			string name = settings.Find("GamePrefix") + suffix;
			foreach (Type type in typeof(FactorySetupService).Assembly.GetTypes())
			{
				if (type.Name == name && baseType.IsAssignableFrom(type) && !type.IsAbstract)
				{
					return type;
				}
			}
			return baseType;
		}
	}
}

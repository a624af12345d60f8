using System;
using System.Collections.Generic;
using System.IO;
using Domain;
using Domain.Vhorse;
using Services;

namespace Games.Tests
{
	/// <summary>
	/// A server for one game prefix as the GameServer builds it: the project's SetupGame and game
	/// data on a fresh SQLite file, players made with the game's own user and character services.
	/// </summary>
	public class ServerFixture
	{
		public IObjectFactory fact = new ObjectFactory();
		public IGameSettings settings = new GameSettings();
		public IRepositoryFactory repoFact;
		public GameData data;

		private static readonly string DbDir = Path.Combine(Path.GetTempPath(), "games-tests-" + Environment.ProcessId);

		static ServerFixture()
		{
			Directory.CreateDirectory(DbDir);
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(DbDir, true); } catch (IOException) { } };
		}

		/// <summary>
		/// repo: the store of a running server (ServerRun.Repo) to set up its users; null for a new one.
		/// </summary>
		public ServerFixture(string prefix, IRepositoryFactory repo = null)
		{
			repoFact = repo ?? new DbRepositoryFactory(Path.Combine(DbDir, Guid.NewGuid().ToString("N") + ".db"));
			new SetupService().SetupGame(fact, repoFact, settings, prefix, "Dev");
			data = fact.GetInstance<IGameDataService>().GetGameData(fact, repoFact, settings, false);
		}

		private GameState NewState()
		{
			return new GameState()
			{
				fact = fact,
				repoFact = repoFact,
				settings = settings,
				data = data,
				rs = new ResultSet(),
				IsServer = true,
				animals = new List<Animal>(),
				fullAnimals = new List<AnimalFull>(),
				visitingAnimals = new List<Animal>(),
			};
		}

		public GameState NewPlayer(string name)
		{
			GameState gs = NewState();
			IUserService userServ = fact.GetInstance<IUserService>();
			ICharacterService charServ = fact.GetInstance<ICharacterService>();
			gs.user = userServ.CreateNewUser(gs);
			gs.user.Name = name;
			Character ch = charServ.CreateCharacterObject();
			charServ.SetupNewCharacter(gs, ch);
			gs.user.Chars.CurrId = ch.Id;
			charServ.Save(ch, repoFact);
			userServ.Save(gs.user, repoFact);
			// As the GameServer does on login: the game's service makes the stored character gs.ch.
			charServ.GetType().GetMethod("LoadMyCharacter").Invoke(charServ, new object[] { gs, "" });
			return gs;
		}

		/// <summary>
		/// The user's server state as stored now; byDatabaseId names the user by its DatabaseId.
		/// </summary>
		public GameState Load(string userId, bool byDatabaseId = false)
		{
			GameState gs = NewState();
			IUserService users = fact.GetInstance<IUserService>();
			gs.user = byDatabaseId ? (User)users.LoadStubBy(gs, "DatabaseId", userId) : users.Load(userId, repoFact);
			fact.GetInstance<ICharacterService>().LoadMyCharacter(gs);
			return gs;
		}

		public void Save(GameState gs)
		{
			fact.GetInstance<ICharacterService>().Save(gs.ch, repoFact);
			fact.GetInstance<IUserService>().Save(gs.user, repoFact);
		}

		/// <summary>
		/// Runs the command through the dispatcher; vars are "key=value".
		/// </summary>
		public IList<Result> Run(GameState gs, string name, object data = null, params string[] vars)
		{
			Command comm = new Command() { Name = name, Data = data };
			foreach (string v in vars)
			{
				int eq = v.IndexOf('=');
				comm.SetVar(v.Substring(0, eq), v.Substring(eq + 1));
			}
			return new CommandDispatcher().Execute(gs, comm);
		}

		public Result Run1(GameState gs, string name, object data = null, params string[] vars)
		{
			return Run(gs, name, data, vars)[0];
		}

		/// <summary>
		/// An animal of the shipped data made and stored by the game's own breeding and data services.
		/// </summary>
		public Animal NewAnimal(GameState gs, int breedTypeId, bool female, int age)
		{
			Animal a = fact.GetInstance<Services.Vhorse.AnimalBreedingService>().CreateNewAnimal(gs, gs.user.DatabaseId, gs.user.DatabaseId,
				1, breedTypeId, 0, Services.Vhorse.AnimalBreedingService.WildMotherId, Services.Vhorse.AnimalBreedingService.WildFatherId, female ? "female" : "male");
			a.Age = age;
			a.ChId = gs.ch.Id;
			fact.GetInstance<IAnimalDataService>().Save(gs, a);
			return a;
		}

		public Animal Load(GameState gs, long animalId)
		{
			return fact.GetInstance<IAnimalDataService>().LoadSimple(gs, animalId);
		}

		public long Money(GameState gs)
		{
			return fact.GetInstance<CurrencyService>().GetQuantity(gs, CurrencyType.SuperbucksId);
		}

		public void Pay(GameState gs, long money, int tokens, bool subscriber)
		{
			gs.user.Tokens = tokens;
			if (subscriber)
			{
				gs.user.SubscriptionEnds = DateTime.UtcNow.AddDays(30);
			}
			if (money > 0)
			{
				fact.GetInstance<CurrencyService>().AddCurrency(gs, CurrencyType.SuperbucksId, money, 0, 0, 0, money, "test");
			}
		}

		/// <summary>
		/// The test's own setup: Pay for the stored user, kept in the store; the user's state.
		/// </summary>
		public GameState PayStored(string userId, long money, int tokens, bool subscriber)
		{
			GameState gs = Load(userId);
			Pay(gs, money, tokens, subscriber);
			Save(gs);
			return gs;
		}
	}
}

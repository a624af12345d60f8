// Stands in for the server side of the session commands that no file of the project implements.
// Accounts: SignUp makes an e-mail account ("Username" network; the network id is the e-mail in
// lower case) with the code's own checks for name, password and e-mail, and its first character;
// Login checks the password as stored (kept as the client hands it over); LoginFacebook is
// refused, there is no Facebook here. LoadCharData hands out the account's character. There is
// no social network here: a user's friends are the user's accepted buddies (the board game adds
// the players met in it, see SessionCommandService.Combinat.cs, which also keeps the board game's
// current games and game requests). App requests are answered empty; completed quests as stored,
// else none. Ping is answered. Nothing is granted: a new account gets only what the code's
// services give it. In the games with animals the state also holds the character's animals, which
// the server checks count.
using System;
using System.Collections.Generic;
using System.Reflection;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace GameServer
{
	public partial class SessionCommandService
	{
		public Result SignUpComm(GameState gs, Command comm)
		{
			if (Params.GSBad(gs))
			{
				return Params.GSFailure(gs);
			}
			IUserService userServ = gs.fact.GetInstance<IUserService>();
			string name = comm.GetVar("name");
			string email = comm.GetVar("email");
			string password = comm.GetVar("password");
			string networkName = comm.GetVar("networkname");
			if (networkName != "Username")
			{
				return Refuse(comm, "Only e-mail accounts can sign up here.");
			}
			string error = userServ.ScreenNameError(gs, name, networkName);
			if (String.IsNullOrEmpty(error))
			{
				error = userServ.PasswordError(gs, password);
			}
			if (String.IsNullOrEmpty(error))
			{
				error = userServ.EmailError(gs, email, networkName);
			}
			if (!String.IsNullOrEmpty(error))
			{
				return Refuse(comm, error);
			}
			string networkId = NetworkId(comm);
			if (userServ.LoadStubBy(gs, "NetworkId", networkId) != null)
			{
				return Refuse(comm, "An account with that e-mail address already exists.");
			}

			User user = userServ.CreateNewUser(gs);
			user.Name = name;
			user.Email = email.Trim();
			user.Password = password;
			user.NetworkId = networkId;
			user.NetworkName = networkName;
			// CreateNewUser wrote the public row before the account had a name; it is written again.
			MethodInfo setupRow = userServ.GetType().GetMethod("SetupDatabaseUser", BindingFlags.NonPublic | BindingFlags.Instance);
			if (setupRow != null)
			{
				setupRow.Invoke(userServ, new object[] { gs, user });
			}
			gs.user = user;
			gs.ch = null;
			userServ.Save(user, gs.repoFact);
			CreateFirstCharacter(gs);
			return new Result() { Ok = true, Name = "SignUp", Data = gs.user };
		}

		public Result LoginComm(GameState gs, Command comm)
		{
			if (Params.GSBad(gs))
			{
				return Params.GSFailure(gs);
			}
			IUserService userServ = gs.fact.GetInstance<IUserService>();
			string networkName = comm.GetVar("networkname");
			string password = comm.GetVar("password");
			if (networkName != "Username")
			{
				return Refuse(comm, "Only e-mail accounts can log in here.");
			}
			string error = userServ.EmailError(gs, comm.GetVar("email"), networkName);
			if (String.IsNullOrEmpty(error))
			{
				error = userServ.PasswordError(gs, password);
			}
			if (!String.IsNullOrEmpty(error))
			{
				return Refuse(comm, error);
			}
			User user = userServ.LoadStubBy(gs, "NetworkId", NetworkId(comm)) as User;
			if (user == null || user.Password != password)
			{
				return Refuse(comm, "Wrong e-mail or password.");
			}
			user.LoginTimes++;
			gs.user = user;
			gs.ch = null;
			userServ.Save(user, gs.repoFact);
			return new Result() { Ok = true, Name = "Login", Data = gs.user };
		}

		public Result LoginFacebookComm(GameState gs, Command comm)
		{
			return Refuse(comm, "Facebook login is not available on this server.");
		}

		/// <summary>
		/// The current character, or the user's character named by "charid", which becomes the
		/// current one. A user without any character gets the first one.
		/// </summary>
		public Result LoadCharDataComm(GameState gs, Command comm)
		{
			if (gs == null || gs.fact == null || comm == null || gs.user == null)
			{
				return Params.Failure(gs, comm);
			}
			string charId = comm.GetVar("charid");
			if (!String.IsNullOrEmpty(charId) && (gs.user.Chars == null || gs.user.Chars.GetStub(charId) == null))
			{
				return Refuse(comm, "That character was not found.");
			}
			if (gs.user.Chars == null || gs.user.Chars.GetCount() < 1)
			{
				CreateFirstCharacter(gs);
			}
			else
			{
				gs.fact.GetInstance<ICharacterService>().LoadMyCharacter(gs, charId);
			}
			if (gs.ch == null)
			{
				return Refuse(comm, "The character could not be loaded.");
			}
			gs.fact.GetInstance<IUserService>().Save(gs.user, gs.repoFact);
			return new Result() { Ok = true, Name = "LoadCharData", Data = gs.ch };
		}

		public Result LoadFriendsComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			gs.friends = LoadBuddyFriends(gs);
			return new Result() { Ok = true, Data = gs.friends };
		}

		public Result UpdateRequestListComm(GameState gs, Command comm)
		{
			return Params.Bad(gs, comm) ? Params.Failure(gs, comm) : RequestListResult(gs);
		}

		public Result LoadCompletedAppRequestsComm(GameState gs, Command comm)
		{
			return Params.Bad(gs, comm) ? Params.Failure(gs, comm) : new Result() { Ok = true };
		}

		public Result UpdateCurrentGamesComm(GameState gs, Command comm)
		{
			return Params.Bad(gs, comm) ? Params.Failure(gs, comm) : CurrentGamesResult(gs);
		}

		/// <summary>
		/// The completed quests stored for one of the user's characters ("charid", else the current
		/// one); none when nothing is stored.
		/// </summary>
		public Result LoadCompletedQuestsComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			string charId = comm.GetVar("charid");
			if (String.IsNullOrEmpty(charId))
			{
				charId = gs.ch.Id;
			}
			if (charId != gs.ch.Id && (gs.user.Chars == null || gs.user.Chars.GetStub(charId) == null))
			{
				return Refuse(comm, "That character was not found.");
			}
			CompletedQuestList quests = gs.repoFact.Find<CompletedQuestList>().Load(charId);
			if (quests == null)
			{
				quests = new CompletedQuestList() { Id = charId };
			}
			if (charId == gs.ch.Id)
			{
				gs.quests = quests;
			}
			return new Result() { Ok = true, Data = quests };
		}

		public Result PingComm(GameState gs, Command comm)
		{
			return new Result() { Ok = true };
		}

		/// <summary>
		/// Makes and saves the user's first character with the game's character service, and loads
		/// it as the current one.
		/// </summary>
		private void CreateFirstCharacter(GameState gs)
		{
			ICharacterService charServ = gs.fact.GetInstance<ICharacterService>();
			Character ch = charServ.CreateCharacterObject();
			if (ch is Domain.Genrpg.GenrpgCharacter)
			{
				// A Genrpg character goes by its user's name (a Vhorse ranch is named later).
				ch.Name = gs.user.Name;
			}
			charServ.SetupNewCharacter(gs, ch);
			gs.user.Chars.CurrId = ch.Id;
			charServ.Save(ch, gs.repoFact);
			gs.fact.GetInstance<IUserService>().Save(gs.user, gs.repoFact);
			gs.ch = null;
			charServ.LoadMyCharacter(gs);
		}

		/// <summary>
		/// In the games with animals, the server's checks (a free animal only for a ranch without
		/// any, the number of animals without a subscription) count the character's animals in
		/// gs.fullAnimals; they are read from the store with the game's animal data service before
		/// each command.
		/// </summary>
		internal static void LoadAnimals(GameState gs)
		{
			gs.animals = new List<Animal>();
			gs.fullAnimals = new List<AnimalFull>();
			IAnimalDataService animalServ = gs.fact.GetInstance<IAnimalDataService>();
			if (animalServ == null || gs.user == null || gs.ch == null)
			{
				return;
			}
			foreach (Animal animal in animalServ.LoadUserAnimals(gs, gs.user.DatabaseId, gs.ch.Id))
			{
				gs.fullAnimals.Add(new AnimalFull() { Data = animal });
			}
		}

		private string NetworkId(Command comm)
		{
			string id = comm.GetVar("networkid");
			if (String.IsNullOrEmpty(id))
			{
				id = comm.GetVar("email");
			}
			return (id ?? "").Trim().ToLowerInvariant();
		}

		private Result Refuse(Command comm, string msg)
		{
			return new Result(msg, false) { Name = comm != null ? comm.Name : null };
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// The Vhorse world through the player, the game server and its rooms: go riding, visit a ranch,
	/// ride a horse, catch a wild horse, movement and camera, developer keys, chat; then the rules
	/// they rest on.
	/// </summary>
	public class VhorseWorldTests
	{
		private const int ZoneId = 100;

		[Fact]
		public void GoRidingCountsTheZoneStepsThenShowsTheZoneWithTheRiddenHorse()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun p = Rider(srv, "Alicea");
				long horse = p.GS.fullAnimals[0].Data.Id;
				List<string> titles = Move(p, "MainMenu", "NewGameButton");
				Zone zone = srv.Repo.Find<ZoneList>().Load("ZoneList1").GetZone(ZoneId);
				ZoneType ztype = p.GS.data.Get<ZoneType>(zone.ZoneTypeId);
				// The Vhorse list leaves out the location patches in wild zones.
				int steps = ztype.IsCivilized ? 52 : 51;
				Assert.Contains("Loading Zone (1/" + steps + ")", titles);
				Assert.Contains("Loading Zone (" + steps + "/" + steps + ")", titles);
				Assert.Equal(zone.Name, Title());
				Assert.Equal("Zone" + ZoneId + "w1z" + ZoneId, p.GS.room.Id);
				Assert.Equal(horse, RiddenHorse());
				Until(() => Wild(p).Count == 20);
			}
		}

		[Fact]
		public void VisitingAnotherRanchShowsItsTitleAndTheHostsHorses()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun b = Rider(srv, "Bobby");
				long horse = b.GS.fullAnimals[0].Data.Id;
				long bobby = b.GS.user.DatabaseId;
				PlayerRun a = Rider(srv, "Alicea");
				a.ShowHorse(horse);
				Assert.Contains("MyNameText: operated by Bobby", a.Do("click AnimalShow OwnerButton"));
				Move(a, "PlayerShow", "VisitRanchButton");
				Assert.Equal("Bobby's Ranch", Title());
				Assert.Equal("Ranch" + bobby + "w1z10000", a.GS.room.Id);
				Until(() => Monsters(a).Any(m => AnimalOf(m) == horse));
			}
		}

		[Fact]
		public void RidingAnotherOfMyHorsesSwapsTheAvatar()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun p = Rider(srv, "Alicea");
				ServerFixture fx = new ServerFixture("Vhorse", srv.Repo);
				GameState gs = ServerSide(fx, p);
				Animal second = fx.NewAnimal(gs, p.GS.fullAnimals[0].Data.BreedTypeId, true, 48);
				p = p.Resume();
				Move(p, "MainMenu", "NewGameButton");
				p.Do("click HUD StablesButton");
				p.Do("click AnimalList ViewHorseButton" + second.Id);
				p.Do("click AnimalShow RideButton");
				Until(() => RiddenHorse() == second.Id);
				Assert.Equal(second.Id, ((VhorseCharacter)p.GS.ch).CurrentRidingAnimalId);
				Until(() => ((VhorseCharacter)ServerSide(fx, p).ch).CurrentRidingAnimalId == second.Id);
			}
		}

		[Fact]
		public void ClickingAWildHorseAndCatchingItMakesItMine()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun p = Rider(srv, "Alicea");
				ServerFixture fx = new ServerFixture("Vhorse", srv.Repo);
				GameState gs = ServerSide(fx, p);
				fx.fact.GetInstance<CurrencyService>().AddCurrency(gs, 50001, 1, 0, 0, 0, 1, "test");
				fx.fact.GetInstance<ICharacterService>().Save(gs.ch, srv.Repo);
				p = p.Resume();
				Move(p, "MainMenu", "NewGameButton");
				GameObject wild = RideUpToWild(p);
				string s = ClickInWorld(p, wild);
				Assert.Contains("[AnimalShow]", s);
				Assert.Contains("button CatchButton: Catch", s);
				p.Do("click AnimalShow CatchButton");
				Until(() => p.GS.fullAnimals.Count == 2);
				Assert.DoesNotContain(Monsters(p), m => m.WorldObject == (object)wild);
				// The new horse shows, mine to name and ride.
				long caught = p.GS.fullAnimals[1].Data.Id;
				s = p.Do("show");
				Assert.Contains("label Header: (" + caught + ") Unnamed (Horse)", s);
				Assert.Contains("button RideButton: Ride", s);
				Assert.Equal(2, fx.fact.GetInstance<IAnimalDataService>().LoadUserAnimals(gs, gs.user.DatabaseId, gs.ch.Id).Count);
				p.Do("click AnimalShow CloseButton");
				// With no catch left, a wild horse offers none.
				GameObject other = RideUpToWild(p);
				s = ClickInWorld(p, other);
				Assert.Contains("[AnimalShow]", s);
				Assert.DoesNotContain("CatchButton", s);
			}
		}

		[Fact]
		public void KeysMoveTheRiderInGaitsAndTheCameraFollows()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun p = Rider(srv, "Alicea");
				Move(p, "MainMenu", "NewGameButton");
				GameObject rider = PlayerObject.Get();
				Camera cam = Camera.main;
				Vector3 start = rider.transform.position;
				Vector3 offset = cam.transform.position - start;
				p.Do("key W");
				Assert.True((rider.transform.position - start).magnitude > 1f);
				Assert.True((cam.transform.position - rider.transform.position - offset).magnitude < 1f);
				MovementController mc = rider.GetComponent<MovementController>();
				// Each W is a step faster: walk, trot from the second, canter from the sixth.
				Assert.Equal("walk", mc.GetAnimBasedOnSpeed(mc.currMoveSpeed));
				p.Do("key W");
				p.Do("key W");
				p.Do("key W");
				Assert.Equal("trot", mc.GetAnimBasedOnSpeed(mc.currMoveSpeed));
				p.Do("key W");
				p.Do("key W");
				p.Do("key W");
				Assert.Equal("canter", mc.GetAnimBasedOnSpeed(mc.currMoveSpeed));
				// D held for a second turns the rider a visible amount.
				float heading = rider.transform.eulerAngles.y;
				GenrpgWorldTests.Hold(KeyCode.D, () => false, 60);
				Assert.InRange((rider.transform.eulerAngles.y - heading + 360f) % 360f, 5f, 90f);
				Assert.NotNull(GameObject.Find("TheSun").GetComponent<SunScript>());
			}
		}

		[Fact]
		public void DeveloperKeysHopOutOfAPitAndGoToTheNextZone()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun p = Rider(srv, "Alicea");
				Move(p, "MainMenu", "NewGameButton");
				Vector3 start = PlayerObject.Get().transform.position;
				p.Do("key J");
				Vector3 moved = PlayerObject.Get().transform.position - start;
				float hop = Mathf.Sqrt(moved.x * moved.x + moved.z * moved.z);
				Assert.InRange(hop, 14.9f, 25.1f);
				// No map of the character's is in the zone, so F1 has nothing to save.
				p.Do("key F1");
				Move(p, "key Z");
				Assert.Equal(ZoneId + 1, p.GS.zone.Id);
				Assert.Equal(srv.Repo.Find<ZoneList>().Load("ZoneList1").GetZone(ZoneId + 1).Name, Title());
			}
		}

		[Fact]
		public void PrivateChatMessagesArriveAndStayInTheHistory()
		{
			int port;
			object irc = StartIrc(out port);
			using (ServerRun srv = new ServerRun("Vhorse"))
			using (TcpClient peer = new TcpClient("127.0.0.1", port))
			{
				StreamReader from = new StreamReader(peer.GetStream());
				StreamWriter to = new StreamWriter(peer.GetStream()) { AutoFlush = true };
				to.WriteLine("NICK Bobby-77\r\nUSER b h s :b\r\nJOIN #vhr3d");
				PlayerRun a = Rider(srv, "Alicea", "DevIRCHostName=127.0.0.1", "DevIRCPort=" + port);
				string nick = "Alicea-" + a.GS.user.DatabaseId;
				ReadUntil(from, ":" + nick + "!", "JOIN #vhr3d");
				Until(() => Window("#vhr3d").Contains("button Bobby-77"));

				to.WriteLine("PRIVMSG " + nick + " :Hi from Bobby");
				Until(() => Window("Bobby-77").Contains("text: Bobby-77: Hi from Bobby"));
				a.Do("type Bobby-77 TextField1 Thanks Bobby");
				a.Do("click Bobby-77 Send");
				ReadUntil(from, ":" + nick + "!", "PRIVMSG Bobby-77 :Thanks Bobby");
				Assert.Contains("text: " + nick + ": Thanks Bobby", Window("Bobby-77"));

				a.Do("click Bobby-77 Close");
				a.Do("click MainMenu LogoutButton");
				ReadUntil(from, ":" + nick + "!", "QUIT");
				a.Do("type Login 2PasswordInput secret12");
				a.Do("check Login OldEnoughCheckBox true");
				a.Do("click Login LoginButton");
				Until(() => Window("#vhr3d").Contains("button Bobby-77"));
				a.Do("click #vhr3d Bobby-77");
				Assert.Contains("text: Bobby-77: Hi from Bobby", Window("Bobby-77"));
				Assert.Contains("text: " + nick + ": Thanks Bobby", Window("Bobby-77"));
			}
			irc.GetType().GetMethod("Stop").Invoke(irc, null);
		}

		[Fact]
		public void CrossingAnExitLeadsToTheNeighbourZone()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun p = Rider(srv, "Alicea");
				Move(p, "MainMenu", "NewGameButton");
				ZoneExit north = p.GS.zone.ZoneExits.First(e => e.ExitWall == "n");
				// The world is a grid of 23 zones a side, ids row by row from 2.
				Assert.Equal(ZoneId + 23, north.ToZoneId);
				GameObject rider = PlayerObject.Get();
				rider.transform.position = new Vector3(p.GS.zd.size.X * north.XPct, rider.transform.position.y, p.GS.zd.size.Z - 8);
				rider.transform.rotation = Quaternion.identity;
				Move(p, "key W");
				Assert.Equal(north.ToZoneId, p.GS.zone.Id);
				Assert.Equal("s", ((RpgCharacter)p.GS.ch).ZoneEntrance);
				Assert.True(PlayerObject.Get().transform.position.z < p.GS.zd.size.Z / 2);
			}
		}

		[Fact]
		public void CatchingTakesACatchAndOnlyWhileOneIsLeft()
		{
			ServerFixture fx = new ServerFixture("Vhorse");
			GameState gs = fx.NewPlayer("Alicea");
			Animal wild = new Animal() { Id = -100, Name = "Unnamed", SpeciesTypeId = 1, BreedTypeId = 3 };
			Result res = fx.Run1(gs, "FindWildAnimalInWorld", wild);
			Assert.Equal("You can't catch any more wild horses.", res.Msg);
			Assert.Empty(fx.fact.GetInstance<IAnimalDataService>().LoadUserAnimals(gs, gs.user.DatabaseId, gs.ch.Id));

			fx.fact.GetInstance<CurrencyService>().AddCurrency(gs, 50001, 1, 0, 0, 0, 1, "test");
			res = fx.Run1(gs, "FindWildAnimalInWorld", new Animal() { Id = -200, Name = "Unnamed", SpeciesTypeId = 1, BreedTypeId = 3, Wins = 9 });
			Assert.True(res.Ok);
			Animal caught = Assert.Single(fx.fact.GetInstance<IAnimalDataService>().LoadUserAnimals(gs, gs.user.DatabaseId, gs.ch.Id));
			Assert.Equal(gs.user.DatabaseId, caught.OwnerId);
			// The horse caught is made on the server, not taken as the client sent it.
			Assert.Equal(0, caught.Wins);
			Assert.NotEmpty(fx.fact.GetInstance<IAnimalDataService>().LoadFull(gs, caught.Id).Data.Stats);
			Assert.Equal(0, fx.fact.GetInstance<CurrencyService>().GetQuantity(gs, 50001));
			Assert.False(fx.fact.GetInstance<Services.Vhorse.AnimalBreedingService>().CanCatchWildAnimal(gs, 1));

			GameState other = fx.NewPlayer("Bobby");
			Assert.Equal("This isn't your animal", fx.Run1(other, "RideAnimal", null, "animalid=" + caught.Id).Msg);
		}

		[Fact]
		public void OnlyCivilizedZonesKeepTheirLocationPatches()
		{
			ServerFixture fx = new ServerFixture("Vhorse");
			foreach (ZoneType zt in ((RpgGameData)fx.data).ZoneTypes)
			{
				GameState gs = new GameState() { data = fx.data, zd = new ZoneGenData(), zone = new Zone() { ZoneTypeId = zt.Id } };
				List<IZoneGenerator> list = new List<IZoneGenerator>() { new AddStreamZoneGen(), new AddLocationPatchesZoneGen() };
				new VhorseUnityZoneGenService().AdjustGenlist(gs, list);
				Assert.Equal(zt.IsCivilized ? 2 : 1, list.Count);
				Assert.IsType<AddStreamZoneGen>(list[0]);
			}
		}

		/// <summary>
		/// A new user who signed up, claimed the free horse and whose character is placed in the
		/// test's zone (the game otherwise picks one at random), started again with the settings.
		/// </summary>
		private static PlayerRun Rider(ServerRun srv, string name, params string[] settings)
		{
			PlayerRun p = new PlayerRun("VhorseMain", null, Settings(srv, new string[0]));
			Assert.Contains("[MainMenu]", p.SignUp(name, name.ToLower() + "@example.com", "secret12"));
			p.ClaimHorse();
			VhorseCharacter ch = srv.Repo.Find<VhorseCharacter>().Load(p.GS.ch.Id);
			ch.ZoneId = ZoneId;
			srv.Repo.Find<VhorseCharacter>().Save(ch);
			p = new PlayerRun("VhorseMain", p.DataFolder, Settings(srv, settings));
			Assert.Contains("[MainMenu]", p.Screens);
			return p;
		}

		private static string[] Settings(ServerRun srv, string[] extra)
		{
			return new string[] { srv.SiteUrl("Vhorse"), srv.RealtimePort() }.Concat(extra).ToArray();
		}

		/// <summary>
		/// The user's state as the server keeps it (user and current character from the store).
		/// </summary>
		private static GameState ServerSide(ServerFixture fx, PlayerRun p)
		{
			GameState gs = new GameState() { fact = fx.fact, repoFact = fx.repoFact, settings = fx.settings, data = fx.data, rs = new ResultSet(), IsServer = true };
			gs.user = fx.fact.GetInstance<IUserService>().Load(p.GS.user.Id, fx.repoFact);
			gs.ch = fx.fact.GetInstance<ICharacterService>().Load(p.GS.ch.Id, fx.repoFact);
			return gs;
		}

		/// <summary>
		/// Clicks the button (or presses the key, "key K") and runs the frames, as long as they take
		/// (the rooms answer in real time), until the zone the move goes to is built and the rider
		/// is in it; gives the zone titles the HUD showed meanwhile.
		/// </summary>
		private static List<string> Move(PlayerRun p, string screen, string button = null)
		{
			List<string> titles = new List<string>();
			if (button == null)
			{
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), screen.Substring(4));
				Input.PressKey(key);
				EngineLoop.RunFrame();
				Input.ReleaseKey(key);
			}
			else
			{
				Assert.Null(UIDriver.Click(screen, button));
			}
			bool built = false;
			Until(() =>
			{
				string t = Title();
				if (t != null && (titles.Count == 0 || titles[titles.Count - 1] != t))
				{
					titles.Add(t);
				}
				built = built || UnityZoneGenService.GeneratingZone;
				return built && !UnityZoneGenService.GeneratingZone && t != null && !t.StartsWith("Loading");
			}, 90);
			// The rider joins the zone's room once it is built.
			p.Do("frames 60");
			Assert.True(RealtimeClient.IsConnectedRemotely());
			return titles;
		}

		/// <summary>
		/// Runs frames (a frame a few milliseconds, waiting for downloads) until the condition holds.
		/// </summary>
		private static void Until(Func<bool> done, int seconds = 30)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < end, "timed out");
				if (EngineLoop.HasRunningOperations)
				{
					EngineLoop.WaitForOperations(50);
				}
				EngineLoop.RunFrame();
				System.Threading.Thread.Sleep(2);
			}
		}

		private static string Title()
		{
			GameObject hud = UIDriver.FindScreen("HUD");
			GameObject label = hud != null ? UIDriver.FindControl(hud, "ZoneNameText", typeof(UILabel)) : null;
			return label != null ? label.GetComponent<UILabel>().text : null;
		}

		private static List<IWorldMonster> Monsters(PlayerRun p)
		{
			return p.GS.fact.GetInstance<IMonsterGenService>().GetMonsters(p.GS).Values.ToList();
		}

		private static List<IWorldMonster> Wild(PlayerRun p)
		{
			return Monsters(p).Where(m => AnimalOf(m) < 0).ToList();
		}

		/// <summary>
		/// The wild horse nearest the rider, once it shows. The zone's wild horses roam all of it and
		/// show only near the rider, so the rider is set down a few steps from it first, as a user
		/// rides up to one.
		/// </summary>
		private static GameObject RideUpToWild(PlayerRun p)
		{
			Transform rider = PlayerObject.Get().transform;
			Until(() => Wild(p).Any(w => w.WorldObject != null));
			GameObject wild = Wild(p).Where(w => w.WorldObject != null).Select(w => (GameObject)w.WorldObject)
				.OrderBy(go => GenrpgPlayTests.Flat(go.transform.localPosition, rider.localPosition)).First();
			Vector3 back = rider.localPosition - wild.transform.localPosition;
			back.y = 0f;
			Vector3 at = wild.transform.localPosition + back.normalized * 10f;
			rider.localPosition = new Vector3(at.x, p.GS.zd.SampleHeight(at.x, 0, at.z), at.z);
			Until(() => wild.activeSelf);
			return wild;
		}

		private static long AnimalOf(IWorldMonster m)
		{
			VhorseMonsterGenData md = m.GenData as VhorseMonsterGenData;
			return md != null && md.Animal != null ? md.Animal.Id : 0;
		}

		private static long RiddenHorse()
		{
			return AnimalOf(PlayerObject.Get().GetComponent<VhorseWorldMonster>());
		}

		/// <summary>
		/// Turns the rider towards the object, then clicks it where it shows and nothing stands
		/// before it, as a user who rode up to it would.
		/// </summary>
		private static string ClickInWorld(PlayerRun p, GameObject target)
		{
			GameObject rider = PlayerObject.Get();
			Vector3 to = target.transform.position - rider.transform.position;
			// A little to one side, so the rider's own avatar does not stand before it.
			rider.transform.rotation = Quaternion.Euler(0f, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg + 30f, 0f);
			EngineLoop.RunFrame();
			return GenrpgPlayTests.ClickOn(p, target);
		}

		/// <summary>
		/// What the chat window of that title shows, as the player lists it.
		/// </summary>
		private static string Window(string title)
		{
			string all = UIDriver.Describe();
			int at = all.IndexOf("[Window " + title + "]\n");
			return at < 0 ? string.Empty : all.Substring(at).Split(new string[] { "\n[" }, StringSplitOptions.None)[0];
		}

		private static void ReadUntil(StreamReader from, string prefix, string rest)
		{
			((NetworkStream)from.BaseStream).ReadTimeout = 30000;
			string line;
			while ((line = from.ReadLine()) != null && !(line.StartsWith(prefix) && line.Contains(rest)))
			{
			}
			Assert.NotNull(line);
		}

		/// <summary>
		/// The chat server stand-in (stubs/IrcServer) in this process, on a free port.
		/// </summary>
		private static object StartIrc(out int port)
		{
			Type t = Assembly.Load("IrcServer").GetType("IrcServer.ChatServer");
			object server = Activator.CreateInstance(t);
			t.GetMethod("Start").Invoke(server, new object[] { 0 });
			t.GetMethod("ServeInBackground").Invoke(server, null);
			port = (int)t.GetProperty("Port").GetValue(server);
			return server;
		}
	}
}

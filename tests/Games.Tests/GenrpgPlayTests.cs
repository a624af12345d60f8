using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Domain;
using Domain.Rpg;
using Services;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

namespace Games.Tests
{
	/// <summary>
	/// Genrpg play in a zone: the shop, the inventory screen, monsters, spells, projectiles and item
	/// pickups, each told in the chat log; then the rules they rest on. The user
	/// signs up on the game server; the zone's room runs in-process as the code has it.
	/// </summary>
	public class GenrpgPlayTests
	{
		private static PlayerRun EnterWorld(ServerRun srv, string name, long money)
		{
			PlayerRun p = new PlayerRun("GenrpgMain", null, srv.SiteUrl("Genrpg"));
			p.Do("click Login SignUpButton");
			p.Do("type SignUp 1ScreenNameInput " + name);
			p.Do("type SignUp 2EmailInput " + name.ToLower() + "@example.com");
			p.Do("type SignUp 4PasswordInput secret12");
			p.Do("check SignUp OldEnoughCheckBox true");
			Assert.Contains("Enter the World", p.Do("click SignUp SignUpButton"));
			if (money > 0)
			{
				// The test's own grant, in the game server's store: new characters have no money.
				p = srv.Give<Domain.Genrpg.GenrpgUser, Domain.Genrpg.GenrpgCharacter>(p, (u, c) => c.Currencies.Add(new CharacterCurrency() { CurrencyTypeId = CurrencyTypeId.Primary, Quantity = money }));
			}
			p.Do("click MainMenu NewGameButton");
			for (int i = 0; i < 3000 && (UnityZoneGenService.MovingToZone || PlayerObject.Get() == null || PlayerObject.Get().transform.position.x == 0f); i++)
			{
				EngineLoop.RunFrame();
			}
			Assert.False(UnityZoneGenService.MovingToZone);
			return p;
		}

		/// <summary>
		/// The monsters of the zone the client knows, nearest to the player first.
		/// </summary>
		private static List<UnityWorldMonster> Monsters(GameState gs)
		{
			GameObject pl = PlayerObject.Get();
			List<UnityWorldMonster> list = new List<UnityWorldMonster>();
			foreach (IWorldMonster wm in gs.fact.GetInstance<IMonsterGenService>().GetMonsters(gs).Values)
			{
				UnityWorldMonster uwm = wm as UnityWorldMonster;
				if (uwm != null && uwm.gameObject != pl)
				{
					list.Add(uwm);
				}
			}
			list.Sort((a, b) => Flat(a.transform.position, pl.transform.position).CompareTo(Flat(b.transform.position, pl.transform.position)));
			return list;
		}

		private static string Chat()
		{
			Match m = Regex.Match(UIDriver.Describe(), "label ChatLogText: (.*)");
			// The log wraps its lines at spaces.
			return m.Success ? m.Groups[1].Value.Replace("\\n", " ") : string.Empty;
		}

		/// <summary>
		/// The log shows the line, once the room's answer is in (it answers on the clock).
		/// </summary>
		private static void Told(string line)
		{
			Wait(() => Chat().Contains(line));
			Assert.Contains(line, Chat());
		}

		/// <summary>
		/// Runs frames (in time: the room answers on the clock) until the condition holds.
		/// </summary>
		private static void Wait(Func<bool> until)
		{
			for (int i = 0; i < 5000 && !until(); i++)
			{
				EngineLoop.RunFrame();
				System.Threading.Thread.Sleep(1);
			}
		}

		internal static float Flat(Vector3 a, Vector3 b)
		{
			return Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));
		}

		/// <summary>
		/// Turns the player (D) towards the object and walks (W) until it is near.
		/// </summary>
		private static void WalkTo(GameObject target, float near)
		{
			GameObject pl = PlayerObject.Get();
			Func<float> off = () =>
			{
				Vector3 d = target.transform.position - pl.transform.position;
				float heading = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
				return Math.Abs(((heading - pl.transform.eulerAngles.y) % 360 + 540) % 360 - 180);
			};
			GenrpgWorldTests.Hold(KeyCode.D, () => off() < 2f, 400);
			for (int tries = 0; tries < 10 && Flat(pl.transform.position, target.transform.position) > near; tries++)
			{
				GenrpgWorldTests.Hold(KeyCode.D, () => off() < 2f, 400);
				GenrpgWorldTests.Hold(KeyCode.W, () => Flat(pl.transform.position, target.transform.position) <= near || off() > 10f, 3000);
			}
			Assert.True(Flat(pl.transform.position, target.transform.position) <= near);
		}

		[Fact]
		public void ShopSellsWhenTheMoneyAllowsAndTheInventoryScreenEquipsAndUnequips()
		{
			Debug.Errors.Clear();
			using (ServerRun srv = new ServerRun("Genrpg"))
			{
				PlayerRun p = EnterWorld(srv, "Shelby", 60);
				RpgCharacter ch = (RpgCharacter)p.GS.ch;
				string s = p.Do("click HUD ShopButton");
				Assert.Contains("label Header: The Shop", s);
				Assert.Contains("button ShopButton1: Buy", s);
				Assert.Contains("label Label1: Rusty Sword: Worn in either hand.", s);

				s = p.Do("click Shop ShopButton1");
				Told("You bought Rusty Sword");
				Told("You get Rusty Sword.");
				Assert.Contains("label MoneyText: 10 ", s);
				Item sword = Assert.Single(ch.GetItems().Items);
				Assert.Equal("Rusty Sword", sword.Name);

				p.Do("click Shop ShopButton2");
				Told("You don't have enough Money");
				Assert.Single(ch.GetItems().Items);
				p.Do("click Shop CloseButton");

				// The inventory shows the sword in the bag; dragged on the head it stays there, on
				// the main hand it is worn, back on the bag it is taken off.
				s = p.Do("click HUD InventoryButton");
				Assert.Contains("button Item" + sword.Id, s);
				p.Do("drag Item" + sword.Id + " BackplateEquipSlot1");
				Told("Rusty Sword can't be worn on the Head");
				Assert.Empty(ch.GetItems().Equipment);

				s = p.Do("drag Item" + sword.Id + " BackplateEquipSlot3");
				Told("You equip Rusty Sword");
				Assert.Equal(3, Assert.Single(ch.GetItems().Equipment).EquipSlotId);
				Assert.Matches("label EquipSlotLabel3: Main Hand\\s+button Item" + sword.Id, s);

				s = p.Do("drag Item" + sword.Id + " Backplate5");
				Told("You take off Rusty Sword");
				Assert.Empty(ch.GetItems().Equipment);
				Assert.DoesNotMatch("label EquipSlotLabel3: Main Hand\\s+button Item", s);
				// The room's changes stored on the game server meanwhile tell nothing more: each line is told once.
				Wait(() => !p.GS.fact.GetInstance<ClientCommandService>().HaveCommands());
				Assert.DoesNotContain("You don't have that item", Chat());
				foreach (string line in new[] { "You bought Rusty Sword", "You get Rusty Sword.", "You equip Rusty Sword", "You take off Rusty Sword" })
				{
					Assert.Single(Regex.Matches(Chat(), Regex.Escape(line)));
				}

				// Logged out and in again: the money spent and the sword bought are kept.
				p = p.Resume();
				Assert.Contains("label MoneyText: 10 ", p.Screens);
				Assert.Equal("Rusty Sword", Assert.Single(((RpgCharacter)p.GS.ch).GetItems().Items).Name);
			}
			Assert.Empty(Debug.Errors);
		}

		/// <summary>
		/// The scene shows the text, once the frames have drawn it.
		/// </summary>
		private static void Shows(string part, PlayerRun p)
		{
			Wait(() => p.Do("show").Contains(part));
			string screens = p.Do("show");
			Assert.True(screens.Contains(part), "\"" + part + "\" not in:\n" + screens);
		}

		private static long Life(UnityWorldMonster mob)
		{
			return mob.DataObject.GetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life);
		}

		/// <summary>
		/// Clicks on the monster where the camera shows it and nothing stands before it; while the
		/// player's own avatar hides it, the player turns a little (D, then A) as a user would.
		/// Returns what the player shows then.
		/// </summary>
		internal static string ClickOn(PlayerRun p, GameObject go)
		{
			Camera cam = GameObject.Find("MainCamera").GetComponent<Camera>();
			float[] offs = { 0f, 0.7f, -0.7f };
			foreach (int turn in new int[] { 0, 10, -20 })
			{
				if (turn != 0)
				{
					GenrpgWorldTests.Hold(turn < 0 ? KeyCode.A : KeyCode.D, () => false, Math.Abs(turn));
				}
				Bounds b = go.GetComponent<Collider>().bounds;
				foreach (float fy in new float[] { 0.8f, 0.4f, 0f })
				{
					foreach (float fx in offs)
					{
						foreach (float fz in offs)
						{
							Vector3 pt = cam.WorldToScreenPoint(b.center + new Vector3(b.extents.x * fx, b.extents.y * fy, b.extents.z * fz));
							pt = new Vector3(Mathf.RoundToInt(pt.x), Mathf.RoundToInt(pt.y), 0);
							RaycastHit hit;
							if (Physics.Raycast(cam.ScreenPointToRay(pt), out hit, 1000) && hit.collider.gameObject == go)
							{
								return p.Do("drag " + pt.x + "," + pt.y + " " + pt.x + "," + pt.y);
							}
						}
					}
				}
			}
			Assert.Fail(go.name + " is hidden");
			return null;
		}

		[Fact]
		public void FiringAtAMonsterLowersItsHealthBarAndItsLootIsPickedUp()
		{
			Debug.Errors.Clear();
			using (ServerRun srv = new ServerRun("Genrpg"))
			{
				PlayerRun p = EnterWorld(srv, "Monty", 0);
				GameState gs = p.GS;
				// The room tells where its monsters stand once a second.
				System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
				Wait(() => watch.ElapsedMilliseconds > 1500);
				UnityWorldMonster mob = Monsters(gs)[0];
				string name = mob.GetName(gs);
				WalkTo(mob.gameObject, 12f);
				// Near the player it shows, with its health bar (the room tells where it stands).
				Shows(name + "\n100/100 HP", p);

				// A click on it casts the first spell; the projectile's hit takes 25 of its 100.
				ClickOn(p, mob.gameObject);
				Told("You cast Firebolt");
				Told("You hit " + name + " for 25.");
				// The hit monster may have moved; the player faces it again.
				WalkTo(mob.gameObject, 12f);
				Shows(name + "\n75/100 HP", p);

				for (int shots = 0; shots < 6 && mob.WorldObject != null; shots++)
				{
					long before = Life(mob);
					ClickOn(p, mob.gameObject);
					Wait(() => mob.WorldObject == null || Life(mob) < before);
				}
				Told(name + " dies.");
				ItemType loot = gs.data.Get<ItemType>(gs.data.Get<MonsterType>(mob.DataObject.MonsterTypeId).LootItemTypeId);
				Told(loot.Name + " falls to the ground.");
				Wait(() => GameObject.Find("ItemRoot").GetComponentsInChildren<UnityWorldItem>().Length > 0);
				UnityWorldItem dropped = Assert.Single(GameObject.Find("ItemRoot").GetComponentsInChildren<UnityWorldItem>());

				WalkTo(dropped.gameObject, 1f);
				Told("You pick up " + loot.Name + ".");
				Assert.Equal(loot.Name, Assert.Single(((RpgCharacter)gs.ch).GetItems().Items).Name);
				Assert.Empty(GameObject.Find("ItemRoot").GetComponentsInChildren<UnityWorldItem>());
				// The game server stores the item the room handed over.
				Wait(() => !gs.fact.GetInstance<ClientCommandService>().HaveCommands());
				Assert.Equal(loot.Name, Assert.Single(srv.Repo.Find<Domain.Genrpg.GenrpgCharacter>().Load(gs.ch.Id).GetItems().Items).Name);
			}
			Assert.Empty(Debug.Errors);
		}

		[Fact]
		public void RulesHitsPickupsPurchasesAndSlotsOnTheServer()
		{
			ServerFixture srv = new ServerFixture("Genrpg");
			GameState gs = srv.NewPlayer("Rulo");
			RpgCharacter ch = (RpgCharacter)gs.ch;

			// A projectile that hits lowers the monster's life by its spell's damage, once a monster.
			MonsterGenData md = new MonsterGenData() { MonsterTypeId = 1, Level = 1, X = 50, Z = 60 };
			Assert.True(srv.Run1(gs, "AddMonster", md).Ok);
			IMonster mob = gs.fact.GetInstance<IMonsterGenService>().FindMonster(gs, md.Id).DataObject;
			Assert.Equal(MonsterStat.StartLife, mob.GetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life));
			Spell frost = gs.data.Get<Spell>(2);
			ProjectileGenData pd = new ProjectileGenData() { Id = "p1", AttackerId = ch.Id, TargetId = md.Id, Spell = frost };
			Assert.True(srv.Run1(gs, "AddProjectile", pd).Ok);
			Result hit = srv.Run1(gs, "ProjectileHitMonster", null, "projectileid=p1", "monsterid=" + md.Id);
			Assert.True(hit.Ok, hit.Msg);
			Assert.Equal(MonsterStat.StartLife - frost.Damage, ((ProjectileHitData)hit.Data).Life);
			Assert.Equal(MonsterStat.StartLife - frost.Damage, mob.GetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life));
			Assert.False(srv.Run1(gs, "ProjectileHitMonster", null, "projectileid=p1", "monsterid=" + md.Id).Ok);
			Assert.False(srv.Run1(gs, "ProjectileHitMonster", null, "projectileid=nope", "monsterid=" + md.Id).Ok);

			// An item in the world can be picked up once.
			Item cap = Item.Create(gs.data.Get<ItemType>(2), "cap1", 1);
			gs.fact.GetInstance<IItemGenService>().CreateWorldItem(gs, new ItemWorldGenData() { Item = cap, X = 50, Z = 60 }, null);
			Assert.True(srv.Run1(gs, "MonsterHitItem", null, "monsterid=" + ch.Id, "itemid=cap1").Ok);
			Assert.Equal("That item is gone", srv.Run1(gs, "MonsterHitItem", null, "monsterid=" + ch.Id, "itemid=cap1").Msg);
			Assert.Single(ch.GetItems().Items);

			// Buying with too little money fails and gives nothing; with enough it sells.
			Result buy = srv.Run1(gs, "BuyShopItem", null, "shopitemid=1");
			Assert.Equal("You don't have enough Money", buy.Msg);
			Assert.Single(ch.GetItems().Items);
			gs.fact.GetInstance<CurrencyService>().AddCurrency(gs, CurrencyTypeId.Primary, 50, 0, 0, 0, 50, "test");
			Assert.True(srv.Run1(gs, "BuyShopItem", null, "shopitemid=1").Ok);
			Item sword = ch.GetItems().Items.Find(i => i.Name == "Rusty Sword");
			Assert.Equal(0, gs.fact.GetInstance<CurrencyService>().GetQuantity(gs, CurrencyTypeId.Primary));

			// An item equips only into a slot of its type: the sword into either hand, not the head.
			Assert.Equal("Rusty Sword can't be worn on the Head", srv.Run1(gs, "EquipItem", null, "itemid=" + sword.Id, "slotid=1").Msg);
			Assert.True(srv.Run1(gs, "EquipItem", null, "itemid=" + sword.Id, "slotid=4").Ok);
			Assert.Equal(4, ch.GetItems().GetEquipById(gs, ch, sword.Id).EquipSlotId);
			Assert.True(srv.Run1(gs, "UnequipItem", null, "itemid=" + sword.Id).Ok);
			Assert.Equal("That item isn't worn", srv.Run1(gs, "UnequipItem", null, "itemid=" + sword.Id).Msg);
		}
	}
}
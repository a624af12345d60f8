/*
 * Tests play the Vhorse ranch, social, store and option screens as a player through PlayerRun
 * against a per-test ServerRun. Each result is checked twice: in the screen text returned by Do,
 * and in the user, character or buddy records reloaded from the server repository. srv.Give edits
 * the stored user and character and logs in again, and Resume reloads a session so changes made by
 * another player become visible. Some tests clear the shared Debug.Errors list first and require
 * it to be empty afterwards. The last tests check the refusals: short or long names,
 * non-subscribers, missing money and repeated friend requests.
 */
using System;
using System.Linq;
using Domain;
using Domain.Guilds;
using Domain.Rpg;
using Domain.Vhorse;
using UnityPlayer;
using Xunit;
using Debug = UnityEngine.Debug;

namespace Games.Tests
{
	/// <summary>
	/// The Vhorse player and social jobs, through the player and the game server: ranches, ranch
	/// profile and name, another player's profile, friends, player log, avatar, inventory, store,
	/// options, help, home, Discord and quit; then the rules they rest on.
	/// </summary>
	public class VhorsePlayerTests
	{
		[Fact]
		public void RanchesListSwitchAndCreateForSubscribers()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				string first = a.GS.ch.Id;
				// A subscription ending 30 days ahead lets this user add ranches. Without it
				// AddNew is refused, as
				// NewUserIsRefusedShortNamesSubscriberRanchesAndUnaffordableGoods shows.
				a = srv.Give(a, (VhorseUser u, VhorseCharacter ch) => u.SubscriptionEnds = DateTime.UtcNow.AddDays(30));
				string s = a.Do("click MainMenu RanchesButton");
				// Each ranch row is keyed by its character id. The current one says "Playing".
				Shows("CharId" + first + ": Ranch: Unnamed", s);
				Shows("Charact" + first + ": Playing", s);

				s = a.Do("click Ranches AddNew");
				Shows("[Ranches]", s);
				// The new ranch's id is read from the second stub of the stored user's character
				// list.
				string second = Stored(srv, a.GS.user.Id).Chars.Stubs[1].Id;
				Shows("button Change" + second + ": Switch to", s);

				s = a.Do("click Ranches View" + second);
				// A newly made ranch has no animals.
				Shows("Header: 0 Results", s);
				a.Do("click AnimalList CloseButton");
				a.Do("click Ranches Change" + second);
				// Switching changes both the session's character and the stored current id.
				Assert.Equal(second, a.GS.ch.Id);
				Assert.Equal(second, Stored(srv, a.GS.user.Id).Chars.CurrId);
			}
		}

		[Fact]
		public void OwnProfileShowsTheRanchAndRenamesIt()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				string s = a.Do("click MainMenu RanchButton");
				Shows("RanchNamelbl: Unnamed Ranch", s);
				// The profile names the user with their database number.
				Shows("MyNameText: operated by Alicea (#" + a.GS.user.DatabaseId + ")", s);
				Shows("CoinLabel: 0 Coins (playcash)", s);
				a.Do("type PlayerShow RanchNameInput Sunny Acres");
				s = a.Do("click PlayerShow SetSecondNameButton");
				Shows("RanchNamelbl: Sunny Acres", s);
				// The prompt warns that the name is final. The reopened profile at the end no
				// longer offers RanchNameInput.
				Shows("NameErrorText: Does it look correct? Last chance to change it!", s);

				// After logging in again the HUD joins the user name and the ranch name.
				a = a.Resume();
				Shows("PlayerNameText: Alicea of Sunny Acres", a.Screens);
				// Before the ranch is loaded the HUD names the user alone.
				Character ranch = a.GS.ch;
				// With no character, redrawing the HUD through Dispatch shows the user name alone.
				// Removing "\r" and matching "\n" checks that nothing follows "Alicea" on that
				// line. The character is then put back so the following clicks have a ranch.
				a.GS.ch = null;
				a.GS.Dispatch("hud", null);
				Shows("PlayerNameText: Alicea\n", UIDriver.Describe().Replace("\r", ""));
				a.GS.ch = ranch;
				s = a.Do("click MainMenu RanchButton");
				Shows("RanchNamelbl: Sunny Acres", s);
				Assert.DoesNotContain("RanchNameInput", s);
				Shows("Ranch: Sunny Acres", a.Do("click MainMenu RanchesButton"));
			}
		}

		[Fact]
		public void AnotherPlayersProfileOpensFromTheirHorseAndClub()
		{
			// Debug.Errors is a shared list, so it is emptied first and checked at the end. Any
			// error logged during the run fails the test.
			Debug.Errors.Clear();
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun b = PlayerRun.NewUser(srv, "Vhorse", "Bobby");
				long horse = b.ClaimHorse().Id;
				long bId = b.GS.user.DatabaseId;
				// Bobby also owns a club (the test's own setup, through the server's code).
				ServerFixture fx = new ServerFixture("Vhorse", srv.Repo);
				fx.Run1(fx.PayStored(b.GS.user.Id, 0, 100, true), "CreateGuild", new Guild() { Name = "Riders", OwnerId = bId, GuildTypeId = 1 });
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				string s = ViewOwnerOf(a, horse);
				Shows("MyNameText: operated by Bobby (#" + bId + ")", s);
				// Another player's profile offers Add Friend and has no inventory button.
				Shows("FriendsButton: Add Friend", s);
				Assert.DoesNotContain("InventoryButton", s);

				// The same profile opens from the Owner button of Bobby's club.
				a.Do("click PlayerShow CloseButton");
				a.Do("click HUD GuildsButton");
				a.Do("click GuildSearch SearchGuildsButton");
				// The club list's owner button, named by the owner's id, opens the same profile.
				Shows("MyNameText: operated by Bobby (#" + bId + ")", a.Do("click GuildList OwnerDetails" + bId));
			}
			Assert.Empty(Debug.Errors);
		}

		[Fact]
		public void FriendsAddAcceptListViewAndRemove()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun b = PlayerRun.NewUser(srv, "Vhorse", "Bobby");
				long horse = b.ClaimHorse().Id;
				long bId = b.GS.user.DatabaseId;
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long aId = a.GS.user.DatabaseId;
				ViewOwnerOf(a, horse);
				Shows("ErrorText: Friend Request Sent", a.Do("click PlayerShow FriendsButton"));

				// Bobby's log tells of the request; asking back from Alicea's profile accepts it.
				b = b.Resume();
				string s = b.Do("click HUD PlayerLogButton");
				Shows("A buyer wants to be your friend.", s);
				// Opening Alicea's profile from the log and asking back confirms her request
				// instead of sending a new one.
				Shows("PlayerShow", b.Do("click PlayerLog OwnerButton" + aId));
				Shows("ErrorText: Friend Request Confirmed", b.Do("click PlayerShow FriendsButton"));
				b.Do("click PlayerShow CloseButton");
				b.Do("click HUD RanchButton");
				s = b.Do("click PlayerShow FriendsButton");
				Shows("[Friends]", s);
				Shows("#" + aId + " Alicea Last", s);
				Shows("MyNameText: operated by Alicea (#" + aId + ")", b.Do("click Friends ViewFriend" + aId));

				a = a.Resume();
				a.Do("click MainMenu RanchButton");
				s = a.Do("click PlayerShow FriendsButton");
				Shows("#" + bId + " Bobby Last", s);
				// The remove button is named by the buddy row's id, not a user id. The row is read
				// from the server with a server-side GameState.
				Buddy row = new Services.Pelnevik.PelnevikBuddyService().LoadMyBuddys(ServerState(srv, a))[0];
				Shows("ErrorText: Friend Removed", a.Do("click Friends RemoveFriend" + row.Id));
				a.Do("click Friends CloseButton");
				// Reopening the friends list confirms the removal.
				Assert.DoesNotContain("Bobby", a.Do("click PlayerShow FriendsButton"));
			}
		}

		[Fact]
		public void PlayerLogListsTheSaleAndItsLinksAndRemovesIt()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				long horse = a.ClaimHorse().Id;
				a.Do("click MainMenu StablesButton");
				a.Do("click AnimalList ViewHorseButton" + horse);
				a.Do("check AnimalShow forsale true");
				a.Do("type AnimalShow mktprice 100");
				a.Do("click AnimalShow MarketButton");

				PlayerRun b = PlayerRun.NewUser(srv, "Vhorse", "Bobby");
				// Bobby gets 1000 coins by adding a currency row straight to his stored character.
				b = srv.Give(b, (VhorseUser u, VhorseCharacter ch) => ch.Currencies.Add(new CharacterCurrency() { CurrencyTypeId = CurrencyType.SuperbucksId, Quantity = 1000 }));
				long bId = b.GS.user.DatabaseId;
				b.ShowHorse(horse);
				b.Do("click AnimalShow BuyButton");

				a = a.Resume();
				// After logging in again the seller has one notification, the sale.
				Shows("NoteText: 1", a.Screens);
				string s = a.Do("click HUD PlayerLogButton");
				Shows("An Animal was sold to A buyer for 100.", s);
				Shows("operated by Bobby (#" + bId + ")", a.Do("click PlayerLog OwnerButton" + bId));
				Shows("(" + horse + ") Bessie", a.Do("click PlayerLog ViewHorseButton" + horse));
				// The remove button is named by the notification id plus "_0". The count then
				// drops to 0.
				long note = a.GS.ch.CharacterNotifications[0].Id;
				Shows("NoteText: 0", a.Do("click PlayerLog RemoveButton" + note + "_0"));

				// Another login confirms the removal was stored, not just hidden.
				a = a.Resume();
				Assert.DoesNotContain("was sold", a.Do("click HUD PlayerLogButton"));
			}
		}

		[Fact]
		public void AvatarSkinsAreChosenAndKept()
		{
			Debug.Errors.Clear();
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				a.Do("click MainMenu RanchButton");
				string s = a.Do("click PlayerShow AvatarButton");
				Shows("[PickSkin]", s);
				Shows("button ButtonViewItem3: ", s);
				a.Do("click PickSkin ButtonViewItem3");
				a.Do("click PickSkin ButtonViewItem34");
				a.Do("click PickSkin ButtonViewItem22");
				// The three clicks give skins 3, 34 and 22 in that order, both in the session and
				// in the stored character.
				Assert.Equal(new[] { "eye_brown", "male", "hair_brown" }, a.GS.ch.SkinTypes.Select(x => x.NameId).ToArray());
				Assert.Equal(new[] { 3, 34, 22 }, StoredChar(srv, a).SkinTypes.Select(x => x.Id).ToArray());
			}
			Assert.Empty(Debug.Errors);
		}

		[Fact]
		public void InventoryEquipsAndUnequipsAnItem()
		{
			Debug.Errors.Clear();
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				ItemType saddle = a.GS.data.Get<ItemType>(11);
				// Item type 11 is given with the instance id "11-1". Both the inventory button and
				// the equip check use that id.
				a = srv.Give(a, (VhorseUser u, VhorseCharacter ch) => ch.GetItems().Items.Add(Item.Create(saddle, "11-1", 1)));
				a.ClaimHorse();
				a.Do("click MainMenu RanchButton");
				Shows("button ButtonViewItem11-1", a.Do("click PlayerShow InventoryButton"));
				string s = a.Do("click Inventory ButtonViewItem11-1");
				Shows("ItemName: Western Saddle", s);
				Shows("ItemStat1: Stamina +3", s);
				Shows("EquipItem: Unequip Item", a.Do("click Inventory EquipItem"));
				// Equipping stores the item in equipment slot 10. Unequipping empties the stored
				// equipment.
				Assert.Equal("11-1", StoredChar(srv, a).GetItems().GetEquipBySlot(null, null, 10).Id);
				Shows("ButtonViewItem11-1", a.Do("click Inventory EquippedItems"));
				Shows("EquipItem: Equip Item", a.Do("click Inventory EquipItem"));
				Assert.Empty(StoredChar(srv, a).GetItems().Equipment);
			}
			Assert.Empty(Debug.Errors);
		}

		[Fact]
		public void StoreSellsItemsAndTheSubscriptionMonth()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				a = srv.Give(a, (VhorseUser u, VhorseCharacter ch) =>
				{
					// 600 tokens pay for the subscription month below, and 1000 coins pay for the
					// saddle.
					u.Tokens = 600;
					ch.Currencies.Add(new CharacterCurrency() { CurrencyTypeId = CurrencyType.SuperbucksId, Quantity = 1000 });
				});
				a.Do("click HUD ButtonStore");
				// The first category shows the 1,000 coins just given.
				Shows("bgspecialName4: 1,000 Coins", a.Do("click Store submenubut01_00_None"));
				a.Do("click StoreCategory submenubut02_00_None");
				string s = a.Do("click StoreCategory submenubut02_00_Saddle");
				Shows("bgspecialName1: English Saddle", s);
				Shows("bgspecialName2: Western Saddle", s);
				Assert.DoesNotContain("Leather Bridle", s);
				s = a.Do("click StoreCategory ButtonViewShopItem20");
				// The saddle costs 400. The coins, read back as currency type 2, go 1000 − 400 =
				// 600.
				Shows("PriceTxt: 400 Coins", s);
				Shows("OrbText: Item Purchased!", a.Do("click StoreItem BuyItem"));
				VhorseCharacter ch1 = StoredChar(srv, a);
				Assert.Equal("Western Saddle", ch1.GetItems().GetItem("11-1").Name);
				Assert.Equal(600, ch1.Currencies.Find(c => c.CurrencyTypeId == 2).Quantity);
				Shows("MoneyText: 600 Money", a.Do("show"));

				a.Do("click StoreItem CloseButton");
				a.Do("click StoreCategory CloseButton");
				a.Do("click HUD ButtonStore");
				Shows("OrbText: One Month Subscription Purchased!", a.Do("click Store ButtonAddMonth"));
				// The month costs tokens, 600 → 100, and moves the subscription end past 29 days
				// from now.
				Assert.True(Stored(srv, a.GS.user.Id).SubscriptionEnds > DateTime.UtcNow.AddDays(29));
				Assert.Equal(100, Stored(srv, a.GS.user.Id).Tokens);
				// The store's web page opens with the player's database id in its URL.
				Shows("(opened URL http://ranch.studio.example/?page_id=1097&player_id=" + a.GS.user.DatabaseId, a.Do("click Store ButtonViewStore"));
				a.Do("click Store CloseButton");
				a.Do("click HUD RanchButton");
				Shows("[BuyFoundies]", a.Do("click PlayerShow FoundationPairButton"));
				// Subscribing does not give a foundation-pair token, so the pair purchase is still
				// refused.
				Shows("You need 1 Foundation Pair to purchase this!", a.Do("click BuyFoundies FoundationPairButton"));
			}
		}

		[Fact]
		public void OptionsHelpHomeDiscordAndQuit()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				// The audio service is cast to its Unity type to read the mute state the toggle
				// changes.
				UnityAudioService audio = (UnityAudioService)a.GS.fact.GetInstance<Services.IAudioService>();
				Shows("ToggleSound: Mute/Unmute", a.Do("click HUD ButtonOptions"));
				a.Do("click Options ToggleSound");
				Assert.True(audio.GetSoundIsOff(a.GS));
				a.Do("click Options ToggleSound");
				Assert.False(audio.GetSoundIsOff(a.GS));
				Shows("HelpText: Operate your own horse ranch!", a.Do("click HUD HelpButton"));
				Shows("[MainMenu]", a.Do("click HUD HomeButton"));
				Shows("(opened URL https://discord.gg/example)", a.Do("click MainMenu DiscordButton"));
				a.Do("click MainMenu QuitButton");
				// The quit button sets the Player's static Quit flag.
				Assert.True(Player.Quit);
			}
		}

		// Rules

		[Fact]
		public void NewUserIsRefusedShortNamesSubscriberRanchesAndUnaffordableGoods()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				a.Do("click MainMenu RanchButton");
				a.Do("type PlayerShow RanchNameInput abc");
				// Three characters are refused ("more than 3"), and 41 are refused as over 40. The
				// stored SecondName stays null after both.
				Shows("NameErrorText: Ranch name must be more than 3 characters", a.Do("click PlayerShow SetSecondNameButton"));
				a.Do("type PlayerShow RanchNameInput " + new string('x', 41));
				Shows("NameErrorText: Ranch name must be 40 characters or less", a.Do("click PlayerShow SetSecondNameButton"));
				Assert.Null(Stored(srv, a.GS.user.Id).SecondName);

				a.Do("click HUD HomeButton");
				a.Do("click MainMenu RanchesButton");
				Shows("ErrorText: You must be a subscriber to create new ranches.", a.Do("click Ranches AddNew"));
				// The refused AddNew leaves the user with their one ranch.
				Assert.Equal(1, Stored(srv, a.GS.user.Id).Chars.GetCount());

				a.Do("click HUD ButtonStore");
				// A new user has neither the tokens for a month nor the money for item 22. The
				// item page then offers no BuyItem button.
				Shows("OrbText: You can not afford this", a.Do("click Store ButtonAddMonth"));
				a.Do("click Store submenubut02_00_None");
				string s = a.Do("click StoreCategory ButtonViewShopItem22");
				Shows("OrbText: You don't have enough Money", s);
				Assert.DoesNotContain("BuyItem", s);
			}
		}

		[Fact]
		public void AFriendRequestIsSentOnce()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun b = PlayerRun.NewUser(srv, "Vhorse", "Bobby");
				long horse = b.ClaimHorse().Id;
				PlayerRun a = PlayerRun.NewUser(srv, "Vhorse", "Alicea");
				ViewOwnerOf(a, horse);
				a.Do("click PlayerShow FriendsButton");
				// The second click is refused, and the server holds a single buddy row.
				Shows("ErrorText: Friend Request already sent", a.Do("click PlayerShow FriendsButton"));
				Assert.Single(new Services.Pelnevik.PelnevikBuddyService().LoadMyBuddys(ServerState(srv, a)));
			}
		}

		private static void Shows(string part, string screens)
		{
			// The failure message includes all the screens to show what was there instead.
			Assert.True(screens.Contains(part), "not shown: " + part + "\n" + screens);
		}

		private static VhorseUser Stored(ServerRun srv, string userId)
		{
			return srv.Repo.Find<VhorseUser>().Load(userId);
		}

		private static VhorseCharacter StoredChar(ServerRun srv, PlayerRun p)
		{
			return srv.Repo.Find<VhorseCharacter>().Load(p.GS.ch.Id);
		}

		private static GameState ServerState(ServerRun srv, PlayerRun p)
		{
			// A GameState with only the repository and the stored user lets server services like
			// the buddy service load that user's records.
			return new GameState() { repoFact = srv.Repo, user = Stored(srv, p.GS.user.Id) };
		}

		/// <summary>
		/// Opens the horse by its id from the search screen, then its owner's profile.
		/// </summary>
		private static string ViewOwnerOf(PlayerRun p, long horse)
		{
			// The owner button on the horse page opens that owner's profile. The helper checks
			// that it opened.
			p.ShowHorse(horse);
			string s = p.Do("click AnimalShow OwnerButton");
			Shows("[PlayerShow]", s);
			return s;
		}
	}
}

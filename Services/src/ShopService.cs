using System;
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;

namespace Services
{
	/// <summary>
	/// Sells the shop items of the game data for the currency they are priced in. What is bought
	/// is named by the item's entity type and key: a currency (not tokens, which are only bought
	/// with real money), an item type (for characters that carry items) or days of subscription.
	/// The price is always taken from the state the command runs on. The goods are given where that
	/// state has the last word: on a server, or on a client that has no server (not logged in); a
	/// logged-in client only pays, and gets its goods from the server's results (AddCurrency,
	/// AddItem) when the same command has run there.
	/// </summary>
	public class ShopService : IShopService, IService
	{
		public const int ItemEntityTypeId = 2;
		public const int SubscriptionEntityTypeId = 24;

		public virtual Result CanBuyItem(GameState gs, int shopItemId, int quantity)
		{
			if (gs == null || gs.fact == null || gs.data == null || gs.user == null || gs.ch == null)
			{
				return new Result("Not logged in", false);
			}
			ShopItem si = gs.data.Get<ShopItem>(shopItemId);
			if (si == null)
			{
				return new Result("There is no such item", false);
			}
			if (!si.Available)
			{
				return new Result(si.Name + " is not for sale", false);
			}
			if (quantity < 1)
			{
				return new Result("Pick how many to buy", false);
			}
			if (!CanGive(gs, si))
			{
				return new Result(si.Name + " can't be bought here", false);
			}
			if (!CanGetMore(gs, shopItemId, quantity))
			{
				return new Result("You can't buy any more of " + si.Name, false);
			}
			CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
			if (!currServ.HasEnoughCurrency(gs, si.CurrencyTypeId, si.CurrencyQuantity * quantity))
			{
				return new Result("You don't have enough " + currServ.GetCurrencyName(gs, si.CurrencyTypeId), false);
			}
			return new Result("", true);
		}

		/// <summary>
		/// Items with a limit per character (MaxQuantityPurchasable) can be bought until the
		/// character has bought that many.
		/// </summary>
		public virtual bool CanGetMore(GameState gs, int shopItemId, int quantity)
		{
			if (gs == null || gs.data == null)
			{
				return false;
			}
			ShopItem si = gs.data.Get<ShopItem>(shopItemId);
			if (si == null)
			{
				return false;
			}
			if (si.MaxQuantityPurchasable <= 0)
			{
				return true;
			}
			CharacterShopPurchase bought = FindPurchase(gs.ch, shopItemId, false);
			long already = bought != null ? bought.Quantity : 0;
			return already + quantity <= si.MaxQuantityPurchasable;
		}

		/// <summary>
		/// Buys quantity (default 1) of the shop item shopitemid for the current player.
		/// </summary>
		public virtual Result BuyShopItemComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			int shopItemId = comm.GetInt("shopitemid");
			int quantity = string.IsNullOrEmpty(comm.GetVar("quantity")) ? 1 : comm.GetInt("quantity");
			Result check = CanBuyItem(gs, shopItemId, quantity);
			if (!check.Ok)
			{
				return check;
			}
			ShopItem si = gs.data.Get<ShopItem>(shopItemId);
			long count = Math.Max(1, si.Quantity) * (long)quantity;

			CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
			if (!currServ.AddCurrency(gs, si.CurrencyTypeId, -si.CurrencyQuantity * quantity, 0, si.EntityTypeId, si.EntityKey, count, "BuyShopItem"))
			{
				return new Result("You don't have enough " + currServ.GetCurrencyName(gs, si.CurrencyTypeId), false);
			}
			FindPurchase(gs.ch, si.Id, true).Quantity += quantity;
			RpgCharacter rch = gs.ch as RpgCharacter;
			if (gs.room != null && rch != null)
			{
				// The room's copy of the character is stored through its pending commands.
				rch.AddUpdateCommand(comm.Name, null, new Dictionary<string, string>() { { "shopitemid", shopItemId.ToString() }, { "quantity", quantity.ToString() } });
			}

			bool giveHere = gs.IsServer || !gs.fact.GetInstance<ClientLoginService>().AreLoggedIn(gs);
			if (si.EntityTypeId == EntityService.CurrencyEntityTypeId)
			{
				if (giveHere)
				{
					currServ.AddCurrency(gs, si.EntityKey, count, 0, si.EntityTypeId, si.EntityKey, count, "BuyShopItem", false, false, true);
				}
			}
			else if (si.EntityTypeId == ItemEntityTypeId)
			{
				GiveItems(gs, si, quantity, giveHere);
			}
			else if (si.EntityTypeId == SubscriptionEntityTypeId)
			{
				if (giveHere)
				{
					DateTime start = gs.user.SubscriptionEnds > DateTime.UtcNow ? gs.user.SubscriptionEnds : DateTime.UtcNow;
					gs.user.SubscriptionEnds = start.AddDays(count);
				}
			}
			if (giveHere && !gs.IsServer)
			{
				// A client with no server keeps the purchase itself.
				gs.fact.GetInstance<ICharacterService>().Save(gs.ch, gs.repoFact);
			}
			// The client's HUD shows the new balance.
			gs.Dispatch("HUD");
			// The balance left here goes with the answer, so a client that did not pay itself ends
			// with the server's.
			return new Result() { Ok = true, Msg = "You bought " + si.Name,
				Data = new CharacterCurrency() { CurrencyTypeId = si.CurrencyTypeId, Quantity = currServ.GetQuantity(gs, si.CurrencyTypeId) } };
		}

		/// <summary>
		/// quantity items of the shop item's type, each a stack of the shop item's Quantity. The
		/// AddItem result carrying each one tells the player.
		/// </summary>
		protected virtual void GiveItems(GameState gs, ShopItem si, int quantity, bool giveHere)
		{
			RpgCharacter ch = gs.ch as RpgCharacter;
			ItemType itype = gs.data.Get<ItemType>(si.EntityKey);
			Inventory inv = ch.GetItems();
			for (int i = 0; i < quantity; i++)
			{
				Item item = Item.Create(itype, NewItemId(inv, itype), Math.Max(1, si.Quantity));
				if (giveHere)
				{
					inv.AddItem(gs, ch, item);
				}
				if (gs.rs != null)
				{
					gs.rs.AddResult(new Result() { Ok = true, Name = "AddItem", Data = item });
				}
			}
		}

		/// <summary>
		/// The item type's id, a dash and the number of items in the bag (1 when it is empty), as
		/// the store names a bought item, counting on while that id is taken.
		/// </summary>
		protected string NewItemId(Inventory inv, ItemType itype)
		{
			int num = Math.Max(1, inv.Items.Count);
			while (inv.GetItem(itype.Id + "-" + num) != null)
			{
				num++;
			}
			return itype.Id + "-" + num;
		}

		/// <summary>
		/// Whether what the shop item sells exists and this player can be given it.
		/// </summary>
		protected virtual bool CanGive(GameState gs, ShopItem si)
		{
			if (si.EntityTypeId == EntityService.CurrencyEntityTypeId)
			{
				return si.EntityKey > 0 && si.EntityKey != (int)StandardCurrency.Tokens;
			}
			if (si.EntityTypeId == ItemEntityTypeId)
			{
				return gs.ch is RpgCharacter && gs.data.Get<ItemType>(si.EntityKey) != null;
			}
			return si.EntityTypeId == SubscriptionEntityTypeId;
		}

		protected CharacterShopPurchase FindPurchase(Character ch, int shopItemId, bool create)
		{
			if (ch == null)
			{
				return null;
			}
			if (ch.ShopPurchases == null)
			{
				if (!create)
				{
					return null;
				}
				ch.ShopPurchases = new System.Collections.Generic.List<CharacterShopPurchase>();
			}
			foreach (CharacterShopPurchase purchase in ch.ShopPurchases)
			{
				if (purchase != null && purchase.ShopItemId == shopItemId)
				{
					return purchase;
				}
			}
			if (!create)
			{
				return null;
			}
			CharacterShopPurchase added = new CharacterShopPurchase() { ShopItemId = shopItemId };
			ch.ShopPurchases.Add(added);
			return added;
		}
	}
}

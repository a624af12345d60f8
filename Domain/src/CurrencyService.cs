using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// Currencies by type id. Type 1 is the premium tokens ("Orbs"), bought with real money and kept
	/// on the user; every other type (2 play money, 3 experience, 50000+species catches, 100000
	/// foundation pairs, ...) is a quantity kept on the character.
	/// </summary>
	public class CurrencyService
	{
		/// <summary>
		/// The Msg that marks an AddCurrency result as already applied, so handling it adds nothing.
		/// </summary>
		public const string NoAddCurrency = "NoAddCurrency";

		public const int ExpId = 3;

		public long GetQuantity(GameState gs, long currencyTypeId)
		{
			if (gs == null)
			{
				return 0;
			}
			if (currencyTypeId == (int)StandardCurrency.Tokens)
			{
				return gs.user != null ? gs.user.Tokens : 0;
			}
			CharacterCurrency curr = FindCurrency(gs.ch, currencyTypeId, false);
			return curr != null ? curr.Quantity : 0;
		}

		public bool HasEnoughCurrency(GameState gs, long currencyTypeId, long quantity)
		{
			return GetQuantity(gs, currencyTypeId) >= quantity;
		}

		/// <summary>
		/// The name of the currency type from the game data; an empty string when it is unknown.
		/// </summary>
		public string GetCurrencyName(GameState gs, long currencyTypeId)
		{
			if (gs == null || gs.data == null)
			{
				return "";
			}
			CurrencyType ctype = gs.data.Get<CurrencyType>(currencyTypeId);
			if (ctype == null || ctype.Name == null)
			{
				return "";
			}
			return ctype.Name;
		}

		/// <summary>
		/// The token price of the shop item selling this quantity of the entity of this type and key
		/// (e.g. 30 days of subscription, or 4 catches of currency 50001). When no token item sells it, it
		/// cannot be bought, so the cost is more than any balance.
		/// </summary>
		public long GetTokenCost(GameState gs, int entityTypeId, int entityKey, int quantity)
		{
			if (gs == null || gs.data == null || gs.data.ShopItems == null)
			{
				return long.MaxValue;
			}
			foreach (ShopItem item in gs.data.ShopItems)
			{
				if (item != null && item.CurrencyTypeId == (int)StandardCurrency.Tokens && item.EntityTypeId == entityTypeId
					&& item.EntityKey == entityKey && item.Quantity == quantity)
				{
					return item.CurrencyQuantity;
				}
			}
			return long.MaxValue;
		}

		/// <summary>
		/// Changes the player's quantity of the currency by quantity (negative to charge). Refused
		/// (false) when the balance would end below minBalance or the holder is missing. The change
		/// is logged as a change of the entity (etype, ekey), externally paid or in game. With
		/// sendUpdate a server also returns an AddCurrency result carrying the change, with message
		/// as its Msg.
		/// </summary>
		public bool AddCurrency(GameState gs, long currencyTypeId, long quantity, long minBalance, long etype, long ekey,
			long entityQuantity, string action, bool external = false, bool immediateWrite = false, bool sendUpdate = false,
			string message = "")
		{
			if (gs == null || currencyTypeId < 1)
			{
				return false;
			}
			if (quantity == 0)
			{
				return true;
			}

			if (currencyTypeId == (int)StandardCurrency.Tokens)
			{
				if (gs.user == null)
				{
					return false;
				}
				long tokens = gs.user.Tokens + quantity;
				if (tokens < minBalance || tokens > int.MaxValue)
				{
					return false;
				}
				gs.user.Tokens = (int)tokens;
			}
			else
			{
				if (gs.ch == null)
				{
					return false;
				}
				CharacterCurrency curr = FindCurrency(gs.ch, currencyTypeId, true);
				if (curr.Quantity + quantity < minBalance)
				{
					return false;
				}
				curr.Quantity += quantity;
				if (currencyTypeId == ExpId)
				{
					UpdateLevel(gs, curr.Quantity);
				}
			}

			if (gs.fact != null)
			{
				ILogService log = gs.fact.GetInstance<ILogService>();
				if (log != null)
				{
					if (external)
					{
						log.ExternalLog(gs, (int)etype, (int)ekey, entityQuantity, (int)currencyTypeId, quantity, action, immediateWrite);
					}
					else
					{
						log.InternalLog(gs, (int)etype, (int)ekey, entityQuantity, (int)currencyTypeId, quantity, action, immediateWrite);
					}
				}
			}

			// Only a server reports the change; a client has already applied it to its own state.
			if (sendUpdate && gs.IsServer && gs.rs != null)
			{
				gs.rs.AddResult(new Result()
				{
					Ok = true,
					Name = "AddCurrency",
					Msg = message,
					Data = new CharacterCurrency() { CurrencyTypeId = currencyTypeId, Quantity = quantity },
				});
			}
			return true;
		}

		/// <summary>
		/// Raises the character's level while its experience reaches the total of the next level.
		/// </summary>
		protected void UpdateLevel(GameState gs, long exp)
		{
			if (gs.data == null || gs.ch == null)
			{
				return;
			}
			if (gs.ch.Level < 1)
			{
				gs.ch.Level = 1;
			}
			LevelData next = gs.data.Get<LevelData>(gs.ch.Level + 1);
			while (next != null && exp >= next.TotalExp)
			{
				gs.ch.Level++;
				next = gs.data.Get<LevelData>(gs.ch.Level + 1);
			}
		}

		protected CharacterCurrency FindCurrency(Character ch, long currencyTypeId, bool create)
		{
			if (ch == null)
			{
				return null;
			}
			if (ch.Currencies == null)
			{
				if (!create)
				{
					return null;
				}
				ch.Currencies = new List<CharacterCurrency>();
			}
			foreach (CharacterCurrency curr in ch.Currencies)
			{
				if (curr != null && curr.CurrencyTypeId == currencyTypeId)
				{
					return curr;
				}
			}
			if (!create)
			{
				return null;
			}
			CharacterCurrency newCurr = new CharacterCurrency() { CurrencyTypeId = currencyTypeId };
			ch.Currencies.Add(newCurr);
			return newCurr;
		}
	}
}

using UnityEngine;

using Domain;
using Domain.Rpg;
using Common;
using Services;

public class RpgShopButtonHandler : BaseBehaviour
{
	#region implementation
	protected override void InnerOnClick(string nm)
	{
		GameObject button = transform.gameObject;
		if (button == null || button.name == null) { return; }

		if (gs == null || gs.ch == null || gs.fact == null ||
			gs.ch.CurrentGames == null)
		{
			return;
		}

		RpgShopScreenHandler ssh = GameObjectUtils.FindInParents<RpgShopScreenHandler>(transform.gameObject);
		if (ssh == null) { return; }

		// Get the desired upgradeids from the game object's name
		string id = button.name.Replace("ShopButton", string.Empty);
		int id2 = -1;
		int.TryParse(id, out id2);
		if (string.IsNullOrEmpty(id)) { return; }

		ShopItem si = gs.data.Get<ShopItem>(id2);

		Command comm = new Command();
		comm.Name = "BuyShopItem";
		comm.SetVar("shopitemid", id);
		comm.SetVar("quantity", "1");

		// Send the command to buy the upgrade
		// Do pre-checking
		gs.rs.Results = new System.Collections.Generic.List<Result>();
		IShopService shs = gs.fact.GetInstance<IShopService>();
		// The purchase is checked and applied locally first. The server command is sent only if
		// this succeeds.
		Result res = shs.BuyShopItemComm(gs, comm);

		ClientLoginService ls = gs.fact.GetInstance<ClientLoginService>();
		if (res != null && res.Ok)
		{
			if (ls.AreLoggedIn(gs))
			{
				RealtimeClient.SendCommand(comm);
			}
			else
			{
				// Act like results are coming back from server
				ResultHandlerService resultHandler = gs.fact.GetInstance<ResultHandlerService>();

				System.Collections.Generic.IList<Result> results = gs.rs.Results;
				// A fresh list is set before the replay, so results added while handling stay out
				// of the loop being iterated.
				gs.rs.Results = new System.Collections.Generic.List<Result>();

				foreach (Result rs in results)
				{
					// Do not add the currency when offline !!
					if (rs.Name == "AddCurrency")
					{
						// Offline replays must not credit currency, so AddCurrency results are
						// neutralized.
						rs.Msg = CurrencyService.NoAddCurrency;
					}
					// One failing result is logged without stopping the rest of the replay.
					try
					{
						resultHandler.HandleResult(gs, rs);
					}
					catch (System.Exception ex)
					{
						Debug.Log("Shop Result Error: " + ex.Message);
					}
				}
			}

			// Purchase ok, based on time delay, don't let them buy it again for X sec
			if (si != null && si.MaxQuantityPurchasable > 0)
			{
				ssh.AddIgnoreId(si.Id);
			}

		}
		else
		{
			if (res != null)
				gs.Message(res.Msg);

			if (si != null)
			{
				CurrencyService cs = gs.fact.GetInstance<CurrencyService>();
				bool hasEnough = cs.HasEnoughCurrency(gs, si.CurrencyTypeId, si.CurrencyQuantity);

				if (hasEnough == false)
				{
					gs.Message("You don't have enough " + cs.GetCurrencyName(gs, si.CurrencyTypeId) + " Would you like to purchase some?");
				}
			}
		}

		// In online or offline dome, update UI
		ssh.ShowPage(ssh.StartPos);
	}

	#endregion
}

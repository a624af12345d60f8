/*
 * Buys one unit of a shop item whose id is taken from the button name, then handles the result and
 * redraws the shop page. When logged in, the command is sent on to the server; otherwise the
 * results are handled here on the client. A failed buy shows the result's message and, when the
 * player lacks the currency, asks whether they want to buy more.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Services;

public class ShopButtonHandler : BaseBehaviour
{
	public ShopButtonHandler() : base()
	{
	}

	protected override void InnerOnClick(string nm)
	{
		GameObject go = this.transform.gameObject;
		if (go == null || go.name == null)
			return;
		if (gs == null || gs.ch == null || gs.fact == null || gs.ch.CurrentGames == null)
			return;

		ShopScreenHandler th = GameObjectUtils.FindInParents<ShopScreenHandler>(this.gameObject);
		if (th == null)
			return;

		// "ShopButton17" gives "17"; if parsing fails, id stays -1 but the string is still what is
		// sent to the server.
		string _id = go.name.Replace("ShopButton", string.Empty);
		int id = -1;
		int.TryParse(_id, out id);
		if (string.IsNullOrEmpty(_id))
			return;

		ShopItem si = gs.data.Get<ShopItem>(id);

		Command comm = new Command();
		comm.Name = "BuyShopItem";
		comm.SetVar("shopitemid", _id);
		comm.SetVar("quantity", "1");
		// The results list is replaced before buying, so only results from this buy are handled
		// locally below.
		gs.rs.Results = new List<Result>();
		IShopService sService = gs.fact.GetInstance<IShopService>();
		Result res = sService.BuyShopItemComm(gs, comm);

		ClientLoginService loginService = gs.fact.GetInstance<ClientLoginService>();
		if (res != null && res.Ok)
		{
			if (loginService.AreLoggedIn(gs))
			{
				// get data from the server
				ClientCommandService comServ = gs.fact.GetInstance<ClientCommandService>();
				comServ.GetData(gs, comm, false);
			}
			else
			{
				// locally handle results
				ResultHandlerService handleServ = gs.fact.GetInstance<ResultHandlerService>();
				IList<Result> results = gs.rs.Results;
				// The list is swapped out before the loop, so results added while handling land in
				// a new list instead of the one being iterated.
				gs.rs.Results = new List<Result>();
				foreach (Result result in results)
				{
					if (result.Name == "AddCurrency")
						result.Msg = CurrencyService.NoAddCurrency;
					try{
						handleServ.HandleResult(gs, result);
					}
					catch (Exception e)
					{
						// A result that throws is logged, and the remaining results are still
						// handled.
						Debug.Log("Shop Result Error: " + e.Message);
					}
				}
			}
			// Items with a purchase limit are hidden until the shop is opened again, which clears
			// the ignore list.
			if (si != null && si.MaxQuantityPurchasable > 0)
			{
				 // hide the item until the page is refreshed
				th.AddIgnoreId(si.Id);
			}
		}
		else
		{
			if (res != null)
				gs.Message(res.Msg);
			// if they don't have enough, show them the option to buy more currency
			if (si != null)
			{
				CurrencyService cService = gs.fact.GetInstance<CurrencyService>();
				bool hasEnoughCurrency = cService.HasEnoughCurrency(gs, si.CurrencyTypeId, si.CurrencyQuantity);
				if (!hasEnoughCurrency)
				{
					gs.Message("You don't have enough " + 
						cService.GetCurrencyName(gs, si.CurrencyTypeId) + " Would you like to purchase some?");
				}
			}
		}
		// refresh the list
		th.ShowPage(th.StartPos);
	}
}

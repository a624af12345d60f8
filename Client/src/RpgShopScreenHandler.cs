/*
 * Draws one page of the shop as a two-column grid of up to four items. Each item gets a background
 * and icon texture, a cost label, a Buy button handled by RpgShopButtonHandler, and a name and
 * description label. An item is listed only if it is available, not hidden, still obtainable
 * according to the shop service, and not on the ignore list. AddIgnoreId adds to that list and
 * ShowData clears it. Each ShowPage call empties PageCont and rebuilds it, then sets StartPos and
 * MaxNum before the previous/next buttons are shown.
 */
using System.Collections.Generic;
using UnityEngine;

using Common;
using Domain;
using Services.Combinat;

public class RpgShopScreenHandler : PageScreenHandler
{
	public const int NumItemsPerPage = 4;

	/// <summary>
	/// Shop item ids kept off the page until ShowData runs again; each lookup scans the whole list.
	/// </summary>
	protected IList<int> IgnoreIds = new List<int>();

	#region overrides
	public override string GetScreenName()
	{
		return "Shop";
	}

	public override void ShowData(object obj)
	{
		// Figure out what page it should be on
		NumPerPage = NumItemsPerPage;
		// Opening the shop again clears the ignored ids, so items hidden after a purchase show up
		// again.
		IgnoreIds = new List<int>();

		ShowPage(0);
	}


	public virtual string GetHeaderText(GameState gs)
	{
		return "The Shop";
	}

	public void AddIgnoreId(int id)
	{
		if (IgnoreIds == null) { IgnoreIds = new List<int>(); }
		// Duplicate ids are allowed, because IsIgnoreId needs only one match.
		IgnoreIds.Add(id);
	}

	public bool IsIgnoreId(int id)
	{
		if (IgnoreIds == null) { return false; }
		foreach (int i in IgnoreIds)
		{
			if (i == id) { return true; }
		}
		return false;
	}

	public override void ShowPage(int startPos)
	{
		if (gs.user == null || gs.ch == null || gs.fact == null || gs.data == null) { return; }

		// Find the page container
		GameObject parComp = GameObjectUtils.FindChild(transform.gameObject, "PageCont");
		if (parComp == null) { return; }

		// Destroy all inventory within it
		GameObjectUtils.DestroyAllChildren(parComp);

		// Calculate stats from the parent to fill these in
		if (startPos < 0) { startPos = 0; }
		StartPos = startPos;
		int numShown = 0;

		// How wide to display
		float xStart = -180f;
		float yStart = BaseUIGen.YStart() - 10;
		float iconIconLabelWidth = 210;
		float iconIconLabelHeight = 110;
		float ddButtonWidth = 100;
		float ddButtonHeight = BaseUIGen.ButtonHeight();

		float incX = 270f;
		float incY = 250f;

		float iconWidth = 120f;
		float iconHeight = 120f;

		IList<ShopItem> shops = gs.data.ShopItems;
		if (shops == null) { shops = new List<ShopItem>(); }

		NumPerPage = NumItemsPerPage;
		// MaxNum counts visible items across all pages, using the same four filters as the drawing
		// loop below.
		MaxNum = 0;
		IShopService shs = gs.fact.GetInstance<IShopService>();

		// Count how many visible
		foreach (ShopItem si in shops)
		{
			if (si.Available == false) { continue; }
			if (si.Hidden) { continue; }
			if (shs.CanGetMore(gs, si.Id, 1) == false) { continue; }
			if (IsIgnoreId(si.Id)) { continue; }
			MaxNum++;
		}


		// Setup the basic UI Creating systems
		UIFactory fact = new UIFactory();
		GameObject ui = null;
		GameObject name = null;

		// Show the list of upgrades
		int numOn = 0;
		// startPos is an index into the full ShopItems list, including filtered-out entries, not a
		// count of visible items.
		for (int i = startPos; i < shops.Count; i++)
		{
			ShopItem upgr = shops[i];
			if (numShown >= NumItemsPerPage) { break; }
			if (upgr.Available == false) { continue; }
			if (upgr.Hidden) { continue; }
			if (IsIgnoreId(upgr.Id)) { continue; }
			if (shs.CanGetMore(gs, upgr.Id, 1) == false) { continue; }

			// How far to inset the buttons
			float useX = xStart + (numShown % 2) * incX;
			// numShown 0 to 3 maps to column 0, 1, 0, 1 and row 0, 0, 1, 1; for example, item 3
			// sits at x = -180 + 270 = 90 and y = yStart - 250.
			float useY = yStart - (numShown / 2) * incY;

			// Icon for the upgrade
			Rect r = new Rect(useX - 10, useY, iconWidth, iconHeight);
			numOn++;
			ShowImage(gs, upgr, r, parComp, numShown);

     		// Label for the cost of the item
			string costStr = StrUtils.PrintCommaValue(upgr.CurrencyQuantity);
			name = fact.Create(gs, "Label", parComp, "Cost" + upgr.Id,
				new Rect(useX + iconWidth, useY + 35, iconIconLabelWidth, iconIconLabelHeight),
				costStr, string.Empty, string.Empty, Color.clear,
				UIWidget.Pivot.Center, string.Empty, "Arial");
			// If a label or button fails to be created, the rest of this item is skipped and
			// numShown does not grow, so the next item takes this grid cell.
			if (name == null) { continue; }


			// Button to purchase the item for the cost
			ui = fact.Create(gs, "Button", parComp, "ShopButton" + upgr.Id,
				new Rect(useX + iconWidth, useY - 15, ddButtonWidth, ddButtonHeight),
				"Buy", "RpgShopButtonHandler", string.Empty, Color.clear,
				UIWidget.Pivot.Center, string.Empty, "Arial");
			if (ui == null) { continue; }

			// Show a larger label under it
			string extraDesc = upgr.Name + ": " + upgr.Description;
			name = fact.Create(gs, "Label", parComp, "Label" + upgr.Id,
				new Rect(useX + 25, useY - iconHeight, iconIconLabelWidth, iconIconLabelHeight),
				extraDesc, string.Empty, string.Empty, Color.clear,
				UIWidget.Pivot.Center, string.Empty, "Arial");
			if (name == null) { continue; }
			UILabel lbl = GameObjectUtils.GetComponentNamed<UILabel>(name, "Label" + upgr.Id);
			if (lbl != null)
			{
				lbl.OverrideScale = 0.8;
				lbl.multiLine = true;
				lbl.maxLineCount = 5;
				lbl.effectStyle = UILabel.Effect.None;
				lbl.shrinkToFit = false;
				lbl.pivot = UIWidget.Pivot.Left;
				// The wrap width is divided by the 0.8 scale so that the scaled text keeps its
				// width; for example, 200 becomes 250.
				lbl.lineWidth = (int)(lbl.lineWidth / lbl.OverrideScale);
				lbl.MakePixelPerfect();
			}

			numShown++;
		}

		// Move the dynamic pieces forward in the container
		MoveDynamicPiecesForward();
		ShowPrevNextButtons();
	}

	/// <summary>
	/// Stacks two textures in the same rect. The first is a background piece named by
	/// CombinatService when that is the game service, or a fixed default otherwise, created with
	/// depth -10. The second is the item's IconUrl, created with depth -20.
	/// </summary>
	public virtual void ShowImage(GameState gs, ShopItem si, Rect r, GameObject pageCont, int index)
	{
		if (gs == null || gs.fact == null || si == null || pageCont == null) { return; }

		CombinatService combinatService = gs.fact.GetInstance<IGameService>() as CombinatService;
		string imgName2 = "ARTBASE/Piece_Back_00.png";
		if (combinatService != null)
		{
			imgName2 = combinatService.GetBGImageName(gs, "00");
		}

		string back = si.IconUrl;

		string bgName = "ShopBG" + si.Id;

		string fgName = "ShopFG" + si.Id;

		UIFactory fact = new UIFactory();

		GameObject go = fact.Create(gs, "Texture", pageCont, bgName,
							r,
							string.Empty, string.Empty, string.Empty, Color.clear,
							UIWidget.Pivot.Center);
		if (go == null) { return; }

		UIDownloadTexture dt = new UIDownloadTexture(gs, "Shop", bgName,
			r, imgName2, null, -10f, null);


		go = fact.Create(gs, "Texture", pageCont, fgName,
							r,
							string.Empty, string.Empty, string.Empty, Color.clear,
							UIWidget.Pivot.Center);
		if (go == null) { return; }

		dt = new UIDownloadTexture(gs, "Shop", fgName,
			r, back, null, -20f, null);
		if (dt == null) { return; }

	}
	#endregion
}

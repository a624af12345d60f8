/*
 * Shows the shop as pages of up to four items, two per row. Each item gets a picture, a price, a
 * "Buy" button and a label with its name and description. Items that are unavailable, hidden, at
 * their purchase limit or listed in IgnoreIds are skipped. ShopButtonHandler adds to IgnoreIds
 * after a purchase and then calls ShowPage again, while ShowData clears the list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Services;
using Common;
using Services.Combinat;

public class ShopScreenHandler : PageScreenHandler
{
	public const int NumItemsPerPage = 4;

	/// <summary>
	/// Ids hidden for the rest of this opening of the screen; duplicates are allowed and harmless.
	/// </summary>
	protected IList<int> IgnoreIds = new List<int>();

	public ShopScreenHandler () : base()
	{
	}

	public override string GetScreenName()
	{
		return "Shop";
	}

	public override void ShowData(object obj)
	{
		this.NumPerPage = NumItemsPerPage;
		this.IgnoreIds = new List<int>();
		ShowPage(0);
	}

	public virtual string GetHeaderText(GameState gs)
	{
		return "The Shop";
	}

	public void AddIgnoreId(int id)
	{
		if (this.IgnoreIds == null)
			this.IgnoreIds = new List<int>();
		this.IgnoreIds.Add(id);
	}

	/// <summary>
	/// A linear scan is enough here because the list only grows by one entry per purchase.
	/// </summary>
	public bool IsIgnoreId(int id)
	{
		if (this.IgnoreIds == null)
			return false;
		foreach (int _id in this.IgnoreIds)
		{
			if (_id == id)
				return true;
		}
		return false;
	}

	public override void ShowPage(int startPos)
	{
		if (gs.user == null || gs.ch == null || gs.fact == null || gs.data == null)
			return;

		GameObject pageCont = GameObjectUtils.FindChild(transform.gameObject, "PageCont");
		if (pageCont == null)
			return;
		GameObjectUtils.DestroyAllChildren(pageCont);

		if (startPos < 0)
			startPos = 0;
		int showCount = 0;
		this.StartPos = startPos;

		float xStart = -180f;
		float yStart = (float)BaseUIGen.YStart() - 10;
		const float labelWidth = 210f;
		const float labelHeight = (float)110f;
		const float buttonWidth = 100f;
		float buttonHeight = BaseUIGen.ButtonHeight();

		const float xSep = 270f;
		const float ySep = 250f;
		const float imageWidth = 120f;
		const float imageHeight = 120f;

		IList<ShopItem> items = gs.data.ShopItems;
		if (items == null)
			items = new List<ShopItem>();
		this.NumPerPage = NumItemsPerPage;
		// MaxNum counts only the items that can be shown, using the same four rules as the drawing
		// loop below.
		this.MaxNum = 0;
		IShopService sService = gs.fact.GetInstance<IShopService>();
		foreach (ShopItem si in items)
		{
			if (si.Available && !si.Hidden && 
				sService.CanGetMore(gs, si.Id, 1) && 
				!this.IsIgnoreId(si.Id))
				this.MaxNum++;
		}
		UIFactory fact = new UIFactory();
		GameObject button = null;
		GameObject labelgo = null;
		int count = 0;

		// m is a raw index into the full list, and each page stops after four items are shown, so
		// skipped items do not use up a slot.
		for (int m = this.StartPos; m < items.Count; m++)
		{
			ShopItem si = items[m];
			if (showCount >= NumItemsPerPage)
				break;
			if (!si.Available || si.Hidden)
				continue;
			if (this.IsIgnoreId(si.Id))
				continue;
			if (!sService.CanGetMore(gs, si.Id, 1))
				continue;
			// Same grid as the skin screen: showCount 2 gives xPos -180 and yPos yStart - 250.
			float xPos = xStart + (showCount % 2) * xSep;
			float yPos = yStart - (showCount / 2) * ySep;
			count++;
			// image
			Rect imageRect = new Rect(xPos - 10, yPos, imageWidth, imageHeight);
			this.ShowImage(gs, si, imageRect, pageCont, showCount);
			// cost
			string cost = StrUtils.PrintCommaValue(si.CurrencyQuantity);
			labelgo = fact.Create(gs,
				"Label",
				pageCont,
				"Cost" + si.Id,
				new Rect(xPos + imageWidth, yPos + 35, labelWidth, labelHeight),
				cost,
				string.Empty,
				string.Empty,
				Color.clear,
				UIWidget.Pivot.Center,
				String.Empty,
				"Arial");
			if (labelgo == null)
				continue;
			// button
			button = fact.Create(gs,
				"Button",
				pageCont,
				"ShopButton" + si.Id,
				new Rect(xPos + imageWidth, yPos - 15, buttonWidth, buttonHeight),
				"Buy",
				"ShopButtonHandler",
				string.Empty,
				Color.clear,
				UIWidget.Pivot.Center,
				String.Empty,
				"Arial");
			if (button == null)
				continue;
			// name and description
			string labText = si.Name + ": " + si.Description;
			labelgo = fact.Create(gs,
				"Label",
				pageCont,
				"Label" + si.Id,
				new Rect(xPos + 25, yPos - imageHeight, labelWidth, labelHeight),
				labText,
				string.Empty,
				string.Empty,
				Color.clear,
				UIWidget.Pivot.Center,
				string.Empty,
				"Arial");
			if (labelgo == null)
				continue;
			UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(labelgo, "Label" + si.Id);
			if (label != null)
			{
				label.OverrideScale = 0.8f;
				label.multiLine = true;
				label.maxLineCount = 5;
				label.effectStyle = UILabel.Effect.None;
				label.shrinkToFit = false;
				label.pivot = UIWidget.Pivot.Left;
				// A width of 210 at scale 0.8 becomes 262.
				label.lineWidth = (int) (label.lineWidth / label.OverrideScale);
				label.MakePixelPerfect ();
			}

			showCount = showCount + 1;
		}
		this.MoveDynamicPiecesForward();
		this.ShowPrevNextButtons();
	}

	/// <summary>
	/// Draws the item's background and icon textures in rectangle r, named "ShopBG" and "ShopFG"
	/// plus the item id. Without a CombinatService it falls back to a fixed background path.
	/// </summary>
	public virtual void ShowImage(GameState gs, ShopItem si, Rect r, GameObject pageCont, int index)
	{
		if (gs == null || gs.fact == null || si == null || pageCont == null)
			return;
		CombinatService cService = gs.fact.GetInstance<IGameService>() as CombinatService;

		// background piece
		string bg = "ARTBASE/Piece_Back_00.png";
		if (cService != null)
			bg = cService.GetBGImageName(gs, "00");
		string ic = si.IconUrl;
		string bgname = "ShopBG" + si.Id;
		string icname = "ShopFG" + si.Id;
		{
			UIFactory fact = new UIFactory();
			GameObject backgroundGo = 
				fact.Create(gs, 
					"Texture", 
					pageCont, 
					bgname, 
					r, 
					String.Empty, 
					String.Empty, 
					String.Empty,
					default(Color),
					UIWidget.Pivot.Center,
					String.Empty,
					string.Empty);
			if (backgroundGo == null)
				return;
			UIDownloadTexture backT = 
				new UIDownloadTexture(gs, "Shop", bgname, r, 
				bg, null, -10f, null);
		}
		// foreground piece
		{
			UIFactory fact = new UIFactory();
			GameObject foregroundGo = 
				fact.Create(gs, 
					"Texture", 
					pageCont, 
					icname, 
					r, 
					String.Empty, 
					String.Empty, 
					String.Empty,
					default(Color),
					UIWidget.Pivot.Center,
					String.Empty,
					string.Empty);
			if (foregroundGo == null)
				return;
			UIDownloadTexture frontT = 
				new UIDownloadTexture(gs, "Shop", icname, r, ic, null, 
				-20f, null);
			if (frontT == null)
				return;
		}
	}
}

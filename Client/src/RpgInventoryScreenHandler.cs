using System;
using UnityEngine;
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;
using Services;
using Services.Combinat;

/// <summary>
/// Inventory screen with a 9 by 10 icon grid of 90 items per page and an equipment doll built from
/// the equip slot layout.
/// </summary>
public class RpgInventoryScreenHandler : ScreenHandler
{
	#region implementation
	public override string GetScreenName()
	{
		return "Inventory";
	}

	public const int ItemsPerRow = 9;
	public const int ItemsPerColumn = 10;
	public const int ItemsPerPage = ItemsPerRow * ItemsPerColumn;


	protected int currPage = 0;

	private RpgCharacter currCharacter = null;

	private GameObject itemCont = null;


	/// <summary>
	/// A null obj means the current player's character is shown. A non-character obj leaves nothing
	/// displayed.
	/// </summary>
	public override void ShowData(object obj = null)
	{
		if (itemCont == null)
		{
			itemCont = GameObjectUtils.FindChild(GetParent(), "IconContainer");
		}
		if (itemCont == null) { return; }

		// Destroy items in the containers
		GameObjectUtils.DestroyAllChildren(itemCont);

		// Cache the character to use
		currCharacter = obj as RpgCharacter;
		if(obj == null)
		{
			currCharacter = gs.ch as RpgCharacter;
		}
		if (currCharacter == null) { return; }

		ShowInventoryPage(0);

		ShowEquipment();

		ShowStats();
	}

	public void ShowInventoryPage(int page)
	{
		RpgGameData data = gs.data as RpgGameData;
		if (data == null) { return; }

		if (currCharacter == null) { return; }

		Inventory inv = currCharacter.GetItems();
		if (inv == null) { return; }

		IList<Item> allitems = inv.GetAllInventory(gs, currCharacter);
		if (allitems == null) { return; }
		// Clamp the page to the last one that holds items. With 95 items the last page is
		// (95-1)/90 = 1. An empty list gives -1/90 = 0.
		if (page > (allitems.Count - 1) / ItemsPerPage) { page = (allitems.Count - 1) / ItemsPerPage; }
		if (page < 0) { page = 0; }

		currPage = page;
		int currItem = currPage * ItemsPerPage;

		// Inventory positions
		int invStartX = -350;
		int invStartY = 200;

		float currX = invStartX;
		float currY = invStartY;
		float cellSize = 40f;
		float incCell = cellSize + 2;
		float boarder = 2f;
		float incCellBoarder = incCell + boarder;

		// Display appropriate equiped ones
		for (int i = currItem; i < currItem + ItemsPerPage; i++)
		{
			int currIndex = i - currItem;
			// Each cell is 40 + 2 + 2 = 44 units apart. Index 10 lands at column 1, row 1, which
			// is (-306, 156).
			currX = invStartX + incCellBoarder * (currIndex % ItemsPerRow);
			currY = invStartY - incCellBoarder * (currIndex / ItemsPerRow);

			Item it = null;
			// If within real data range, cache it
			if (i >= 0 && i < allitems.Count)
			{
				it = allitems[i];
			}
			ShowIconAt(gs, data, currX, currY, it, "Backplate" + i, 0);
		}
	}

	private void ShowIconAt(GameState gs, RpgGameData data, float sx, float sy,
		Item item, string backplateName, int equipSlotId)
	{
		if (gs == null || currCharacter == null || data == null || itemCont == null)
		{
			return;
		}

		// Check to make sure screen location is to the screen
		if (Math.Abs(sx) >= Screen.width / 2 ||
			Math.Abs(sy) >= Screen.height / 2)
		{
			return;
		}

		UIFactory fact = new UIFactory();

		float cellSize = 40f;
		float incCell = cellSize + 2;
		Rect r;
		float x, y;

		// Create the backplate for all
		r = new Rect(sx, sy, incCell, incCell);
		GameObject menu = fact.Create(gs, "Sprite", itemCont, backplateName, r,
					string.Empty, string.Empty, "ButtonHighlight", Color.clear,
					UIWidget.Pivot.Center);

		// Add a label for any equipment slots
		if (equipSlotId > 0)
		{
			// Figure out the sprite hilight dimensions
			x = 100f;
			y = 20f;

			EquipSlot es = data.Get<EquipSlot>(equipSlotId);
			if (es != null)
			{
				string lblName = "EquipSlotLabel" + equipSlotId;

				// The slot label sits just above the backplate, offset by half a cell plus half
				// the label height.
				GameObject lbl = fact.Create(gs, "Label", itemCont, lblName, new Rect(sx, sy + incCell / 2 + y / 2, x, y), StrUtils.SplitOnCaps(es.Name),
					string.Empty, string.Empty);

				UILabel lblComp = GameObjectUtils.GetComponentNamed<UILabel>(lbl, lblName);
				if (lblComp != null)
				{
					lblComp.OverrideScale = 0.5;
					lblComp.shrinkToFit = false;
					lblComp.MakePixelPerfect();
				}
			}
		}

		if (item == null) { return; }

		// Definitely have an item setup a sprite base and icon
		// Figure out the icon to use...
		string icon = item.GetIconUrl(gs);
		if (string.IsNullOrEmpty(icon))
		{
			icon = "DefaultItemIcon";
		}
		// Add the actual inventory button
		string btnName = "Item" + item.Id;
		Rect r2 = new Rect(sx, sy, cellSize, cellSize);
		menu = fact.Create(gs, "Texture", itemCont, btnName,
				r2,
				string.Empty, "BoxCollider DraggableUIItem", string.Empty, Color.clear,
				UIWidget.Pivot.Center);

		GameObject go = GameObjectUtils.FindChild(menu, btnName);
		if (go != null)
		{
			// The handler on the icon holds the item, so drag actions know which item was picked.
			InventoryItemHandler ii = go.AddComponent<InventoryItemHandler>();
			if(ii != null)
			{
				ii.item = item;
			}
		}

		// For a Texture, Create returns the panel it built into (itemCont itself), already the
		// icon's parent.
		if (menu != itemCont)
		{
			menu.transform.parent = itemCont.transform;
		}

		UIDownloadTexture dt = new UIDownloadTexture(gs, "IconContainer",
			btnName, r2, icon, null, -2, menu);
		if (dt == null) { return; }
	}

	public void ShowEquipment()
	{
		// Just do your best to show my equipment on the player
		RpgGameData data = gs.data as RpgGameData;
		if (data == null || currCharacter == null) { return; }
		if (data.EquipSlots == null) { return; }

		Inventory inv = currCharacter.GetItems();
		if (inv == null) { return; }

		// Paper doll positions
		float paperDollOffsetX = 220f;
		float paperDollOffsetY = 0f;
		float paperDollScale1 = 65f;

		// Figure out the equip slots
		foreach (EquipSlot es in data.EquipSlots)
		{
			if (es.Id < 1) { continue; }
			// Slots whose raw doll coordinates fall outside half the screen are skipped. The check
			// uses the values before the 65x scale and the 220 offset.
			if (Math.Abs(es.PaperDollX) > (Screen.width / 2) ||
				Math.Abs(es.PaperDollY) > (Screen.height / 2))
			{
				continue;
			}
			// Find the item currently in this slot
			Item eqInSlot = inv.GetEquipBySlot(gs, currCharacter, es.Id);

			// Place Icon
			float x = paperDollOffsetX + es.PaperDollX * paperDollScale1;
			float y = paperDollOffsetY + es.PaperDollY * paperDollScale1;
			ShowIconAt(gs, data, x, y, eqInSlot,
				"BackplateEquipSlot" + es.Id, es.Id);
		}
	}

	public void ShowStats()
	{
	}

	#endregion
}

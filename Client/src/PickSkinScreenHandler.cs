/*
 * Shows the skins from the game service as a paged two-column grid, each with a picture, a "Pick"
 * button and a name-and-description label. ShowData reads up to five optional string arguments
 * into the public fields, resets any argument left out, then draws page 0. ShowPage clears the
 * "PageCont" child and rebuilds it for the current StartPos, so paging always redraws from
 * scratch. ShowImage stacks a shared background texture and the skin's own texture in the same
 * rectangle.
 */
using System;
using UnityEngine;
using System.Collections;
using Common;
using Services;
using Services.Combinat;
using System.Collections.Generic;
using Domain;

public class PickSkinScreenHandler : PageScreenHandler
{
	/// <summary>
	/// Page size given to the base paging logic on every ShowData call.
	/// </summary>
	public const int NumSkinsPerPage = 4;

	/// <summary>
	/// Team chosen by the caller; zero or a negative parse result means none, and any positive
	/// value hides the close button.
	/// </summary>
	public int teamId = 0;
	public string NextScreen = string.Empty;
	public string PickType = string.Empty;
	public string OtherId = string.Empty;
	public string OtherName = string.Empty;
	public string MatchData = string.Empty;

	public PickSkinScreenHandler () : base()
	{
	}

	public override string GetScreenName ()
	{
		return "PickSkin";
	}

	public override void ShowData(object obj)
	{
		// Every field is reset first, so values from an earlier opening never carry over into one
		// with fewer arguments.
		this.NumPerPage = NumSkinsPerPage;
		this.teamId = 0;
		this.NextScreen = string.Empty;
		this.PickType = string.Empty;
		this.MatchData = string.Empty;
		this.OtherId = string.Empty;
		this.OtherName = string.Empty;

		if (obj != null) {
			// Anything other than a string array counts as an empty argument list, so only the
			// resets take effect.
			string[] args = obj as string[];
			if (args == null)
				args = new string[0];

			if (args.Length > 0)
			{
				if (args[0] != null)
					int.TryParse(args[0], out this.teamId);
				if (this.teamId < 0)
					this.teamId = 0;
			}
			if (args.Length > 1)
				if (args[1] != null)
					this.NextScreen = args[1];
			if (args.Length > 2)
				if (args[2] != null)
					this.PickType = args[2];
			if (args.Length > 3)
				if (args[3] != null)
					this.OtherId = args[3];
			if (args.Length > 4)
				if (args[4] != null)
					this.OtherName = args[4];
		}
		this.ShowPage(0);
	}

	public virtual string GetHeaderText(GameState gs)
	{
		return "Choose Your Varmints";
	}

	public override void ShowPage(int startPos)
	{
		if (gs.fact == null)
			return;
		// With a team set, the close button is hidden, so the only way off the screen is through
		// the picking buttons.
		if (this.teamId > 0)
			UITools.SetActive(this.GetParent(), "CloseButton", false);
		else
			UITools.SetActive(this.GetParent(), "CloseButton", true);

		GameObject pageCont = GameObjectUtils.FindChild(this.transform.gameObject, "PageCont");
		if (pageCont == null)
			return;
		// Old widgets are destroyed before drawing, so paging back and forth never stacks cells.
		GameObjectUtils.DestroyAllChildren(pageCont);

		if (startPos < 0)
			startPos = 0;
		int showCount = 0;
		this.StartPos = startPos;

		float xStart = -180f;
		float yStart = (float)BaseUIGen.YStart();
		const float labelWidth = 140f;
		const float labelHeight = (float)110f;
		const float buttonWidth = 100f;
		float buttonHeight = BaseUIGen.ButtonHeight();

		const float xSep = 270f;
		const float ySep = 250f;
		const float imageWidth = 120f;
		const float imageHeight = 120f;

		IGameService gameService = gs.fact.GetInstance<IGameService>();
		IList<Skin> skins = gameService.GetSkinList(gs, gs.game, gs.ch);
		if (skins == null)
			return;

		// MaxNum is the full skin count, which the base class uses to decide which paging buttons
		// to show.
		MaxNum = skins.Count;
		UIFactory fact = new UIFactory();
		GameObject button = null;
		GameObject labelgo = null;

		// Shows at most NumPerPage skins from StartPos: with 6 skins and StartPos 4, only skins 4
		// and 5 are drawn.
		for (int m = this.StartPos; (m < this.StartPos + this.NumPerPage) && (m < skins.Count); m++)
		{
			Skin sk = skins[m];

			// Cells fill left to right, then top to bottom: showCount 3 gives xPos -180 + 1*270 =
			// 90 and yPos yStart - 250.
			float xPos = xStart + (showCount % 2) * xSep;
			float yPos = yStart - (showCount / 2) * ySep;
			// image
			Rect imageRect = new Rect(xPos - 10, yPos, imageWidth, imageHeight);

			// The picture is drawn before the button check, so a skin whose button fails still
			// leaves its image behind.
			this.ShowImage(this.gs, sk, imageRect, pageCont, showCount);
			// button
			button = fact.Create(gs,
				"Button",
				pageCont,
				sk.Name,
				new Rect(xPos + imageWidth, yPos, buttonWidth, buttonHeight),
				"Pick",
				"PickSkinButtonHandler",
				string.Empty,
				default(Color),
				UIWidget.Pivot.Center,
				String.Empty,
				string.Empty);
			// A skin whose button or label is missing does not advance showCount, so the next skin
			// takes over the same cell.
			if (button == null)
				continue;

			string labText = sk.Name + ": " + sk.Description;

			labelgo = fact.Create(gs,
				"Label",
				pageCont,
				"Label" + sk.Name,
				new Rect(xPos, yPos - imageHeight, labelWidth, labelHeight),
				labText,
				string.Empty,
				string.Empty,
				default(Color),
				UIWidget.Pivot.Center,
				string.Empty,
				string.Empty);
			if (labelgo == null)
				continue;
			// The label is looked up by the same name it was created with, "Label" plus the skin
			// name.
			UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(labelgo, "Label" + sk.Name);
			if (label != null)
			{
				label.OverrideScale = 0.55f;
				label.multiLine = true;
				label.maxLineCount = 5;
				label.shrinkToFit = false;
				label.pivot = UIWidget.Pivot.Left;
				// The wrap width grows in inverse proportion to the text scale: a width of 140 at
				// 0.55 becomes 254.
				label.lineWidth = (int) (label.lineWidth / label.OverrideScale);
				label.MakePixelPerfect ();
			}

			showCount = showCount + 1;
		}
		this.MoveDynamicPiecesForward();
		this.ShowPrevNextButtons();
	}

	/// <summary>
	/// Builds two stacked textures in rectangle r: first the shared background, then the skin
	/// image, each a widget named after the skin and filled by a UIDownloadTexture for the
	/// "PickSkin" screen.
	/// </summary>
	public virtual void ShowImage(GameState gs, Skin sk, Rect r, GameObject pageCont, int index)
	{
		if (gs == null || gs.fact == null || sk == null || pageCont == null)
			return;
		CombinatService cService = gs.fact.GetInstance<IGameService>() as CombinatService;
		// Image names come only from CombinatService, so with any other game service no picture is
		// drawn.
		if (cService == null)
			return;

		// background piece
		string bg = cService.GetBGImageName(gs, "00");
		string skUrl = cService.GetAnimalSkinName(gs, sk.FileNamePrefix, 8);
		{
			UIFactory fact = new UIFactory();
			GameObject backgroundGo = 
				fact.Create(gs, 
					"Texture", 
					pageCont, 
					"PickBG" + sk.Name, 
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
			// Given the same name as the background widget created just above, "PickBG" plus the
			// skin name.
			UIDownloadTexture backT = 
				new UIDownloadTexture(gs, "PickSkin", "PickBG" + sk.Name, r, 
				bg, null, -7f, null);
		}
		// foreground piece
		{
			UIFactory fact = new UIFactory();
			GameObject foregroundGo = 
				fact.Create(gs, 
					"Texture", 
					pageCont, 
					"PickFG" + sk.Name, 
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
				new UIDownloadTexture(gs, "PickSkin", "PickFG" + sk.Name, r, skUrl, null, 
				-10f, null);
			if (frontT == null)
				return;
		}
	}
}

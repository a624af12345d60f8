/*
 * Refreshes the HUD's labels, sprites and bars from the game state each time UpdateHUD is called
 * with a topic name. UpdateHUD does nothing while the game is showing fast moves. Otherwise it
 * refreshes the user line and then, by the lowercased name, the selected piece panel, the team
 * move panel with the next-game button, or the action icon; an empty name refreshes both the piece
 * and team panels. Sprites and the next-game handler are looked up by name on first use and cached
 * in fields. The last selected board piece and piece are remembered, so a later call without a
 * piece redisplays them.
 */
using System;
using UnityEngine;
using Domain;
using Services;

public class CombinatHUDScreenHandler : HUDScreenHandler
{
	/// <summary>
	/// Sprite name now on TitleTeamFG; UpdateTeams compares against it so the sprite and bar
	/// visibility change only when the moving team changes.
	/// </summary>
	string currTeamColorSpriteName = string.Empty;
	
	public override string GetScreenName()
	{
		return "HUD";
	}
	
	public override void UpdateHUD(string name, object obj)
	{
		// A null name becomes empty so ToLower below cannot throw, and empty then means refresh
		// everything.
		if (string.IsNullOrEmpty(name))
		{
			name = string.Empty;
		}
	
		if (gs.game != null && gs.game.ShowingFastMoves)
		{
			return;
		}
	
		UpdateUserInfo();
		name = name.ToLower();
		if (name == string.Empty || name == "piece")
		{
			UpdatePiece(obj);
		}
		
		// Matches any name containing "team", such as "teams", not only an exact word.
		if (name == string.Empty || name.IndexOf("team") >= 0)
		{
			UpdateTeams();
			ShowNextGameButton();
		}
		
		if (name == "showaction")
		{
			ShowAction(obj);
		}
	}
	
	private void UpdateUserInfo()
	{
		string nameFormat = null;
	
		if (gs.user != null)
		{
			nameFormat = "@1: @2";
			SetText("PlayerNameText", nameFormat, "Name", gs.user.Name);
		}
		else
		{
			SetText("PlayerNameText", "NotLoggedIn");
		}
	
		// Stays 0 when gs.ch is null; otherwise it is the quantity of currency 2 from the currency
		// service.
		long quan = 0;
		if (gs.ch != null)
		{
			var curr = gs.fact.GetInstance<CurrencyService>();
			quan = curr.GetQuantity(gs, 2);
		}
		
		string envStr = string.Empty;
		// Dev and Test add a " D" or " T" tag after the comma-formatted amount; Live or any other
		// value adds nothing.
		string env = gs.settings.Find("Env");
		if (env == "Dev")
		{
			envStr = " D";
		}
		if (env == "Test")
		{
			envStr = " T";
		}
		if (env == "Live")
		{
			envStr = string.Empty;
		}
	
		SetText("MoneyText", Common.StrUtils.PrintCommaValue(quan) + " " + envStr);
	}
	
	private void ShowAction(object obj)
	{
		string animName = string.Empty;
		if (obj != null)
		{
			animName = obj.ToString();
		}
		
		// Delete and split modes override the passed name; split is checked last, so it wins when
		// both flags are set.
		var uiHandler = gs.fact.GetInstance<IGameUIHandler>() as Services.Combinat.CombinatUIHandler;
		if (uiHandler.deleting)
		{
			animName = "ActionDelete";
		}
		if (uiHandler.splitting)
		{
			animName = "ActionSplit";
		}
		
		// An empty name hides ActionImage, but the sprite name is still assigned below.
		if (string.IsNullOrEmpty(animName))
		{
			UITools.SetActive(GetParent(), "ActionImage", false);
		}
		else
		{
			UITools.SetActive(GetParent(), "ActionImage", true);
		}
		UISprite spr = GameObjectUtils.GetComponentNamed<UISprite>(GetParent(), "ActionImage");
		if (spr != null)
		{
			spr.spriteName = animName;
		}
	}
	
	private void UpdateTeams()
	{
		BaseTeam team = null;
		string teamImageName = string.Empty;
		string teamTextName = string.Empty;
		string movePanelSpriteName = string.Empty;
		string moveCountText = string.Empty;
		int currTeamId = -1;
		int totalMoveCount = 0;
		int movesRemaining = 0;
	
		// Totals are set only for a running game; otherwise totalMoveCount stays 0, which skips
		// the bar scaling in the loop.
		if (gs.game != null && !gs.game.GameIsOver)
		{
			totalMoveCount = gs.game.MovesRemaining + gs.game.MovesTaken;
			movesRemaining = gs.game.MovesRemaining;
		}
		
		if (gs.game == null || gs.game.GameIsOver)
		{
			SetText("TitleTeamName", string.Empty);
		}
		
		// Team slots 0 to 3; each slot's label strings are reset first so a missing team shows
		// blank labels.
		for (int loopId = 0; loopId < 4; ++loopId)
		{
			team = null;
			teamImageName = string.Empty;
			teamTextName = string.Empty;
			
			if (gs.game != null && !gs.game.GameIsOver)
			{
				team = gs.game.GetTeamById(loopId);
				
				if (team != null)
				{
					if (team.Id == gs.game.CurrentTeam)
					{
						teamImageName = "Moving";
						currTeamId = loopId;
						movePanelSpriteName = "TeamColor" + loopId;
	
						// With 3 of 5 moves left this gives "3/5 Moves"; with exactly 1 left it
						// gives "1/5 Move".
						moveCountText = movesRemaining + "/" + totalMoveCount + " Move" + (movesRemaining == 1 ? string.Empty : "s");
						SetText("TitleTeamName", moveCountText);
					}
					
					teamTextName = team.MovesRemaining.ToString();
				}
			}
			if (CombinatUIGenHUD.ShowTeamInfo)
			{
				SetText("TeamLabel" + loopId, teamImageName);
				SetText("TeamMoveLabel" + loopId, teamTextName);
			}
			if (titleTeamBG == null)
			{
				titleTeamBG = GameObjectUtils.GetComponentNamed<UISprite>(GetParent(), "TitleTeamBG");
			}
			if (titleTeamFG == null)
			{
				titleTeamFG = GameObjectUtils.GetComponentNamed<UISprite>(GetParent(), "TitleTeamFG");
			}
			
			// FG width is the BG width times the fraction of moves left, shifted left by half the
			// missing part so both left edges line up. Example: BG x scale 200 with 3 of 4 left
			// gives pct 0.75, FG width 150 and xAdjust -25. A fraction of 0 draws a full bar
			// instead.
			if (titleTeamBG != null && titleTeamFG != null && totalMoveCount > 0)
			{
				float movePct = ((float)movesRemaining) / ((float)totalMoveCount);
				if (movePct == 0.0f)
				{
					movePct = 1.0f;
				}
				var scaleWidth = titleTeamBG.transform.localScale.x;
				var bgPos = titleTeamBG.transform.localPosition;
				var bgScale = titleTeamBG.transform.localScale;
				var fgScale = titleTeamFG.transform.localScale;
				var fgPos = titleTeamFG.transform.localPosition;
				var xAdjust = -(scaleWidth/2) * (1.0f - movePct);
				titleTeamFG.transform.localScale = new Vector3(bgScale.x * movePct, fgScale.y, fgScale.z);
				titleTeamFG.transform.localPosition = new Vector3(bgPos.x + xAdjust, fgPos.y, fgPos.z);
			}
		}
		
		// With no moving team, the bars are hidden only if shown, and the cached sprite name is
		// cleared so the next moving team shows them again.
		if (string.IsNullOrEmpty(movePanelSpriteName))
		{
			if (teamColorIsVis)
			{
				UITools.SetActive(GetParent(), "TitleTeamFG", false);
				UITools.SetActive(GetParent(), "TitleTeamBG", false);
			}
			currTeamColorSpriteName = string.Empty;
			teamColorIsVis = false;
		}
		else if (movePanelSpriteName != currTeamColorSpriteName)
		{
			// Reached only when the moving team changed; the bars are reactivated and recoloured
			// with that team's sprite.
			currTeamColorSpriteName = movePanelSpriteName;
			if (!teamColorIsVis)
			{
				UITools.SetActive(GetParent(), "TitleTeamFG", true);
				UITools.SetActive(GetParent(), "TitleTeamBG", true);
			}
			teamColorIsVis = true;
			UISprite spr = GameObjectUtils.GetComponentNamed<UISprite>(GetParent(), "TitleTeamFG");
			if (spr != null)
			{
				spr.spriteName = movePanelSpriteName;
			}
		}
		
		if (CombinatUIGenHUD.ShowTeamInfo)
		{
			UITools.SetActive(GetParent(), "TeamArrow", (currTeamId >= 0));
			var child = GameObjectUtils.FindChild(GetParent(), "TeamArrow");
			if (child != null)
			{
				float teamCount = 4.0f;
				float spacing = 62.75f;
				float offset = 33f;
				// Slots are spaced 62.75 apart around a centre offset of 33: team 0 gives
				// 1.5*62.75+33 = 127.125 and team 3 gives -61.125.
				float yPos = ((teamCount - 1) / 2.0f - currTeamId) * spacing + offset;
				var pos = child.transform.localPosition;
				child.transform.localPosition = new Vector3(pos.x, yPos, pos.z);
			}
		}
	}
	
	private void UpdatePiece(object obj)
	{
		// Both the Combinat service and a Combinat game are needed; otherwise the remembered board
		// piece is dropped and the panel is cleared.
		var gService = gs.fact.GetInstance<IGameService>() as Services.Combinat.CombinatService;
		var game = gs.game as Domain.Combinat.CombinatGame;
		if (gService == null || game == null)
		{
			_currBoardPiece = null;
			ClearPieceData();
			return;
		}
		
		// A passed board piece becomes the remembered one; any other argument, null included,
		// redisplays the last remembered board piece.
		var boardPiece = obj as CombinatBoardPiece;
		if (boardPiece != null)
		{
			_currBoardPiece = boardPiece;
		}
		else
		{
			boardPiece = _currBoardPiece;
		}
		
		Domain.Combinat.CombinatPiece piece = null;
		if (boardPiece != null)
		{
			piece = boardPiece.piece as Domain.Combinat.CombinatPiece;
			if (piece != null)
			{
				_currPiece = piece;
			}
		}
		
		// When no piece comes from the board piece, the last piece is fetched again by id so the
		// stats show its current state. If the game returns no piece, _currPiece becomes null and
		// the panel is cleared.
		if (piece == null && _currPiece != null)
		{
			_currPiece = game.GetPieceById(_currPiece.Id) as Domain.Combinat.CombinatPiece;
			piece = _currPiece;
		}
		
		if (piece == null)
		{
			ClearPieceData();
			return;
		}
	
		var factory = new Services.Combinat.CombinatPieceHelperFactory();
		var helper = factory.GetHelper(gs, piece.PieceType) as Services.Combinat.ICombinatPieceHelper;
		
		SetText("PieceTeamText", gService.GetTeamName(gs, game, piece.TeamId));
		SetText("PieceLevelText", piece.Level.ToString());
		SetText("PieceUpgradesText", ((int)piece.Upgrades).ToString());
	
		UITools.SetActive(GetParent(), "PieceBGImage", true);
		UITools.SetActive(GetParent(), "PieceHealthBarBG", true);
		UITools.SetActive(GetParent(), "PieceHealthBarFG", true);
		UITools.SetActive(GetParent(), "PieceAnimalImage", true);
		
		if (helper != null)
		{
			SetText("PieceNameText", helper.GetName());
			SetText("PieceSpeedText", helper.GetMovementSpeed(piece, game, gs).ToString());
			SetText("PieceRetaliateText", gService.GetRetaliateDamage(piece, game, gs, GameMovement.Attack).ToString());
			SetText("PieceDamageText", helper.GetDamage(piece, game, gs, GameMovement.Attack).ToString());
			
			var moveCount = helper.GetMoveCount(piece, game, gs);
			var moveString = piece.MovesRemaining + "/" + moveCount;
			SetText("PieceMovesText", moveString);
			
			var max = helper.GetMaxHealth(piece, game, gs);
			var healthStr = piece.CurrHealth + "/" + max;
			SetText("PieceHealthText", healthStr);
			
			// The inner bar width is the BG scale minus 2. Example: BG x 102 and health 30/60 give
			// inner 100, width 50 and xAdjust -25, so the bar stays left-aligned.
			float pct = (((float)piece.CurrHealth) / ((float)max));
			if (healthBG == null)
			{
				healthBG = GameObjectUtils.GetComponentNamed<UISprite>(GetParent(), "PieceHealthBarBG");
			}
			if (healthFG == null)
			{
				healthFG = GameObjectUtils.GetComponentNamed<UISprite>(GetParent(), "PieceHealthBarFG");
			}
			if (healthFG != null && healthBG != null)
			{
				var bgScale = healthBG.transform.localScale;
				var scaleWidth = bgScale.x;
				var scaleWidthInner = scaleWidth - 2;
				var width = scaleWidthInner * pct;
				var bgPos = healthBG.transform.localPosition;
	
				var fgScale = healthFG.transform.localScale;
				var fgPos = healthFG.transform.localPosition;
				var xAdjust = -(scaleWidthInner/2) * (1.0f - pct);
				healthFG.transform.localScale = new Vector3(width, fgScale.y, fgScale.z);
				healthFG.transform.localPosition = new Vector3(bgPos.x + xAdjust, fgPos.y, fgPos.z);
			}
		}
		
		UIDownloadTexture pieceImage = null;
		string rootName = "UIRootHUD";
		// The background texture is requested only once for the lifetime of this handler.
		if (!_everLoadedPieceImages)
		{
			pieceImage = new UIDownloadTexture(gs, rootName, "PieceBGImage", new Rect(10,10,10,10), "Piece_Back_00");
			if (pieceImage == null)
			{
				return;
			}
			_everLoadedPieceImages = true;
		}
		
		string animalImage = gService.GetAnimalImageName(gs, game, piece);
		// The animal texture is requested again only when its image name differs from the one last
		// shown.
		if (animalImage != _currAnimalImage)
		{
			_currAnimalImage = animalImage;
			pieceImage = new UIDownloadTexture(gs, rootName, "PieceAnimalImage", new Rect(10,10,10,10), animalImage, null, -2);
		}
	}
	
	private void ClearPieceData()
	{
		// Blanks every text label that UpdatePiece writes, then hides the piece images and health
		// bars.
		foreach (string meName in pieceLabels)
		{
			SetText(meName, string.Empty);
		}
		UITools.SetActive(GetParent(), "PieceBGImage", false);
		UITools.SetActive(GetParent(), "PieceHealthBarBG", false);
		UITools.SetActive(GetParent(), "PieceHealthBarFG", false);
		UITools.SetActive(GetParent(), "PieceAnimalImage", false);
	}
	
	private void HideNextGameButton()
	{
		UITools.SetActive(GetParent(), "NextGameText", false);
		UITools.SetActive(GetParent(), "NextGameButton", false);
	}

	private void ShowNextGameButton()
	{
		// Looked up once and cached; if no handler is found the button is left as it is.
		if (nextGameHandler == null)
		{
			nextGameHandler = GameObjectUtils.GetComponentNamed<NextGameButtonHandler>(GetParent(), string.Empty);
		}
		if (nextGameHandler == null)
		{
			return;
		}
		nextGameHandler.Show(GetParent());
	}
	
	/// <summary>
	/// Every text label UpdatePiece fills; ClearPieceData iterates this list to blank them.
	/// </summary>
	string[] pieceLabels = new string[] { "PieceTeamText", "PieceNameText", "PieceLevelText",
		"PieceUpgradesText", "PieceHealthText", "PieceDamageText",  "PieceRetaliateText",
		"PieceMovesText", "PieceSpeedText"};

	/// <summary>
	/// Title bar sprites found by name on first use in UpdateTeams and kept afterwards.
	/// </summary>
	UISprite titleTeamBG;
	UISprite titleTeamFG;
	
	bool teamColorIsVis;
	string _currAnimalImage = string.Empty;
	bool _everLoadedPieceImages;
	UISprite healthFG;
	UISprite healthBG;
	CombinatBoardPiece _currBoardPiece;
	Domain.Combinat.CombinatPiece _currPiece;
	NextGameButtonHandler nextGameHandler;
}

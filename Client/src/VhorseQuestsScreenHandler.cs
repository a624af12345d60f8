/*
 * Draws the Quests screen from the current tutorial reported by ITutorialService. With no current
 * tutorial, it shows a fixed welcome text and stops. Otherwise it stacks the following rows
 * downward, lowering yoff after each: a star and header, the step line, the step description, the
 * reward rows, and a fixed "Daily Tasks" placeholder.
 */
using System;
using UnityEngine;
using Domain;
using Common;
using Domain.Rpg;

public class VhorseQuestsScreenHandler : PageScreenHandler {
	public override string GetScreenName() { return "Quests"; }
	public override void ShowData(object obj=null)
	{
		base.ShowData(obj);
		SetText("ErrorText", String.Empty);
		ShowPage();
	}
	public override void ShowPage(int startPos=0)
	{
		GameObject p = GetPageCont();
		GameObjectUtils.DestroyAllChildren(p);
		GameObject o = null;
		UIFactory f = new UIFactory();
		ITutorialService tSvc = gs.fact.GetInstance<ITutorialService>();
		// The page's old children are already destroyed at this point. If the service cannot be
		// resolved, the page is left empty.
		if(tSvc == null) return;
		
		CharacterTutorial currentQuest = tSvc.GetCurrentTutorial(gs);
		
		// This is the layout origin. Each row lowers yoff by 35 or 70 units.
		int xoff = -250;
		int yoff = 220;
		int stepw = 500;
		int steph = 64;
		if(currentQuest == null) {
    		o = f.Create(gs, "Label", p, "QuestText2", new Rect(xoff+17, yoff, 500, steph), "Welcome to Early Access!", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
			o = f.Create(gs, "Label", p, "StepText2", new Rect(xoff+17, yoff-160, 500, 400), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.TopLeft, string.Empty, "Arial");
		   // Looks up the welcome label just created as o. This sets wrapping up to 8 lines and a
		   // 0.8 scale, which Create does not take as arguments.
		   UILabel welcomeLabel = GameObjectUtils.GetComponentNamed<UILabel>(o, "StepText2");
		   if(welcomeLabel != null)
		   {
		      welcomeLabel.text = "The game is a bit rough around the edges right now, but we're working on it! Quests may take a few minutes to arrive on your character. Try logging in or restarting game a little bit if they aren't showing up (And this message keeps appearing). Explore around and enjoy!";
		      welcomeLabel.multiLine = true;
		      welcomeLabel.maxLineCount = 8;
		      welcomeLabel.shrinkToFit = false;
		      welcomeLabel.OverrideScale = 0.8f;
		      welcomeLabel.MakePixelPerfect();
		   }
		   
		   return;
		}
		
		Color labColor = new Color(.97f, .79f, .4f);
		Tutorial tut = gs.data.Get<Tutorial>(currentQuest.TutorialId);
		TutorialStep cStep = tSvc.GetCurrentStep(gs, currentQuest);
		string quest;
		
		if(cStep != null) {
			quest = tut.Name + " Step " + cStep.Id + ": " + cStep.Message;
			o = f.Create(gs, "Sprite", p, "TaskImage", new Rect(xoff, yoff, 30, 30), string.Empty, string.Empty, "IconStar");
			// The header number is the tutorial Id minus one, so tutorial 3 is shown as "MainQuest
			// 2".
			o = f.Create(gs, "Label", p, "LabelText", new Rect(xoff+17, yoff, 300, steph), "MainQuest " + (tut.Id-1), string.Empty, "left", labColor, UIWidget.Pivot.Center, string.Empty, "WTF");
			yoff-=35;
			o = f.Create(gs, "Label", p, "QuestText", new Rect(xoff+17, yoff, 500, steph), quest, string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
			yoff-=70;
			o = f.Create(gs, "Label", p, "StepText", new Rect(xoff+17, yoff, 500, 200), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.TopLeft, string.Empty, "Arial");
		}
	   // Looks up StepText on o, the label created just above. It fills that label with the step
	   // description, wrapped to at most four lines at 0.8 scale.
	   UILabel stepLabel = GameObjectUtils.GetComponentNamed<UILabel>(o, "StepText");
	   if(stepLabel != null)
	   {
	      stepLabel.text = cStep.Description;
	      stepLabel.multiLine = true;
	      stepLabel.maxLineCount = 4;
	      stepLabel.shrinkToFit = false;
	      stepLabel.OverrideScale = 0.8f;
	      stepLabel.MakePixelPerfect();
	   }
		yoff-=70;
		o = f.Create(gs, "Label", p, "RewardText", new Rect(xoff+17, yoff, 500, steph), "Rewards:", string.Empty, "left", Color.green, UIWidget.Pivot.Center, string.Empty, "WTF");
		yoff-=35;
		if(cStep != null) {
		o = f.Create(gs, "Label", p, "ExpText", new Rect(xoff+17, yoff, 500, steph), cStep.ExpReward + " Player Experience", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		int num = 0;
		// Each reward gets its own row, 35 units lower, named ExpText0, ExpText1 and so on. Entity
		// type 1 appends a currency name, so quantity 5 gives "5  " plus the name. Type 2 appends
		// ": " and the item type name. Any other type shows only the quantity.
		foreach(TutorialRewards tr in cStep.Rewards) {
			yoff-=35;
			string extra = tr.Quantity + " ";
			if(tr.EntityTypeId == 1) {
				CurrencyService cSvc = gs.fact.GetInstance<CurrencyService>();
				extra = extra + " " + cSvc.GetCurrencyName(gs, tr.EntityKey);
			}
			if(tr.EntityTypeId == 2) {
				ItemType it = gs.data.Get<ItemType>(tr.EntityKey);
				extra = extra + ": " + it.Name;
			}
			o = f.Create(gs, "Label", p, "ExpText"+num, new Rect(xoff+17, yoff, 500, steph), extra, string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
			num++;
		}
		}
		yoff-=70;
		o = f.Create(gs, "Label", p, "TaskText", new Rect(xoff, yoff, 500, steph), "Daily Tasks:", string.Empty, "left", labColor, UIWidget.Pivot.Center, string.Empty, "WTF");
		yoff-=35;
		o = f.Create(gs, "Label", p, "TaskInfo", new Rect(xoff, yoff, 500, steph), "Coming Soon!", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		
	}
}

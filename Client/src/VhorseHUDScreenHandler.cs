/*
 * Refreshes the HUD text from the user, character, currencies, settings and tutorial state
 * whenever UpdateUserInfo runs. The name, tokens, money, level and experience come from gs.user,
 * gs.ch and CurrencyService. Dev and Test settings add a tag after the money text. The quest line
 * shows the current tutorial step.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using Common;
using Domain;
using Services;

public class VhorseHUDScreenHandler : RpgHUDScreenHandler {


	public VhorseHUDScreenHandler () 
	{
		
	}

	protected override void UpdateUserInfo() {
		if (gs.fact == null) {
						return;
				}


		long tokens = 0;

		if (gs.user != null) {
				tokens = gs.user.Tokens;

				string nm = gs.user.Name;

			if (gs.ch != null && !string.IsNullOrEmpty (gs.ch.Name)) {
				nm = nm + " of " + gs.ch.Name;
			}

				SetText ("PlayerNameText", nm);
		} else {
				SetText ("PlayerNameText", string.Empty);
		}


		long money = 0;
		int lvl = 0;

		long currExp = 0;
		long expNeeded = 0;
		long remExp = 0;
		
		string expStr = string.Empty;

		CurrencyService cs = gs.fact.GetInstance<CurrencyService>();
		if (gs.ch != null) {
			money = cs.GetQuantity(gs, 2);
			
			// A level below 1 is written back to the character as 1, so the next-level lookup asks
			// for at least level 2.
			if(gs.ch.Level < 1) {
				gs.ch.Level = 1;
			}
			
			lvl = gs.ch.Level;
			
			currExp = cs.GetQuantity(gs, 3);

			if(gs.data != null) {
				LevelData limit = gs.data.Get<LevelData>(gs.ch.Level + 1);

				if(limit != null) {
					expNeeded = limit.TotalExp;
					remExp = limit.CurrExp;

					// With next-level TotalExp 1000, CurrExp 400 and currency 3 at 700, this gives
					// 700 - 600 = 100 and the text "100/400".
					long currForLevel = currExp - (expNeeded - remExp);
					expStr = currForLevel.ToString() + "/"+remExp.ToString();

				}
			}

		}
		
		string env = string.Empty;
		
		// "Dev" adds " (D)" and "Test" adds " (T)". "Live" and any other value leave the tag
		// empty.
		string envstr = gs.settings.Find("Env");
		if (envstr == "Dev") {
			env = " (D)";
		}
		if (envstr == "Test") {
			env = " (T)";
		}
		if (envstr == "Live") {
			env = string.Empty;
		}


		SetText("MoneyText", StrUtils.PrintCommaValue(money) + " " +cs.GetCurrencyName(gs, 2)+ " " +env);
		SetText("TokenText",StrUtils.PrintCommaValue(tokens) + " "+cs.GetCurrencyName(gs, 1));

		SetText ("ExpText", "XP: " + expStr+" ");
		SetText("LevelText", "Lv: "+lvl);


		// Shows the character's notification count, or nothing when no character is loaded.
		SetText("NoteText", gs.ch != null ? string.Empty + gs.ch.CharacterNotifications.Count : string.Empty);


		ITutorialService its = gs.fact.GetInstance<ITutorialService>();
		CharacterTutorial ct = its.GetCurrentTutorial(gs);
		Tutorial t = ct != null ? gs.data.Get<Tutorial>(ct.TutorialId) : null;
		
		if (ct != null && t != null) {
			
			SetText("QuestText", t.Name);
			
			TutorialStep step = its.GetCurrentStep(gs, ct);
		
			
			// A tutorial with no current step shows "No Current Task". TaskText is only cleared
			// when there is no tutorial at all.
			if (step != null) {
				SetText("QuestText", t.Name + " Step "+ step.Id+ ": "+ step.Message);
			} else {
				SetText("QuestText", "No Current Task");
				
			}
			
		} else {
			SetText("QuestText", "No Current Tasks");
			SetText("TaskText", " ");
		}
	}
}

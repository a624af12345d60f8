/*
 * Main menu screen whose ShowData only relabels the new game button "Go Riding", without calling
 * base.ShowData.
 */
using UnityEngine;
using Domain;

public class VhorseMainMenuScreenHandler : ScreenHandler
	{

		public VhorseMainMenuScreenHandler() {}

		public override string GetScreenName() 
		{
			return "MainMenu";
		}

		public override void ShowData(object obj = null) {
			SetText("NewGameButton", "Go Riding");
		}
	}

/*
 * Routes HUD button clicks. Store, Quests and Options clear all screens and open the named screen,
 * but return at once when gs.user is null. Every name that gets past those checks is then offered
 * to VhorseButtonHandler.OnClick, and only names it does not claim reach the RPG base handler.
 */
using UnityEngine;
using System.Xml.Serialization;
using Common;
using Domain;
using Services;

public class VhorseHUDButtonHandler : RpgHUDButtonHandler {


		public VhorseHUDButtonHandler () {

		}


	protected override void InnerOnClick(string nm)
	{
				if (gs == null || gs.fact == null) {
						return;
				}

				if (string.IsNullOrEmpty (nm)) {
						return;
				}


		if(nm == "ButtonStore") {
			if (gs.user == null) {
				return;
			}
			
			IScreenService ms = gs.fact.GetInstance<IScreenService> ();
			ms.RemoveAllScreens(gs, true, false, string.Empty);
			ms.ShowScreen (gs, "Store", true);
		}


		if(nm == "ButtonQuests") {
			if (gs.user == null) {
				return;
			}
			
			IScreenService ms = gs.fact.GetInstance<IScreenService> ();
			ms.RemoveAllScreens(gs, true, false, string.Empty);
			ms.ShowScreen (gs, "Quests", true);
		}


		if(nm == "ButtonOptions") {
			if (gs.user == null) {
				return;
			}
			
			IScreenService ms = gs.fact.GetInstance<IScreenService> ();
			ms.RemoveAllScreens(gs, true, false, string.Empty);
			ms.ShowScreen (gs, "Options", true);
		}

		if (VhorseButtonHandler.OnClick(gs, nm)) {
			return;
		}

		base.InnerOnClick(nm);
	}

}

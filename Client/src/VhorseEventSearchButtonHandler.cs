/*
 * Turns clicks on the event search screen into actions: Clear resets the form, Create opens the
 * event creation screen, and any other button builds a SearchEvents command from the form fields
 * and sends it to the event data service.
 */
using System;
using UnityEngine;

using Domain;
using Domain.Vhorse;
using Event = Domain.Vhorse.Event;

public class VhorseEventSearchButtonHandler: BaseBehaviour
{  
	GameObject parent;

	protected override void InnerOnClick(string nm)
	{
		// The search screen root is found once and cached; clicks do nothing until it exists.
		if (parent == null) 
		{
			parent = GameObjectUtils.FindSingleton("UIRootEventSearch");

			if (parent == null)
				return;
		}

		IScreenService ss = gs.fact.GetInstance<IScreenService>();

		VhorseEventSearchScreenHandler pnl = GameObjectUtils.GetComponentNamed<VhorseEventSearchScreenHandler>(parent,string.Empty);

		if (pnl == null) return;
		if (nm == "ClearButton")
		{
			pnl.ClearData();
		}
		else if (nm == "CreateButton")
		{
			ss.ShowScreen(gs, "EventCreate", true);
		}
		else
		{
			Event ev = new Event();
			ev.HostName = ss.GetText(gs, "EventSearch", "HostNameInput");
			ev.Name = ss.GetText(gs, "EventSearch", "EventNameInput");
			ev.EntryFee = ss.GetInt(gs, "EventSearch", "MinPurseInput");
			ev.Purse = ss.GetInt(gs, "EventSearch", "MaxPurseInput");
			ev.MinLevel = ss.GetInt(gs, "EventSearch", "LevelInput");
			ev.EventTypeId = UIList.GetSelectedInt(gs, "EventSearch", "Type");
			ev.ClassTypeId = UIList.GetSelectedInt(gs, "EventSearch", "Class");
			ev.BreedTypeId = UIList.GetSelectedInt(gs, "EventSearch", "Breed");
			ev.Completed = ss.IsChecked(gs, "EventSearch", "CompleteInput");
			
			Command cmd = new Command();
			cmd.Name = "SearchEvents";
			cmd.Data = ev;
			cmd.SetVar("startpos", "0");
			// The command, starting at position 0, is kept on the screen handler, which drops it
			// whenever the screen is shown again.
			pnl.searchCommand = cmd;


			IVhorseEventDataService rs = gs.fact.GetInstance<IVhorseEventDataService>();
			rs.SearchEvents(gs, cmd);
			ss.SetText(gs, "EventSearch", "ErrorText", "Searching...");
		}

	}
}

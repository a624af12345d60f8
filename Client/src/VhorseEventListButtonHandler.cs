/*
 * Handles clicks on event list rows: the clicked control's name carries an event or host id, which
 * is parsed and passed to the matching data service to load, with a status line shown on the
 * EventList screen.
 */
using System;
using UnityEngine;

using Domain;
using Domain.Vhorse;

public class VhorseEventListButtonHandler: BaseBehaviour
{
	protected override void InnerOnClick(string nm)
	{
		if (string.IsNullOrEmpty(nm)) return;		

		IScreenService ss = gs.fact.GetInstance<IScreenService>();

		Debug.Log("Name: " + nm);
		// Names look like EventDetails42, as built by the list screen; removing the prefix leaves
		// 42, and a failed parse leaves 0, which reports an unknown event.
		if (nm.IndexOf("EventDetails") == 0)
		{
			// view event details
			string eventIdStr = nm.Replace("EventDetails", string.Empty);
		
			long eventId = 0;
			long.TryParse(eventIdStr, out eventId);
			Debug.Log("eventid: " + eventId + " -- " + eventIdStr);
			if (eventId > 0)
			{
				IVhorseEventDataService rs = gs.fact.GetInstance<IVhorseEventDataService>();
				rs.LoadFullEvent(gs, eventId);
				ss.SetText(gs, "EventList", "ErrorText", "Loading event...");
			}
			else
			{
				ss.SetText(gs, "EventList", "ErrorText", "Unknown event");
			}
		}
		else if (nm.IndexOf("HostDetails") >= 0)
		{
			// show host detail
			string eventIdStr = nm.Replace("HostDetails",string.Empty);
			long userId = 0;
			long.TryParse(eventIdStr, out userId);
			Debug.Log("hostid: " + userId + " -- " + eventIdStr);
			if (userId > 0)
			{
				IUserDataService rs = gs.fact.GetInstance<IUserDataService>();
				rs.LoadFullUser(gs, userId, string.Empty);
              
				ss.SetText(gs, "EventList", "ErrorText", "Loading host...");
			}
			else
			{
				ss.SetText(gs, "EventList", "ErrorText", "Unknown host");
			}
		}

	}
}

/*
 * Shows one page of events on the EventList screen, six at a time, building for each event a name
 * label, View and Host buttons, a time label and a fee label under the page container. The
 * buttons' names embed the event or host id and route clicks to VhorseEventListButtonHandler,
 * which parses those ids back out.
 */
using System.Collections.Generic;
using UnityEngine;

using Domain;
using Domain.Vhorse;
using Event = Domain.Vhorse.Event;
using EventType = Domain.Vhorse.EventType;

public class VhorseEventListScreenHandler: TypePageScreenHandler<Event>
{	
	public override string GetScreenName ()
	{
		return "EventList";
	}
	
	public override int GetNumPerPage()
	{
		// how many to show per page
		return 6;
	}

	public override void ShowItem(Event ev, int numShown)
	{
		// add a new item to the list
		int itemsize = 100;
		GameObject parent = GetPageCont();
		int yspot = 250;
		// Each event takes a 100 unit band going down the page: numShown 0 sits at y 250, numShown
		// 2 at y 50.
		yspot -= (itemsize * numShown);
		if (ev == null) 
			return;
		
		GameObject go = null;
		
		UIFactory ui = new UIFactory();

		VhorseGameData data = gs.data as VhorseGameData;
        IList<EventType> Types = data.EventTypes;        
        int type = ev.EventTypeId;
        string eventTypeName = string.Empty;

        // Looks up the event's type by id in the game data, repeating the same lookup once per
        // known event type; the name stays empty if there are no types or the lookup returns null.
        for (int j = 1; j <= Types.Count; j += 1)
        {
            EventType t = data.Get<EventType>(type);

            if (t == null)
            {
                continue;
            }

            if (t.Id == type)
            {
                eventTypeName = t.Name;
            }
        }

		// event name
		go = ui.Create(gs,"Label", parent, "EventName"+ev.Id, new Rect(-260,yspot,800,30), ev.Name + ", A " + eventTypeName + " Event",
									string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		
		// view details
		go = ui.Create(gs,"Button", parent, "EventDetails"+ev.Id, new Rect(220,yspot,80,30), "View",
									"VhorseEventListButtonHandler", string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		// host details
		go = ui.Create(gs,"Button", parent, "HostDetails"+ev.HostId, new Rect(220,yspot-35,80,30), "Host",
									"VhorseEventListButtonHandler", string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		
		string timestatus = string.Empty;
		// Time and fee labels sit on a second row 35 units under the name, level with the Host
		// button.
		yspot -= 35;
		timestatus = ev.ShowCompletedStatus();
		// event time to run
		go = ui.Create(gs,"Label", parent, "EventTime"+ev.Id, new Rect(-260,yspot,250,30), timestatus,
									string.Empty, "24 left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		
		string EventFeeStatus = ev.ShowPurseStatus();
		
		// event fee
		go = ui.Create(gs,"Label", parent, "FeePurse"+ev.Id, new Rect(-100,yspot,600,30), EventFeeStatus,
									string.Empty, "24 left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		
		yspot -= 35;
		if (go == null)
            return;
	}
}

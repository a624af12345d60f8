using Domain.Rpg;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Domain;

using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseAnimalEventsScreenHandler : TypePageScreenHandler<EventEntry>
{
	public override string GetScreenName() 
	{
		return "AnimalEvents"; 
	} 

	public override int GetNumPerPage() 
	{ 
		return 6; 
	}

	public override void ShowItem(EventEntry ee, int numShown) 
	{ 
		int heighty = 100;
		GameObject cont = GetPageCont();
		
		int nexty = 250;
		// Slots are 100 units apart starting from y 250, so numShown 3 puts the name at -50 and
		// the result line at -85.
		nexty -= heighty * numShown;
		
		if (ee == null) {
			return;
		}
		
	
		GameObject gobj = null;
		
		UIFactory fact = new UIFactory();
		
		VhorseGameData gd = gs.data as VhorseGameData;
		
		IList<EventType> typelist = gd.EventTypes;
		
		long typei = ee.EventId;
		
		string texty = string.Empty;
		string texty2 = string.Empty;
		
		if (ee.Score == 0)  {
			texty2 = " (Pending) ";
		}
		
		gobj = fact.Create(gs, "Label", cont, "EventName" + typei , new Rect(-260,nexty, 800,30), ee.EventName + ", A " + texty  + texty2, string.Empty, "left");
			
		
		gobj = fact.Create(gs, "Button", cont, "EventDetails" + typei, new Rect(220,nexty, 80,30),
		                   "View", "VhorseEventListButtonHandler",string.Empty);	
		
		
		
		Color textColor = Color.white;
		nexty -= 35;
		// Place 0 shows N/A, in grey once a score exists and in white while still unscored. Any
		// placed entry is shown in green.
		if (ee.Place == 0) {
			texty2 = "Finishing Place: N/A | Score: " + ee.Score + " | Prize Payout: " + ee.Prize;
			if (ee.Score > 0) {
				textColor = Color.grey;
			}
		} else {
			texty2 = "Finishing Place: " + ee.Place + " |  Score: " + ee.Score + " | Prize Payout: " + ee.Prize;
			textColor = Color.green;
		}
		gobj  = fact.Create(gs, "Label", cont, "EventTime" + typei, new Rect(-260,nexty, 940,30),
		                    texty2, string.Empty, "24 left",textColor);
		
		
		if (gobj == null) {
			return;
		}
		
	}



	
}

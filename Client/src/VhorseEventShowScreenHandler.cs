/*
 * Shows one event in full: ShowData fills the header texts from the event and then calls ShowPage,
 * which rebuilds the page container. Completed events get a ranked results table with scores and
 * payouts, while open events get the entrant list, View Horse and Enter Horse buttons, and a
 * MyHorses list of the player's horses that may still enter. The event shown is kept in currEvent,
 * which VhorseEventShowButtonHandler reads when entering a horse or opening the host.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Common;

using Domain;
using Domain.Vhorse;
using Domain.Rpg;
using Services;
using EventType = Domain.Vhorse.EventType;

public class VhorseEventShowScreenHandler: PageScreenHandler
{
	/// <summary>
	/// Last event passed to ShowData; kept between calls and read by the button handler.
	/// </summary>
	public EventFull currEvent;
	
	public override string GetScreenName ()
	{
		return "EventShow";
	}
	
	public override void ShowData(object obj = null)
	{
		// Only an EventFull replaces the current event, so ShowData with null or another type
		// redisplays the one already held.
		EventFull ef = obj as EventFull;
		if (ef != null)
		{
			currEvent = ef;
		}
		
		// Both lists are emptied first so rows from a previous event never remain, even when no
		// event is found.
		UIList.SetupUIList(gameObject, "Horses", new List<Domain.IName>());
		UIList.SetupUIList(gameObject, "MyHorses", new List<Domain.IName>());
		if (currEvent == null || currEvent.Data == null)
		{
			// no results!
			SetText("ErrorText", "No event was found.");
			SetText("TimeText", string.Empty);
			SetText("HostNameText", string.Empty);
			SetText("TitleText", string.Empty);
			SetText("PurseText", string.Empty);
			SetText("LevelText", string.Empty);
			UIList.SetupUIList(gameObject, "Horses", new List<Domain.IName>());
			return;
		}
		
		VhorseGameData data = gs.data as VhorseGameData;
        IList<EventType> Types = data.EventTypes;        
        int type = currEvent.Data.EventTypeId;
        string eventTypeName = string.Empty;

        // Resolves the type name by id, repeating one lookup per known type; it stays empty when
        // there are none or the lookup returns null.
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
		
		
		SetText("ErrorText", string.Empty);
		SetText("TimeText", currEvent.Data.ShowCompletedStatus());
		SetText("HostNameText", currEvent.Data.HostName );
		SetText("Header", (! string.IsNullOrEmpty(currEvent.Data.Name) ? currEvent.Data.Name:"Untitled") + " \n A " + eventTypeName + " Event");
		SetText("PurseText", currEvent.Data.ShowPurseStatus() );
		SetText("LevelText", currEvent.Data.ShowLevelStatus() );
		
		// ShowPage runs before the completed check below, which then overrides PurseText and
		// toggles the list roots.
		ShowPage(0);

		if (currEvent.Data.Completed)
        {
            // Entering is only possible while the event is open, so both horse list roots are
            // hidden once it is completed.
            GameObjectUtils.SetActive(gameObject, "MyHorsesListRoot", false);
            GameObjectUtils.SetActive(gameObject, "HorsesListRoot", false);
            // A completed event shows three times its purse, the same factor applied to each
            // place's payout in ShowPage.
            long Purse = currEvent.Data.Purse * 3;

            SetText("PurseText", "Purse: " + Purse);

			// Fewer than three entries reports no payout.
			if (currEvent.Entries.Count >= 3)
			{
				SetText("DetailText", "Purses paid! (" + currEvent.Entries.Count + ")");
			}
			else
			{
				SetText("DetailText", "No payout");
			}

		}
		else
		{
			SetText ("PurseText", currEvent.Data.ShowPurseStatus() );
			SetText ("DetailText", currEvent.Entries.Count + " entries");
            GameObjectUtils.SetActive(gameObject, "MyHorsesListRoot", true);
			GameObjectUtils.SetActive(gameObject, "HorsesListRoot", true);

		}
	}

	/// <summary>
	/// Expects currEvent and its Data to be set, which ShowData checks before calling; every call
	/// destroys the container's children and builds the page again.
	/// </summary>
	public override void ShowPage(int startPos)
	{
		GameObject parent = GetPageCont();       
		GameObjectUtils.DestroyAllChildren(parent);
		                
		UIFactory ui = new UIFactory();
		GameObject button = null;


        VhorseGameData data = gs.data as VhorseGameData;


        if (currEvent.Data.Completed)
        {
            // Entries are ordered on their Score field by ListUtils, and rows are placed 35 units
            // apart going down from y 70.
            IList<EventEntry> entries = ListUtils.OrderOn<EventEntry>(currEvent.Entries, "Score", true, true);
            int yspot = 105;
            string place = " 0";
            int n = currEvent.Entries.Count;
			IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
			for (int i = 0; i < n; i += 1)
            {
                yspot -= 35;
                string NameStr = entries[i].Name + " owned by " + entries[i].OwnerName;
                // Place numbers are 1 based with a leading space, so the first row reads 1.
                place = (" " + (i + 1));

                // 1-12 placing if current event is complete
                button = ui.Create(gs, "Label", parent, "PlaceText_" + i, new Rect(-275, yspot, 40, 40), place, string.Empty, "left", Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);

                
                long animalId = entries[i].AnimalId;
                // The horse button's name carries the animal id, which
                // VhorseEventShowButtonHandler parses from after the ViewXorseButton prefix.
                button = ui.Create(gs, "Button", parent, "ViewXorseButton" + animalId, new Rect(-220, yspot, 32, 32), string.Empty, "VhorseEventShowButtonHandler", "ButtonHorse", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

                // 1-12 animal entries that have ran this event
                button = ui.Create(gs, "Label", parent, "NameText_" + i, new Rect(-200, yspot, 300, 30), NameStr, string.Empty, "left", Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);

                // 1-12 scores of the animals
                button = ui.Create(gs, "Label", parent, "scoreText_" + i, new Rect(120, yspot, 60, 30), "(" + entries[i].Score + ")", string.Empty, "left", Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);
                
				Animal Horse = ads.LoadSimple(gs, animalId);

                // show sprite coin with the payout
                long initpurse = currEvent.Data.Purse;
                float[] Payout = EventEntry.GetPayoutPercents();

                string purse = string.Empty;

                // n / 2 and n / 20 are integer divisions: with 6 entries len is 3, so only places
                // 1 to 3 get a payout, and j starts at 0 minus 0.1 per place and is raised to the
                // .01 floor; each paid place then shows the purse times j times 3.
                float h = n / 2;
				int len = (int)Math.Floor(h);

				long GivePurse = 0;

                if (i < len)
                {
                    float j;
                    j = n / 20 - (i * .1f);
                    if (j < .01f)
                    {
                        j = .01f;
                    }

					if(i < len)
					{
                    GivePurse = (long)(initpurse * j);
					}

					GivePurse *= 3;
                    purse = " " + GivePurse;

                    // purse sprite
                    button = ui.Create(gs, "Sprite", parent, "Playcash", new Rect(200, yspot, 20, 20), string.Empty, string.Empty,
                        "coin", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

       

                    // purse label
                    button = ui.Create(gs, "Label", parent, "purseText_" + i, new Rect(205, yspot, 60, 30), purse, string.Empty, "left", Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);
                }
                else
                {
                    purse = "0";

                }

                // The loop stops after the twelfth row.
                if (i == 11)
                    break;
            }
        }
        else
        {
			// show the animals in the event
			UIList.SetupUIList(gameObject, "Horses", currEvent.Entries);
            
			// view horse button
			button = ui.Create(gs,"Button", parent, "ViewHorseButton", new Rect(-140,-270,200,70), "View Horse",
			                   "VhorseEventShowButtonHandler", string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
			// add horse button
			button = ui.Create(gs,"Button", parent, "EnterHorseButton", new Rect(125,-270,200,70), "Enter Horse",
			                       "VhorseEventShowButtonHandler", string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
        }

        // The finish time label is red once FinishTime is earlier than the current UTC time and
        // green otherwise.
        if (currEvent.Data.FinishTime < DateTime.UtcNow)
        {
            button = ui.Create(gs, "Label", parent, "TimeText", new Rect(50, 105, 500, 30), currEvent.Data.ShowCompletedStatus(),
                                        string.Empty, "24 left", Color.red, UIWidget.Pivot.Center, string.Empty, string.Empty);
        }
        else
        {
            button = ui.Create(gs, "Label", parent, "TimeText", new Rect(50, 105, 500, 30), currEvent.Data.ShowCompletedStatus(),
                                string.Empty, "24 left", Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);
        }

        // An id of 0 means no breed limit; a nonzero id that the game data cannot find leaves no
        // breed label.
        if (currEvent.Data.BreedTypeId == 0)
        {
            button = ui.Create(gs, "Label", parent, "BreedText", new Rect(-255, 175, 300, 30), "All Breeds",
                                        string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
        }
        else
        {
            BreedType br = data.Get<BreedType>(currEvent.Data.BreedTypeId);
            if (br != null)
            {
                button = ui.Create(gs, "Label", parent, "BreedText", new Rect(-255, 175, 300, 30), br.Name + " Only",
                                            string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
            }

        }

        // Class labels follow the same rule: 0 means any class, and an unknown id shows nothing.
        if (currEvent.Data.ClassTypeId == 0)
        {
            button = ui.Create(gs, "Label", parent, "ClassText", new Rect(50, 175, 200, 30), "All Breed Types",
                                        string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
        }
        else
        {
            ClassType ct = data.Get<ClassType>(currEvent.Data.ClassTypeId);
            if (ct != null)
            {
                button = ui.Create(gs, "Label", parent, "ClassText", new Rect(50, 175, 200, 30), ct.Name + " Only",
                                        string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
            }

        }

        if (currEvent.Data.Completed == false)
        {
            // show the horses we can enter for this event
            List<Animal> list = new List<Animal>();
            IVhorseEventDataService rs = gs.fact.GetInstance<IVhorseEventDataService>();
            
            // Horses younger than twice TurnsPerYear are skipped: if it were 12, an age of 23 is
            // left out and 24 kept.
            int tpy = data.TurnsPerYear;
            // get the list of animals that can be entered into this event
            foreach (AnimalFull ani in gs.fullAnimals)
            {
                if (ani.Data == null)
                {
                    continue;
                }
                // remove inactive horses
                if (ani.Data.HasFlag((long)AnimalState.Inactive))
                  continue;
                if (ani.Data.Age < 2 * tpy)
                {
                  continue;
                }

                // skip if breed type doesn't match
                if (currEvent.Data.BreedTypeId > 0 && currEvent.Data.BreedTypeId != ani.Data.BreedTypeId)
                {
                  continue;
                }
                // skip if class type doesn't match
              BreedType bt = data.Get<BreedType>(ani.Data.BreedTypeId);
                // The class limit is checked against the class of the horse's breed, not a field
                // on the horse.
                if (currEvent.Data.ClassTypeId > 0 && currEvent.Data.ClassTypeId != bt.VhorseClassTypeId)
                {
                  continue;
                }
                if (currEvent.Data.SpeciesTypeId > 0 && currEvent.Data.SpeciesTypeId != ani.Data.SpeciesTypeId)
                {
                  continue;
                }
                // this horse is already entered! exclude!
                bool alreadyIn = false;
                if (currEvent.Entries != null)
                {
                    foreach (EventEntry ee in currEvent.Entries)
                    {
                        if (ee.AnimalId == ani.Data.Id)
                        {
                            alreadyIn = true;
                            break;
                        }
                    }
                }
                if (alreadyIn) continue;
                list.Add(ani.Data);
            }
            Debug.Log("found : " + list.Count);
            // With no eligible horses, MyHorses keeps the empty list set at the start of ShowData.
            if (list.Count > 0 && list != null)
            {
                UIList.SetupUIList(gameObject, "MyHorses", list);
            }
        }
	}
}

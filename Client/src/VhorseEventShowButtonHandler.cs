/*
 * Handles buttons on the event details screen: viewing a selected entrant, entering one of the
 * player's horses, opening the host's profile, and viewing a placed horse by an id carried in the
 * button name. The current event comes from the enclosing VhorseEventShowScreenHandler, and
 * outcomes are reported in the screen's ErrorText.
 */
using System.Collections.Generic;
using UnityEngine;
using Domain;
using Domain.Vhorse;
using Services;
using Event = Domain.Vhorse.Event;

public class VhorseEventShowButtonHandler:BaseBehaviour
{	
	protected override void InnerOnClick(string nm)
	{

		// this is the singleton game state
		if (gs.fact == null) return;
		
		VhorseEventShowScreenHandler cs = GameObjectUtils.FindInParents<VhorseEventShowScreenHandler>(gameObject);				
		
		
		IScreenService ss = gs.fact.GetInstance<IScreenService>();
		if (nm == "ViewHorseButton")
		{
			ListElement le = UIList.GetSelectedElement(gs, "EventShow", "Horses");
			EventEntry ee = null;
			if (le != null)
			{
				ee = le.Data as EventEntry;
			}
			// Entries without a valid animal id (below 1) count as no selection.
			if (ee == null || ee.AnimalId < 1)
			{
				ss.SetText(gs, "EventShow", "ErrorText", "No horse selected");
			}
			else
			{
				IAnimalDataService rs = gs.fact.GetInstance<IAnimalDataService>();
				rs.LoadFull(gs, ee.AnimalId);
				ss.SetText(gs, "EventShow", "ErrorText", "Loading horse...");
			}
		}
		else if (nm == "EnterHorseButton")
		{
			// build command to enter horse into event
			ListElement le = UIList.GetSelectedElement(gs, "EventShow", "MyHorses");
			Animal a = null;
			if (le != null)
			{
				a = le.Data as Animal;
			}
			if (a == null)
			{
				ss.SetText(gs, "EventShow", "ErrorText", "No horse selected");
				return;
			}
			
			// Assumes an enclosing screen handler with a loaded event; the horse and event ids
			// must both be positive before the command is sent.
			Event ev = cs.currEvent.Data;
			if (a.Id > 0 && ev.Id > 0)
			{
				// do command enter event
				ClientCommandService cs2 = gs.fact.GetInstance<Services.ClientCommandService>();
				Command cmd = new Command() { Name="EnterEvent" };
				cmd.SetVar("animalid", a.Id.ToString());
				cmd.SetVar("eventid", ev.Id.ToString());
				bool haveData = cs2.GetData(gs, cmd, false);

				// check for tutorial, move to next step of the tutorial
				ITutorialService ts = gs.fact.GetInstance<ITutorialService>();
				// The tutorial step advances whenever the tutorial accepts this command, whether
				// or not GetData reported data.
				if (ts.HaveTutorialCommand(gs) && ts.CanPerformTutorialCommand(gs, cmd))
				{
					ts.FinishCurrentTutorialStep(gs);
                    
                    // play chime
                    IAudioService audio = gs.fact.GetInstance<IAudioService>();
                    audio.PlaySound(gs, "chime", 1, 1);
				}
				if (! haveData)
                {
                    ss.SetText(gs, "EventShow", "ErrorText", "Error with event entry");
                }

			}
			else
			{
				ss.SetText(gs, "EventShow", "ErrorText", "Error with event selected");		
			}

		}
        else if (nm == "HostButton")
		{
            // The host profile loads only when the screen, its event, the event data and a
            // positive host id are all present.
            if (cs != null && cs.currEvent != null && cs.currEvent.Data != null && cs.currEvent.Data.HostId > 0)
            {
                IUserDataService rs = gs.fact.GetInstance<IUserDataService>();
                rs.LoadFullUser(gs, cs.currEvent.Data.HostId, string.Empty);

                ss.SetText(gs, "EventShow", "ErrorText", "Loading user...");
            }
            else
            {
                ss.SetText(gs, "EventShow", "ErrorText", "Unknown user...");
            }
		}
		// View Horse Name
		string str = nm.Length >= 15 ? nm.Substring(0,15) : nm;
		if (str == "ViewXorseButton")
		{
			int animalid = int.Parse(nm.Remove(0,15));

			if (animalid < 1)
			{
				ss.SetText(gs, "AnimalList", "ErrorText", "Error with selected horse");
			}
			else
			{			
				IAnimalDataService rs = gs.fact.GetInstance<IAnimalDataService>();
				rs.LoadFull(gs, animalid);
			}
			return;
		}		
	}
}

/*
 * Runs the event search screen: each show clears the stored search command and error text, while
 * the breed, class and type lists and the input fields are set up only on the first show, so
 * entries made earlier stay.
 */
using System;
using UnityEngine;

using Domain;
using Domain.Vhorse;
using EventType = Domain.Vhorse.EventType;

public class VhorseEventSearchScreenHandler: ScreenHandler
{
	public Command searchCommand;

	private bool haveSetupData = false;
	
	public override string GetScreenName ()
	{
		return "EventSearch";
	}
	
	public override void ShowData(object obj = null)
	{
		base.ShowData (obj);
		searchCommand = null;
		SetText("ErrorText", string.Empty);
		if (haveSetupData) return;
		
		ClearData();

		haveSetupData = true;
	}
	
	public void ClearData(object obj = null)
	{

		SetText("ErrorText", string.Empty);
		
		// Lists are rebuilt with an Any choice only when the game data is VhorseGameData; the text
		// fields and the completed box are reset either way.
		VhorseGameData data = gs.data as VhorseGameData;
		if (data != null)
		{
			// breed type list
			UIList.SetupUIList<BreedType>(gameObject, "Breed", data.BreedTypes, "Any");
			
			// class type list
			UIList.SetupUIList<ClassType>(gameObject, "Class", data.ClassTypes, "Any");
            
			// event type list
			UIList.SetupUIList<EventType>(gameObject, "Type", data.EventTypes, "Any");			
		}
		SetText ("MinPurseInput", string.Empty);
		SetText ("MaxPurseInput", string.Empty);
		SetText ("HostNameInput", string.Empty);
		SetText ("EventNameInput", string.Empty);
		SetText ("LevelInput", string.Empty);
		IScreenService ss = gs.fact.GetInstance<IScreenService>();
		ss.SetChecked(gs, "EventSearch", "CompleteInput", false);
	}
}

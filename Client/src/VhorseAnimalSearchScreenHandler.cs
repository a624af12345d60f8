/*
 * Backs the AnimalSearch screen. Each ShowData clears the pending search command and the error
 * text, but ClearData resets the form only on the first showing, so typed criteria stay across
 * visits. ClearData, which the Clear button also calls, refills the breed and event type lists
 * with an "Any" entry. It also blanks the text inputs and unchecks the three checkboxes.
 */
using Domain;
using Services;
using Domain.Rpg;
using UnityEngine;
using Domain.Vhorse;
using UnityEngine;

using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseAnimalSearchScreenHandler : ScreenHandler
	{
		public Command searchCommand = null;
		
		public override string GetScreenName() 
		{
			return "AnimalSearch"; 
		} 
		
		
		/// <summary>
		/// Per instance; set once the first reset has run.
		/// </summary>
		private bool haveSetupData = false; 
		
		
		public override void ShowData(object obj = null) 
		{
			base.ShowData(obj);
			
			searchCommand = null;
			
			SetText("ErrorText", string.Empty);
			
			if (!haveSetupData) {

			ClearData();

				haveSetupData = true;
			}
			
		} 
		

		public void ClearData(object obj = null) 
		{


			SetText("ErrorText", string.Empty);
			
			VhorseGameData gd = gs.data as VhorseGameData;
			
			if (gd != null) {
				UIList.SetupUIList<BreedType>(gameObject, "Breed", gd.BreedTypes, "Any");
				UIList.SetupUIList<EventType>(gameObject, "Type", gd.EventTypes, "Any");				
			}

			SetText("AgeMinInput",string.Empty);
		
			SetText("AgeMaxInput",string.Empty);
		
		
			SetText("HorseNameInput",string.Empty);

			SetText("AnimalIdInput",string.Empty);

			SetText("PlayerIdInput",string.Empty);

			Domain.IScreenService ss = gs.fact.GetInstance<Domain.IScreenService>();
			ss.SetChecked(gs,"AnimalSearch","OnSaleInput", false);
			ss.SetChecked(gs,"AnimalSearch","ForStudInput", false);
			ss.SetChecked(gs,"AnimalSearch","MyHorseInput", false);
		
		}
		
		
		
	}

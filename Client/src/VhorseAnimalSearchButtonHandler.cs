/*
 * Turns the AnimalSearch form into a search request. The Clear button resets the form, and a
 * positive animal id skips the filters and loads that one animal. Otherwise each filled field adds
 * a QueryParams filter and the list goes to GlobalSearch, with only "Searching..." shown here.
 * Clicks are ignored until a "UIRootEventSearch" singleton exists.
 */
using Domain.Rpg;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Domain;

using Domain.Vhorse;
using Services;
using Services.Vhorse;


public class VhorseAnimalSearchButtonHandler : BaseBehaviour
{
	/// <summary>
	/// Looked up on the first click and cached once found.
	/// </summary>
	GameObject parent = null;
	
	protected override void InnerOnClick(string nm)
	{
		if (parent == null) {
			parent = GameObjectUtils.FindSingleton("UIRootEventSearch");
			
			if (parent == null) {
				return;
			}			
			
		}
		
		VhorseAnimalSearchScreenHandler guiObj = GameObjectUtils.FindInParents<VhorseAnimalSearchScreenHandler>(gameObject);
		if (guiObj == null) {
			return;
		}
		
		if (nm == "ClearButton") {
			guiObj.ClearData();
			return;
		}

		IScreenService screenService = gs.fact.GetInstance<IScreenService>();
		
		int hid = screenService.GetInt(gs,"AnimalSearch","AnimalIdInput");
		
		if (hid > 0) {
			IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
			ads.LoadFull(gs,hid);
			return;
			
		}
		
		
		VhorseGameData gd = gs.data as VhorseGameData;
		int minAge = 0;
		int maxAge = 30 * gd.TurnsPerYear;
		
		IList<QueryParams> ilist = new List<QueryParams>();
		
		// Years are converted to turns, so with TurnsPerYear 12 a minimum of 3 becomes 36. The
		// lower bound is added even when no minimum is typed.
		if (screenService.GetInt(gs,"AnimalSearch","AgeMinInput") > 0) {
			minAge = screenService.GetInt(gs,"AnimalSearch","AgeMinInput");
			minAge *= gd.TurnsPerYear;
		}
		
		ilist.Add(new QueryParams("Age",minAge, ">="));
		
		int age = screenService.GetInt(gs,"AnimalSearch","AgeMaxInput");
		maxAge *= gd.TurnsPerYear;
		// An upper bound is added only when it is positive and not below the minimum in turns. A
		// minimum of 36 with a maximum of 2 years (24) adds none.
		if (age * gd.TurnsPerYear >= minAge && age > 0) {
			maxAge = age * gd.TurnsPerYear;
			
			ilist.Add(new QueryParams("Age",maxAge, "<="));
		}
		
		
		
		string nameq = null;
		
		if (screenService.GetText(gs,"AnimalSearch","HorseNameInput") != null) {
			nameq = screenService.GetText(gs,"AnimalSearch","HorseNameInput");
			
			
			if (!string.IsNullOrEmpty(nameq)) {
				ilist.Add(new QueryParams("Name", nameq,"LIKE"));
			} 
		}
		
		int bq = 0;
		
		if (UIList.GetSelectedInt(gs,"AnimalSearch","Breed") > 0) {
			
			bq = UIList.GetSelectedInt(gs,"AnimalSearch","Breed");
			if (bq > 0) {
				ilist.Add(new QueryParams("BreedTypeId", bq));
			}
		} 
		
		if (screenService.IsChecked(gs,"AnimalSearch","MyHorseInput") == true) {
			ilist.Add(new QueryParams("OwnerId", gs.user.DatabaseId));
		}
		
		if (screenService.IsChecked(gs,"AnimalSearch","ForStudInput") == true) {
			// For stud requires bit 4 of Flags. On sale requires a price of at least 1 with bit 4
			// clear.
			ilist.Add(new QueryParams("Flags", 4, "Bits"));
		}
		
		if ( screenService.IsChecked(gs,"AnimalSearch","OnSaleInput") == true) {
			
			
			ilist.Add(new QueryParams("Price", "1", ">="));
			ilist.Add(new QueryParams("Flags", 4, "NotBits"));
		}
		
		int uid = screenService.GetInt(gs,"AnimalSearch","PlayerIdInput");
		// A player id adds its own OwnerId filter, alongside the current user's filter if that box
		// is checked too.
		if (uid > 0) {
			ilist.Add(new QueryParams("OwnerId", uid));
		}
		
		
		if (ilist.Count < 1) {
			
			screenService.SetText(gs, "AnimalSearch", "ErrorText", "You must specify something.");
			
			return;
		}
		
		IAnimalDataService asd = gs.fact.GetInstance<IAnimalDataService>();
		asd.GlobalSearch(gs,ilist);
		
		screenService.SetText(gs, "AnimalSearch", "ErrorText", "Searching...");
		return;
	}
	
	
}

/*
 * Handles the animal list's view buttons, whose names are the 15-character "ViewHorseButton"
 * prefix plus an animal id. "ViewHorseButton305" loads the full record of animal 305, and ids
 * below 1 show an error instead.
 */
using UnityEngine;
using Domain;

using Services;
using Domain.Rpg;
using Domain.Vhorse;
using System.Collections.Generic;

public class VhorseAnimalListButtonHandler : BaseBehaviour
{	
	protected override void InnerOnClick(string nm)
	{
		if (gs.fact == null) {
			return;
		}
		
		IScreenService screenService  = gs.fact.GetInstance<IScreenService> ();
		
		string nmStart = nm.Substring(0,15);
		int nmEnd = int.Parse(nm.Remove(0,15));
		
		if (nmStart == "ViewHorseButton") {
			
			if (nmEnd < 1) {
				screenService.SetText(gs, "AnimalList", "ErrorText", "Error with selected horse");
				return;
			}			
			
			IAnimalDataService asd = gs.fact.GetInstance<IAnimalDataService>();
			asd.LoadFull(gs,nmEnd);
			

		} 
		
		
		
	}
}

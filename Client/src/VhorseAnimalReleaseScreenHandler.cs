/*
 * Names the "AnimalRelease" screen and displays it through the base handler's ShowData, adding
 * nothing of its own.
 */
using Domain.Rpg;
using UnityEngine;
using UnityEngine;
using Domain;

using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseAnimalReleaseScreenHandler : ScreenHandler
{
	public override string GetScreenName() 
	{
		return "AnimalRelease"; 
	} 
	
	public override void ShowData(object obj = null) 
	{
		base.ShowData(obj);
	}
	
}

using Domain.Player;
using Domain.Rpg;
using Domain.Design;
using UnityEngine;
using UnityEngine;
using Domain;

using Domain.Vhorse;
using Services;
using Services.UI;
using Services.Vhorse;
using Home.Common;

public class VhorseAnimalReleaseScreenHandler : ScreenHandler
{
	public override string GetScreenName() 
	{
		return "AnimalRelease"; 
	} 
	
	/// <summary>
	/// Only base behaviour; no extra setup.
	/// </summary>
	public override void ShowData(object obj = null) 
	{
		base.ShowData(obj);
	}
	
}

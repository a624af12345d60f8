/*
 * Builds the animal events window from the base window, adding previous/next and close buttons and
 * the events screen handler. It returns null for a missing game state or empty name, or when the
 * base window or its panel can't be made.
 */
using UnityEngine;
using Domain;
using Services;
using Domain.Vhorse;
using System;




public class VhorseUIGenAnimalEvents:BaseUIGen
{
	public VhorseUIGenAnimalEvents():base()
	{
	}

	public override GameObject CreateUI(GameState gs,string name,string header,
	                                     float width, float height,
	                                     string layerName="",
	                                     UIWidget.Pivot headerPivot = UIWidget.Pivot.Center
	                                     )
	{
		if (gs == null||String.IsNullOrEmpty(name))
		{
			return null;
		}

		GameObject win = base.CreateUI(gs,name,header,width,height,layerName,headerPivot);



		
		if (win == null)
		{
			return null;
		}
		
		// Without a panel, nothing is attached and null is returned.
		GameObject panel = UITools.GetPanel(win);
		if (panel == null)
		{
			return null;
		}

		AddPrevNextButtons(gs,win);
		AddCloseButton(gs,win);
		win.AddComponent<VhorseAnimalEventsScreenHandler>();
		return win;
	}
}

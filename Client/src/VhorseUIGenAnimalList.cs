/*
 * Builds the animal list window with an empty red error label, a close button, previous/next
 * buttons and the list screen handler. It returns null for a missing game state or empty name, or
 * when the base window or its panel can't be made.
 */
using UnityEngine;
using Domain;
using Services;
using Domain.Vhorse;
using System;




public class VhorseUIGenAnimalList:BaseUIGen
{
	public VhorseUIGenAnimalList():base()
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
		
		GameObject panel = UITools.GetPanel(win);
		if (panel == null)
		{
			return null;
		}

		UIFactory f = new UIFactory ();

		GameObject obj = null;

		// The error label starts with empty text at y 50, 200 wide, and is added before the
		// buttons.
		obj = f.Create(gs,"Label",win,"ErrorText",new Rect(0,50,200,30),"","","",Color.red,
		                UIWidget.Pivot.Center);

		AddCloseButton(gs,win);
		AddPrevNextButtons(gs,win);
		win.AddComponent<VhorseAnimalListScreenHandler>();
		return win;
	}
}

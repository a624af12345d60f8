/*
 * Builds the breeding window: a mare list and a stallion list side by side, a view button under
 * each, a breed button, and a red error label. The header argument is ignored and "Breeding" is
 * always used. The close button and the breed screen handler are attached before any control is
 * created. The window itself is returned even if the error label can't be made.
 */
using UnityEngine;
using Domain;
using Services;
using System.Collections.Generic;
using Domain.Vhorse;
using System;




public class VhorseUIGenAnimalBreed:BaseUIGen
{
	public VhorseUIGenAnimalBreed():base()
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

		// The fixed title here takes the place of the header parameter.
		GameObject win = base.CreateUI(gs,name,"Breeding",width,height,layerName,headerPivot);



		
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
		AddCloseButton(gs,win);
		win.AddComponent<VhorseAnimalBreedScreenHandler>();

		float inputWidth = 520f;

		float height2 = DefaultScreenHeight;

		float bottomY = height2 - 100;


		// The red error label sits lowest, at y -300 and 520 wide. If it can't be created, the
		// window is returned with only its close button and handler, and none of the lists or
		// buttons.
		obj = f.Create(gs,"Label",win,"ErrorText",new Rect(0,-300,inputWidth,30),"","","",Color.red,
		                UIWidget.Pivot.Center);

		if (obj == null)
		{
			return win;
		}


		// The mare list is centred at x -140 and the stallion list at x 140, both 230 by 380 at y
		// 70. Each view button sits under its list at y -170, and the breed button sits centred
		// between them at y -250.
		obj = f.Create(gs,"List",win,"MareInput",new Rect(-140,70,230,380),"Mares",
		                "","",default(Color),UIWidget.Pivot.Center);

		// All three buttons name the same handler class and differ only in their object names.
		obj = f.Create(gs,"Button",win,"ViewMareButton",new Rect(-140,-170,200,70),"View Mare","VhorseAnimalBreedButtonHandler","",default(Color),UIWidget.Pivot.Center);

		obj = f.Create(gs,"List",win,"StallionInput",new Rect(140,70,230,380),"Stallions",
		               "","",default(Color),UIWidget.Pivot.Center);   

		obj = f.Create(gs,"Button",win,"ViewStallionButton",new Rect(140,-170,200,70),"View Stallion","VhorseAnimalBreedButtonHandler","",default(Color),UIWidget.Pivot.Center);

		obj = f.Create(gs,"Button",win,"BreedAnimalsButton",new Rect(0,-250,200,70),"Breed Horses","VhorseAnimalBreedButtonHandler","",default(Color),UIWidget.Pivot.Center);

		return win;
	}
}

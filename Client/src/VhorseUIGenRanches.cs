/*
 * Builds the ranch list screen. The caller's header and size go straight to the base class, then a
 * close button, previous and next buttons and a VhorseRanchesScreenHandler are added before one
 * empty red error label 310 below the centre. Missing input, a failed root or a missing panel
 * returns null.
 */
using UnityEngine;
using Domain;

public class VhorseUIGenRanches : BaseUIGen
{
	public VhorseUIGenRanches()
	{
	}
	
	public override GameObject CreateUI(GameState gs, string name, string header,
	float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name))
		{
			return null;
		}

		GameObject uiRoot = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
		
		if (uiRoot == null)
		{
			return null;
		}
		
		GameObject panel = UITools.GetPanel(uiRoot);
		
		if (panel == null)
		{
			return null;
		}
		
		UIFactory factory = new UIFactory();
		GameObject newObj = null;
		
		// All logic goes here
        AddCloseButton(gs, uiRoot, string.Empty);
        AddPrevNextButtons(gs, uiRoot);
        uiRoot.AddComponent<VhorseRanchesScreenHandler>();

        // Logic for positions
        newObj = factory.Create(gs, "Label", uiRoot, "ErrorText", new Rect(0f, -310f, 500, 30), 
        string.Empty, string.Empty, string.Empty, Color.red, UIWidget.Pivot.Center, string.Empty, string.Empty);
        if (newObj == null)
        {
        	return uiRoot;
        }

		return uiRoot;
	}
}

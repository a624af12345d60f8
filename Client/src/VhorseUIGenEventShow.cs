/*
 * Builds the event display window on top of the base window. It adds a close button and a
 * VhorseEventShowScreenHandler component. It then adds a red error label, a Host button with an
 * empty host name label beside it, and empty purse, detail and level labels. Last come two
 * side-by-side lists headed Horses and MyHorses. Every label here is created without text.
 */
using UnityEngine;

using Domain;

public class VhorseUIGenEventShow : BaseUIGen {
	// constructors
	public VhorseUIGenEventShow() {}
	
	// public static methods
    public override GameObject CreateUI(GameState gs,
                                        string name,
                                        string header,
                                        float width,
                                        float height,
                                        string layerName = "",
                                        UIWidget.Pivot headerPivot = UIWidget.Pivot.Center) {
        if ((gs == null) || string.IsNullOrEmpty(name)) {
            return null;
        }
		// create the UI
		GameObject uiObj = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
        if (uiObj == null) {
            return null;
        }
        GameObject panel = UITools.GetPanel(uiObj);
        if (panel == null) {
            return null;
        }

        UIFactory uiFactory = new UIFactory();
        GameObject temp = null;

		// add buttons
  		AddCloseButton(gs, uiObj);
        uiObj.AddComponent<VhorseEventShowScreenHandler>();

        // The error label is the first widget built. If it fails, the window is returned with only
        // the close button and handler attached.
        temp = uiFactory.Create(gs, "Label", uiObj, "ErrorText", new Rect(0, 270, 500f, 30), string.Empty, string.Empty, string.Empty, Color.red);
        if (temp == null) {
            return uiObj;
        }

        // host button
        float posX = -195;
        // posY 225 is the Host row. The purse and detail labels sit 85 below it at y 140, and the
        // level label sits 120 below it at y 105.
        float posY = 225;
        float buttonWidth = 120;
        float buttonHeight = 50;
        temp = uiFactory.Create(gs, "Button", uiObj, "HostButton", new Rect(posX, posY, buttonWidth, buttonHeight), "Host", "VhorseEventShowButtonHandler");
        // host name
        temp = uiFactory.Create(gs, "Label", uiObj, "HostNameText", new Rect(-110, posY, 200, 30), string.Empty, string.Empty, "left");
  		// purse
        temp = uiFactory.Create(gs, "Label", uiObj, "PurseText", new Rect(-255, posY - 85, 200, 30), string.Empty, string.Empty, "left");
        // details
        temp = uiFactory.Create(gs, "Label", uiObj, "DetailText", new Rect(0, posY - 85, 250, 30), string.Empty, string.Empty, "left");
  		// levels
        temp = uiFactory.Create(gs, "Label", uiObj, "LevelText", new Rect(-255, posY - 120, 300, 30), string.Empty, string.Empty, "left");


        // add horse list
        temp = uiFactory.Create(gs, "List", uiObj, "HorseTypeInput", new Rect(-140, -70, 220, 290), "Horses");
        // add my horse list
        temp = uiFactory.Create(gs, "List", uiObj, "HorseTypeInput", new Rect(125, -70, 220, 290), "MyHorses");

		// return the UI object
		return uiObj;
	}	
}

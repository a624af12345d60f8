/*
 * Builds the event search window on top of the base window. It adds a close button and a
 * VhorseEventSearchScreenHandler component. Through UIFactory it then lays out a red error label,
 * host and event name inputs, a Complete checkbox with a level input, three lists headed Type,
 * Class and Breed, and Search, Clear and CREATE buttons. Failed early checks return null. A failed
 * error label returns the window holding only the close button and handler.
 */
using UnityEngine;

using Domain;

public class VhorseUIGenEventSearch : BaseUIGen {
	// constructors
	public VhorseUIGenEventSearch() {}
	
	// public static methods
    public override GameObject CreateUI(GameState gs,
                                        string name,
                                        string header,
                                        float width,
                                        float height,
                                        string layerName = "",
                                        UIWidget.Pivot headerPivot = UIWidget.Pivot.Center) {
        // A null game state or an empty name yields null before anything is created.
        if ((gs == null) || string.IsNullOrEmpty(name)) {
            return null;
        }
		// create the UI
		GameObject uiObj = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
        if (uiObj == null) {
            return null;
        }
        GameObject panel = UITools.GetPanel(uiObj);
        // Without a panel the method returns null, even though the base call already created
        // uiObj.
        if (panel == null) {
            return null;
        }

        UIFactory uiFactory = new UIFactory();
        GameObject temp = null;

		// add buttons
  		AddCloseButton(gs, uiObj);
        uiObj.AddComponent<VhorseEventSearchScreenHandler>();

        float fieldWidth = 520f;
        float screenHeight = BaseUIGen.DefaultScreenHeight;
        float fieldHeight = 45;
        float fieldX = -fieldWidth / 2;
        float posX = fieldX;
        // posY starts 110 units below half the default screen height. For example, if
        // DefaultScreenHeight were 768, posY would be 384 - 110 = 274.
        float posY = screenHeight / 2 - 110f;

        // error text
        float posXTemp = fieldWidth;
        float heightTemp = fieldHeight;
        // The error label sits 35 above the first row and is created empty in red. A null result
        // ends layout early and returns the window with only the close button and handler.
        temp = uiFactory.Create(gs, "Label", uiObj, "ErrorText", new Rect(0, posY + 35, posXTemp, heightTemp), string.Empty, string.Empty, string.Empty, Color.red);
        if (temp == null) {
            return uiObj;
        }
        // Dropping by 65 (row height plus 20) starts the host name row clear of the error label.
        posY -= fieldHeight + 20;

        // host name label
        posXTemp = 150;
        temp = uiFactory.Create(gs, "Label", uiObj, "HostNameLabel", new Rect(-193, posY, 150, heightTemp), "Host Name:");
        // host name input
        posXTemp = 370;
        // The input's centre x is -100 + 370 / 2 = 85, so the 370-wide input spans -100 to 270,
        // just right of its label. It is 5 shorter than the 45-unit row.
        temp = uiFactory.Create(gs, "Input", uiObj, "HostNameInput", new Rect(-100 + (posXTemp / 2), posY, posXTemp, heightTemp - 5));

        posY -= fieldHeight;
        // event name label
        posXTemp = 150;
        temp = uiFactory.Create(gs, "Label", uiObj, "EventNameLabel", new Rect(-190, posY, 150, heightTemp), "Event Name:");
        // event name input
        posXTemp = 370;
        temp = uiFactory.Create(gs, "Input", uiObj, "EventNameInput", new Rect(-100 + (posXTemp / 2), posY, posXTemp, heightTemp - 5));

        posY -= fieldHeight;
        // complete label
        posXTemp = 130;
        temp = uiFactory.Create(gs, "Label", uiObj, "CompleteLabel", new Rect(-200, posY, posXTemp, heightTemp), "Complete:");
        // The checkbox is a 45 by 45 square to the right of the Complete label, on the same row.
        temp = uiFactory.Create(gs, "Checkbox", uiObj, "CompleteInput", new Rect(-115, posY, fieldHeight, fieldHeight));

        posX += 120;

        // level label
        posXTemp = 120;
        heightTemp = fieldHeight;
        temp = uiFactory.Create(gs, "Label", uiObj, "LevelRangeLabel", new Rect(-10, posY, posXTemp, heightTemp), "Level: ");

        posX += posXTemp;

        // level input
        posXTemp = 50;
        temp = uiFactory.Create(gs, "Input", uiObj, "LevelInput", new Rect(60, posY, posXTemp, heightTemp - 5));

        // After the Complete/Level row the step down is only 35 (row height minus 10).
        posY -= fieldHeight - 10;

        // create type list
        posXTemp = fieldWidth / 2;
        posX = fieldX + posXTemp / 2;
        heightTemp = 135;
        posY -= heightTemp / 2;
        temp = uiFactory.Create(gs, "List", uiObj, "EventTypeInput", new Rect(-140, 10, 200, heightTemp), "Type");
        posY -= heightTemp;

        // create class list
        temp = uiFactory.Create(gs, "List", uiObj, "ClassTypeInput", new Rect(-140, -150, 200, heightTemp), "Class");
        posX += fieldWidth / 2 + 20;
        posY += heightTemp;

        heightTemp = 280;
        // The Breed list is 230 by 310 at x 120, so it spans y -215 to 95. That covers the height
        // of both left lists: Type at y 10 and Class at y -150, each 135 tall.
        temp = uiFactory.Create(gs, "List", uiObj, "BreedTypeInput", new Rect(120, -60, 230, 310), "Breed");

        posXTemp = ButtonWidth() / 2;
        heightTemp = ButtonHeight();
        // Search and Clear are half a button wide and mirror each other about x 0. If
        // ButtonWidth() were 200, each is 100 wide and posX is -60. Search then spans -110 to -10
        // and Clear 10 to 110, leaving a 20-unit gap.
        posX = -posXTemp / 2 - 10;
        posY = -295;
        temp = uiFactory.Create(gs, "Button", uiObj, "SearchEventsButton", new Rect(posX, posY, posXTemp, heightTemp), "Search", "VhorseEventSearchButtonHandler");
        temp = uiFactory.Create(gs, "Button", uiObj, "ClearButton", new Rect(-posX, posY, posXTemp, heightTemp), "Clear", "VhorseEventSearchButtonHandler");

        // CREATE is a fixed 130 by 40 button near the top at y 255. It passes the same handler
        // name as Search and Clear, plus a "ButtonPrev" argument.
        temp = uiFactory.Create(gs, "Button", uiObj, "CreateButton", new Rect(0, 255, 130, 40), "CREATE", "VhorseEventSearchButtonHandler", "ButtonPrev");

		// return the UI object
		return uiObj;
	}
}

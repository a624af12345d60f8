/*
 * Builds the friends window from the base window. It adds previous/next and close buttons, a
 * VhorseFriendsScreenHandler component and an empty red error label near the bottom. It returns
 * null when the game state is null, the name is empty, or the base window or its panel is missing.
 */
using UnityEngine;

using Domain;

public class VhorseUIGenFriends : BaseUIGen {
	// constructors
	public VhorseUIGenFriends() {}
	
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

        GameObject temp = null;
        UIFactory uiFactory = new UIFactory();

        // add buttons
        AddPrevNextButtons(gs, uiObj);
		AddCloseButton(gs, uiObj);

        uiObj.AddComponent<VhorseFriendsScreenHandler>();


        // The label's result is not tested, so the window is returned whether or not the label was
        // created.
        temp = uiFactory.Create(gs, "Label", uiObj, "ErrorText", new Rect(0f, -300f, 200, 30), string.Empty, string.Empty, string.Empty, Color.red);


		// return the UI object
		return uiObj;
	}
}

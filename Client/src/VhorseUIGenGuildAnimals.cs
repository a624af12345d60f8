/*
 * Builds the guild animals window. Once the base window and its panel are confirmed, it adds a
 * close button, previous/next buttons and a VhorseGuildAnimalsScreenHandler component, and no
 * other widgets. A null game state, an empty name, or a missing window or panel returns null.
 */
using UnityEngine;

using Domain;

public class VhorseUIGenGuildAnimals : BaseUIGen {
	// constructors
	public VhorseUIGenGuildAnimals() {}
	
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

        // add buttons
		AddCloseButton(gs, uiObj);
		// The close button is added before previous/next here, the reverse of the friends window
		// order.
		AddPrevNextButtons(gs, uiObj);

        uiObj.AddComponent<VhorseGuildAnimalsScreenHandler>();


		// return the UI object
		return uiObj;
	}
}

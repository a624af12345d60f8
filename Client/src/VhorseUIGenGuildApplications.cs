/*
 * Builds the guild applications window. It takes the base window and panel, adds close and
 * previous/next buttons and a VhorseGuildApplicationsScreenHandler component, then an empty red
 * error label. A null game state, an empty name, or a missing window or panel returns null before
 * any button is added.
 */
using UnityEngine;

using Domain;

public class VhorseUIGenGuildApplications : BaseUIGen {
	// constructors
	public VhorseUIGenGuildApplications() {}
	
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
		AddPrevNextButtons(gs, uiObj);

        uiObj.AddComponent<VhorseGuildApplicationsScreenHandler>();

        GameObject temp = null;
        UIFactory uiFactory = new UIFactory();
        // The 500-wide error label sits at y -300 near the bottom. Its result is not checked, so
        // the window is returned either way.
        temp = uiFactory.Create(gs, "Label", uiObj, "ErrorText", new Rect(0f, -300f, 500, 30), string.Empty, string.Empty, string.Empty, Color.red);


		// return the UI object
		return uiObj;
	}
}

using System;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for PickSkin
/// </summary>
public class BaseUIGenPickSkin : BaseUIGen
{
    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenPickSkin()
        : base()
    {
        // Do nothing
    }

    /// <summary>
    /// Method to create a UI (you should add buttons and such)
    /// </summary>
    /// <param name="gs">The active game state</param>
    /// <param name="name">The name of the UI to create</param>
    /// <param name="header">The header string in the UI</param>
    /// <param name="width">Width of the window</param>
    /// <param name="height">Height of the window</param>
    /// <param name="layerName">Layer name to put game object on</param>
    /// <param name="headerPivot">Where the text anchor resides</param>
    public override GameObject CreateUI(
        GameState gs,
        string name,
        string header,
        float width,
        float height,
        string layerName = "",
        UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
    {
        // No game state or empty name returns null before anything is created.
        if ((gs == null) || (String.IsNullOrEmpty(name)))
            return null;

        // The header is always centred here; the headerPivot argument is ignored for this screen.
        GameObject gameObject = base.CreateUI(
            gs,
            name,
            header,
            width,
            height,
            layerName,
            UIWidget.Pivot.Center);

        if (gameObject == null)
            return null;

        GameObject panel = UITools.GetPanel(gameObject);
        if (panel == null)
            return null;

        // Add screen handler
        PickSkinScreenHandler screenHandler = gameObject.AddComponent<PickSkinScreenHandler>();

        // Close, previous and next buttons are added before the page container so they sit on the
        // screen object itself.
        AddCloseButton(gs, gameObject);

        // Add a previous and next button
        AddPrevNextButtons(gs, gameObject);

        // Create a new page
        GameObject pageCont = new GameObject();
        // The page container is a sibling of the panel, not a child, and gets its own UIPanel so
        // pages draw and clip separately from the window's panel.
        pageCont.name = "PageCont";
        pageCont.transform.parent = panel.transform.parent;
        // If no layer named UILayer exists, NameToLayer returns -1 and the container keeps an
        // invalid layer.
        pageCont.layer = LayerMask.NameToLayer("UILayer");
        pageCont.AddComponent<UIPanel>();

        return gameObject;
    }
}

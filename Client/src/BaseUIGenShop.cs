using System;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for Shop
/// </summary>
public class BaseUIGenShop : BaseUIGen
{
    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenShop()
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

        // The header is always centred; the headerPivot argument is ignored.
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
        ShopScreenHandler screenHandler = gameObject.AddComponent<ShopScreenHandler>();

        // Close and paging buttons go on the screen object before the page container is made.
        AddCloseButton(gs, gameObject);

        // Add a previous and next button
        AddPrevNextButtons(gs, gameObject);

        // Create a new page
        GameObject pageCont = new GameObject();
        // The page container is a sibling of the panel with its own UIPanel, so pages draw
        // separately from the window's panel.
        pageCont.name = "PageCont";
        pageCont.transform.parent = panel.transform.parent;
        pageCont.layer = LayerMask.NameToLayer("UILayer");
        pageCont.AddComponent<UIPanel>();

        return gameObject;
    }
}

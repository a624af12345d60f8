using System;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for Options 
/// </summary>
public class BaseUIGenOptions : BaseUIGen
{
    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenOptions()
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
        // Same guard as the other screens: no game state or name gives null and nothing is built.
        if ((gs == null) || (String.IsNullOrEmpty(name)))
            return null;

        GameObject gameObject = base.CreateUI(
            gs,
            name,
            header,
            width,
            height,
            layerName,
            headerPivot);

        // A null from the base window or a missing panel both mean the screen is not returned.
        if (gameObject == null)
            return null;

        GameObject panel = UITools.GetPanel(gameObject);
        if (panel == null)
            return null;

        // This screen adds only the close button; all other option content comes from elsewhere.
        AddCloseButton(gs, gameObject);

        return gameObject;
    }
}

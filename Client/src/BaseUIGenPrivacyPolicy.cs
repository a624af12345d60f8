using System;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for PrivacyPolicy 
/// </summary>
public class BaseUIGenPrivacyPolicy : BaseUIGen
{
    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenPrivacyPolicy()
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
        // Same guard as the other screens: no game state or empty name gives null.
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

        if (gameObject == null)
            return null;

        GameObject panel = UITools.GetPanel(gameObject);
        if (panel == null)
            return null;

        UIFactory factory = new UIFactory();

        GameObject tempObj = null;

        AddCloseButton(gs, gameObject);

        // Add screen handler
        PrivacyPolicyScreenHandler screenHandler = gameObject.AddComponent<PrivacyPolicyScreenHandler>();

        // The label is anchored top-left at the window centre with a fixed 470 by 450 box; the y
        // term multiplies by zero, so it is always 0.
        tempObj = factory.Create(
            gs,
            "Label",
            gameObject,
            "PrivacyPolicyText",
            new Rect(
                0.0f,
                BaseUIGen.DefaultScreenHeight * 0.0f,
                470,
                450.0f),
            string.Empty,
            string.Empty,
            string.Empty,
            Color.white,
            UIWidget.Pivot.TopLeft,
            string.Empty,
            "Arial");

        UILabel textLabel = GameObjectUtils.GetComponentNamed<UILabel>(
            tempObj,
            "PrivacyPolicyText");
        // Make sure it is valid
        if (textLabel != null)
        {
            // Up to 25 lines at 0.75 scale with shrinkToFit off, so text past 25 lines is cut
            // rather than shrunk.
            textLabel.multiLine = true;
            textLabel.maxLineCount = 25;
            textLabel.shrinkToFit = false;
            textLabel.OverrideScale = 0.75f;
            textLabel.MakePixelPerfect();
        }

        // This string is the button's visible text, passed where the other screens pass a screen
        // name.
        string appName = "Privacy Policy on Website";

        // The button sits at a fixed y of -260, below the text box, instead of on the YStart
        // stack.
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "WebPrivacyPolicyButton",
            new Rect(
                0,
                -260,
                ButtonWidth(),
                ButtonHeight()),
            appName,
            "PrivacyPolicyButtonHandler");

        // Make sure game object is not null
        if (tempObj == null)
            return gameObject;

        // Previous and next buttons are added only if the website button was created; otherwise
        // the early return above skips them.
        AddPrevNextButtons(gs, gameObject);

        return gameObject;
    }
}

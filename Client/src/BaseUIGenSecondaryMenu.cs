using System;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for SecondaryMenu 
/// </summary>
public class BaseUIGenSecondaryMenu : BaseUIGen
{
    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenSecondaryMenu()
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
        // No game state or empty name returns null before the base window is built.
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

        // Six buttons stack down from YStart, each YSkip below the last.
        float x = 0;
        float y = YStart();
        float width2 = ButtonWidth();
        float height2 = ButtonHeight();
        float ySkip = YSkip();

        // ButtonScreenNameHandler buttons open another screen; SecondaryMenuButtonHandler buttons
        // handle links themselves.
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "PrivacyPolicyButton",
            new Rect(x, y, width2, height2),
            "PrivacyPolicy",
            "ButtonScreenNameHandler");
        // Only the first button is checked; a failure there returns the screen with just the close
        // button.
        y -= ySkip;

        // Make sure game object is not null
        if (tempObj == null)
            return gameObject;

        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "WebsiteButton",
            new Rect(x, y, width2, height2),
            "Website",
            "SecondaryMenuButtonHandler");
        y -= ySkip;

        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "FacebookButton",
            new Rect(x, y, width2, height2),
            "FacebookPage",
            "SecondaryMenuButtonHandler");
        y -= ySkip;

        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "SupportButton",
            new Rect(x, y, width2, height2),
            "ContactUs",
            "SecondaryMenuButtonHandler");
        y -= ySkip;

        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "HelpButton",
            new Rect(x, y, width2, height2),
            "Help",
            "ButtonScreenNameHandler");
        y -= ySkip;

        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "CreditsButton",
            new Rect(x, y, width2, height2),
            "Credits",
            "ButtonScreenNameHandler");
        y -= ySkip;

        // The last decrement of y is unused.
        return gameObject;
    }
}

using System;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for NewGame 
/// </summary>
public class BaseUIGenNewGame : BaseUIGen
{
    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenNewGame()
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
        // Without a game state or a screen name there is nothing to build, so null is returned
        // before the base window is created.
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

        // The base window can fail to build; everything below hangs off it, so the same null is
        // passed up.
        if (gameObject == null)
            return null;

        // Buttons are parented to the screen object, but a screen without its panel is treated as
        // failed and null is returned.
        GameObject panel = UITools.GetPanel(gameObject);
        if (panel == null)
            return null;

        UIFactory factory = new UIFactory();

        GameObject tempObj = null;

        // The close button is added before the screen handler so it exists when the handler
        // component starts.
        AddCloseButton(gs, gameObject);

        // Add screen handler
        NewGameScreenHandler screenHandler = gameObject.AddComponent<NewGameScreenHandler>();

        float x = 0;
        // Buttons stack downward from YStart, one YSkip apart; each Create call uses the current y
        // before it is lowered.
        float y = YStart();
        float width2 = ButtonWidth();
        float height2 = ButtonHeight();
        float ySkip = YSkip();

        /////////////////
        // Find opponent button
        tempObj = factory.Create(
           gs,
           "Button",
           gameObject,
           "AsyncButton",
           new Rect(x, y, width2, height2),
           "FindOpponent",
           "NewGameButtonHandler",
           "ButtonHighlight");

        // Only the first button's result is checked: if the factory cannot make it, the screen is
        // returned with just the close button.
        y -= ySkip;
        // Make sure game object is not null
        if (tempObj == null)
            return gameObject;

        ////////////////////
        // Choose Friend button
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "FriendsButton",
            new Rect(x, y, width2, height2),
            "ChallengeFriend",
            "ButtonScreenNameHandler");
        y -= ySkip;

        ////////////////////
        // Hotseat button
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "HotseatButton",
            new Rect(x, y, width2, height2),
            "PlayHotseat",
            "NewGameButtonHandler");
        y -= ySkip;

        ////////////////////
        // 1 Computer button
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "1ComputerButton",
            new Rect(x, y, width2, height2),
            "OneAI",
            "NewGameButtonHandler");
        y -= ySkip;

        ////////////////////
        // 2 Computer button
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "2ComputerButton",
            new Rect(x, y, width2, height2),
            "TwoAI",
            "NewGameButtonHandler");
        y -= ySkip;

        ////////////////////
        // 3 Computer button
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "3ComputerButton",
            new Rect(x, y, width2, height2),
            "ThreeAI",
            "NewGameButtonHandler");
        y -= ySkip;

        // The last decrement of y is unused; it keeps every button block the same shape so one can
        // be moved or copied.
        return gameObject;
    }
}

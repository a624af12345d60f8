using System;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for Social 
/// </summary>
public class BaseUIGenSocial : BaseUIGen
{
    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenSocial()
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
        // No game state or empty name returns null before anything is built.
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

        // Five buttons stack down from YStart, each YSkip below the last.
        float x = 0;
        float y = YStart();
        float width2 = ButtonWidth();
        float height2 = ButtonHeight();
        float ySkip = YSkip();

        // Only the first button is checked and highlighted; if it fails the screen keeps only the
        // close button.
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "NewGameButton",
            new Rect(x, y, width2, height2),
            "StartNewGame",
            "ButtonScreenNameHandler",
            "ButtonHighlight");
        y -= ySkip;

        // Make sure game object is not null
        if (tempObj == null)
            return gameObject;

        ////////////////////
        // Update games button
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "CurrentGamesButton",
            new Rect(x, y, width2, height2),
            "CurrentGames",
            "ButtonScreenNameHandler");
        y -= ySkip;

        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "GameRequestsButton",
            new Rect(x, y, width2, height2),
            "GameRequests",
            "ButtonScreenNameHandler");
        y -= ySkip;

        /////////////////
        // Friends button
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "FriendsButton",
            new Rect(x, y, width2, height2),
            "Players",
            "ButtonScreenNameHandler");
        y -= ySkip;

        ///////////////////
        // Achievements button
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "AchievementsButton",
            new Rect(x, y, width2, height2),
            "Achievements",
            "ButtonScreenNameHandler");
        y -= ySkip;

        // The last decrement of y is unused.
        return gameObject;
    }
}

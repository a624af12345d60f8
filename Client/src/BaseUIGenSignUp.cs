/*
 * Builds the sign-up screen on top of the base window and returns it, or null when the game state
 * is null, the name is empty, or the base window or its panel is missing. A tab-cycling component
 * goes on the panel. The screen then adds a privacy policy link, three inputs, an age checkbox
 * with its label, an error-coloured status label and three buttons. A running y starts at YStart()
 * and drops after each control, so the order of creation sets the vertical layout.
 */
using System;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for SignUp 
/// </summary>
public class BaseUIGenSignUp : BaseUIGen
{
    /// <summary>
    /// Message about the age requirement; CreateUI itself never displays it.
    /// </summary>
    public const string NotOldEnoughText = "You must be at least 13 years old to play this game.";

    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenSignUp()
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
        if ((gs == null) || (String.IsNullOrEmpty(name)))
            return null;

        // Pivot.Center is passed whatever headerPivot says, so this header is always centred.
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

        UIFactory factory = new UIFactory();
        UILabel statusText = null;

        // Add tab handler
        panel.AddComponent<TabInputAccelerator>();

        GameObject tempObj = null;

        float y = YStart();
        float x = 0;
        float width2 = ButtonWidth();
        float height2 = ButtonHeight();
        // Inputs use InputHeight() rather than ButtonHeight().
        float height3 = InputHeight();

        // Inputs sit closer together than buttons; if YSkip() returned 60, each step here would be
        // 50.
        float ySkip = YSkip() - 10; // Less space for input fields...

        /////////////////////
        // Privacy Policy link
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "PrivacyPolicyButton",
            new Rect(
                0.0f,
                BaseUIGen.DefaultScreenHeight / 2 - height2 / 2f - 13f,
                width2,
                height2),
            "Privacy Policy",
            "ButtonScreenNameHandler");

        ///////////////////////
        // ScreenName Input
        tempObj = factory.Create(
            gs,
            "Input",
            gameObject,
            "1ScreenNameInput",
            new Rect(x, y, width2, height3),
            "ScreenName:");
        // The privacy link above is placed from the screen height rather than from y, so y only
        // starts moving from this input onwards.
        y -= ySkip;

        ///////////////////////
        // Email Input
        tempObj = factory.Create(
            gs,
            "Input",
            gameObject,
            "2EmailInput",
            new Rect(x, y, width2, height3),
            "Email:");
        y -= ySkip;

        ///////////////////////
        // Password Input
        tempObj = factory.Create(
            gs,
            "Input",
            gameObject,
            "4PasswordInput",
            new Rect(x, y, width2, height3),
            "Password:");

        // The password field is looked up by its factory name across the whole screen, not from
        // tempObj.
        UIInput passwordInput = GameObjectUtils.GetComponentNamed<UIInput>(
            gameObject,
            "4PasswordInput");
        if (passwordInput != null)
        {
            // Make sure that is set to password.
            passwordInput.isPassword = true;
        }
        y -= ySkip;

        // With a 300-wide label, checkX = -(300/2) - 30 = -180, which puts the box to the left of
        // the label.
        float checkboxWidth = 300;
        float checkX = -(checkboxWidth/2) - 30;
        // y has already dropped past the password row, so adding half a step moves the checkbox
        // back up into that gap; with ySkip 50, checkY = y + 17.
        float checkY = y + ySkip / 2f - 8f;
        // OldEnough checkbox - This one is by itself to make it stand out
        tempObj = factory.Create(
            gs,
            "Checkbox",
            gameObject,
            "OldEnoughCheck",
            new Rect(checkX, checkY, 31f, 31f));

        UICheckbox oldEnoughCheckbox = GameObjectUtils.GetComponentNamed<UICheckbox>(
            tempObj,
            "OldEnoughCheck");
        if (oldEnoughCheckbox != null)
        {
            // Starts unticked, so the user must tick it explicitly.
            oldEnoughCheckbox.isChecked = false;
        }

        tempObj = factory.Create(
            gs,
            "Label",
            gameObject,
            "OldEnoughLabel",
            new Rect(0, checkY + 2, 300, 20),
            "I am at least 13 years old.");
        UILabel oldEnoughLabel = GameObjectUtils.GetComponentNamed<UILabel>(
            tempObj,
            "OldEnoughLabel");
        if (oldEnoughLabel != null)
        {
            oldEnoughLabel.OverrideScale = 1;
            // A left pivot at x 0 makes the text start from that point, to the right of the
            // checkbox.
            oldEnoughLabel.pivot = UIWidget.Pivot.Left;
            // Called after the scale and pivot change so the label is sized to match them.
            oldEnoughLabel.MakePixelPerfect();
        }
        // Only 0.6 of a step is used because the checkbox row already took part of the previous
        // gap.
        y -= ySkip * 0.6f;

        ///////////////////////
        // Status text
        tempObj = factory.Create(
            gs,
            "Label",
            gameObject,
            "StatusText",
            new Rect(x, y + 30, width2, height2));

        statusText = GameObjectUtils.GetComponentNamed<UILabel>(tempObj, "StatusText");
        if (statusText != null)
        {
            // Set the appropriate font
            UIFont uiFont = UITools.FindFont(gs, "Arial");
            // If the Arial font is not found, the label keeps the font the factory gave it.
            if (uiFont != null)
            {
                statusText.font = uiFont;
            }
            statusText.multiLine = true;
            statusText.maxLineCount = 3;
            statusText.shrinkToFit = false;
            statusText.OverrideScale = 0.9f;
            // Widening the line width by the scale keeps the visible wrap width unchanged; for
            // example, 270 / 0.9 = 300. The int cast drops any fraction.
            statusText.lineWidth = (int)(statusText.lineWidth / statusText.OverrideScale);
            statusText.color = UITools.ErrorColor;
            statusText.MakePixelPerfect();
        }
        // Half a step, because the status label was drawn 30 above y.
        y -= ySkip / 2f;

        ///////////////////////
        // SignUp button 
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "SignUpButton",
            new Rect(x, y, width2, height2),
            "Sign Up!",
            "SignUpButtonHandler");
        y -= ySkip;

        ///////////////////////
        // Log in button 
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "LoginButton",
            new Rect(x, y, width2, height2),
            "Log In",
            "ButtonScreenNameHandlerCloseAll");
        y -= ySkip;

        ///////////////////////
        // Local play signup button 
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "LocalPlayButtonSignUp",
            new Rect(x, y, width2, height2),
            "Play Locally",
            "PlayLocallyButtonHandler");
        y -= ySkip;

        // The screen is returned even if some factory calls above returned null; only the early
        // checks return null.
        return gameObject;
    }

}

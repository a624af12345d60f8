using System;
using System.Linq;
using UnityEngine;
using Domain;

/// <summary>
/// Base screen for Tutorial 
/// </summary>
public class BaseUIGenTutorial : BaseUIGen
{
    /// <summary>
    /// The message box is 300 by 200; the button width and the Ok button's y below are derived from
    /// these.
    /// </summary>
    public const float TutorialMessageWidth = 300.0f;
    public const float TutorialMessageHeight = 200.0f;
    public const float MessageTextXOffset = 6.0f;
    public const float MessageTextYOffset = 70.0f;

    /// <summary>
    /// Constructor
    /// </summary>
    public BaseUIGenTutorial()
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

        // The caller's layer is always replaced, so the tutorial draws on its own layer.
        layerName = "TutorialLayer";

        // Background creation is turned off before the base call; this flag stays set on this
        // instance afterwards.
        CreateBackground = false;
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
        
        // Any Background child that was still made is removed from its parent before Destroy,
        // because Destroy only happens at the end of the frame and the object would otherwise stay
        // findable until then.
        GameObject backgroundObj = GameObjectUtils.FindChild(gameObject, "Background");
        if (backgroundObj != null)
        {
            // Remove object from heirarchy
            backgroundObj.transform.parent = null;
            UnityEngine.Object.Destroy(backgroundObj);
        }

        GameObject tempObj = null;

        // With y 150 and height 200, the Ok button's y is 150 - 100 = 50.
        float y = 150.0f;

        float messageHeight = TutorialMessageHeight;

        /////////////////////
        // Ok button to the left
        float buttonWidth = TutorialMessageWidth - 5;
        float buttonHeight = 50;
        // With width 300 the button is (300 - 5) / 4 = 73.75 wide and 50 high.
        float okButtonX = -153.0f;
        float okButtonY = y - (messageHeight / 2);
		
        tempObj = factory.Create(
            gs,
            "Button",
            gameObject,
            "TutorialOkButton",
            new Rect(
                okButtonX,
                okButtonY,
                buttonWidth / 4.0f,
                buttonHeight),
            "Ok",
            "TutorialOkButtonHandler",
            string.Empty,
            Color.white,
            UIWidget.Pivot.Center,
            string.Empty,
            "Arial");

        // Move text inside of button
        UILabel tutorialOkButtonLabel = GameObjectUtils.GetComponentNamed<UILabel>(
            tempObj,
            "TutorialOkButtonLabel");
        if (tutorialOkButtonLabel != null)
        {
            // The label is moved to the button's centre so the text sits inside the button.
            tutorialOkButtonLabel.transform.localPosition = new Vector3(
                0.0f,
                0.0f,
                0.0f);
        }

        factory.Create(
            gs,
            "Label",
            gameObject,
            "MessageText",
            new Rect(
                MessageTextXOffset,
                MessageTextYOffset,
                TutorialMessageWidth,
                messageHeight),
            string.Empty);

        // Hide background
        UITools.SetActive(gameObject, "Panel", false);

        // The Panel child is hidden so only the message and the Ok button show over the game.
        return gameObject;
    }
}

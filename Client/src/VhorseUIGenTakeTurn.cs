using System;

using UnityEngine;

using Domain;
using Services;

/**
 * Creates the take turn screen
 */
public class VhorseUIGenTakeTurn : BaseUIGen
{
    /**
     * Default constructor.
     *
     * Just calls the parent class's constructor - nothing to see here.
     */
    public VhorseUIGenTakeTurn()
        : base()
    {
    }

    /**
     * Create the screen that lets players take a turn for their stable.
     *
     * Parameters:
     *    gs - Game State
     *    name - The name of the new screen.  Typically this is the class name of the screen.
     *    header - The title of the screen.
     *    width - The width of the item.
     *    height - The height of the item.
     *    layerName - The name of the layer we will draw on.
     *    headerPivot - The alignment pivot of the header element
     */
    public override GameObject CreateUI(
        GameState gs,
         string name,
        string header,
        float width,
        float height,
        string layerName = "",
        UIWidget.Pivot headerPivot = UIWidget.Pivot.Center
        )
    {
        /*
        * Verify model is being passed to us
        */
        if (gs == null || String.IsNullOrEmpty(name))
        {
            // Without a game state or a screen name, nothing is built and null is returned.
            return null;
        }

        /*
         * Screen setup
         */

        // Set up the basic root container - the BaseUIGen should handle everything for us.
        GameObject goRootContainer = base.CreateUI(gs, name, "TakeTurn", width, height, layerName, headerPivot);
        // This screen keeps the caller's width and height but always uses the fixed header
        // "TakeTurn".
        if (goRootContainer == null)
        {
            return null;
        }

        // Grab the panel game object - we will need it.
        GameObject goPanel = UITools.GetPanel(goRootContainer);
        if (goPanel == null)
        {
            return null;
        }

        UIFactory factory = new UIFactory();
        GameObject goCreatedElement = null;

        AddCloseButton(gs, goRootContainer);

        // Add the proper component to the screen.
        VhorseTakeTurnScreenHandler takeTurnScreen =
            goRootContainer.AddComponent<VhorseTakeTurnScreenHandler>();

        // Element 1: Error text.  Used if there was a problem taking the turn.
        float iErrorTextHeight = 250;

        // If the error label cannot be created, the root is still returned, but without the Take
        // Turn button or the end message.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "ErrorText",
            new Rect(0.0f, iErrorTextHeight+10, 500.0f, 30.0f), string.Empty, string.Empty, string.Empty, Color.white);
        if (goCreatedElement == null)
        {
            return goRootContainer;
        }

        // Turn on text wrapping for the error text.
        UILabel labelTakeTimeError = GameObjectUtils.GetComponentNamed<UILabel>(goCreatedElement, "ErrorText");
        if (labelTakeTimeError != null)
        {
            // The error text wraps to up to 30 lines instead of shrinking. The Top pivot makes
            // long messages grow downward from y = 260.
            labelTakeTimeError.maxLineCount = 30;
            labelTakeTimeError.shrinkToFit = false;
            labelTakeTimeError.pivot = UIWidget.Pivot.Top;
            labelTakeTimeError.OverrideScale = 0.75;
        }

        // Element 2: TakeTurnButton Button.
        float iTakeTurnButtonWidth = 200;
        float iTakeTurnButtonHeight = 50;
        float iTakeTurnButtonBuffer = 35.0f;

        // The button centre is 250 + 35 + 50 = 335, which keeps it clear above the error text.
        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "TakeTurnButton",
            new Rect(0.0f, iErrorTextHeight + iTakeTurnButtonBuffer + iTakeTurnButtonHeight, iTakeTurnButtonWidth, iTakeTurnButtonHeight), "Take Turn", "VhorseTakeTurnButtonHandler");


        // The explanation text sits near the bottom, 300 below centre.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "endmsg",
        new Rect(0.0f, -300.0f, 500.0f, 50f), "Taking Turns is how you control time for animals in your stable.\n Your animals will age, recover energy, and be updated.");



        return goRootContainer;
    }
}

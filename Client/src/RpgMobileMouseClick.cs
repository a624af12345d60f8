/*
 * Turns touches into virtual key presses for WASDMovementInputs. A touch near the movement box at
 * the bottom left sets analog values for W, A, S, D and Space from its offset to the box centre. A
 * touch near the fire button at the bottom right presses Space fully. After each batch of touches,
 * movement keys are released once the move box goes idle, and Space is released unless the fire
 * button was hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Domain;
using Services;
using Domain.ClientServer;

public class RpgMobileMouseClick : MobileMouseClick
{
    public static bool TouchInMoveBox = false;
    public static bool TouchInFireBox = false;
    public static bool IsMultiTouch = false;
    private int MoveBoxTicks = 0;

    /// <summary>
    /// Keys released together when the move box is idle. GetHashCode of an enum value gives its
    /// integer value.
    /// </summary>
    private int[] mv = new int[] { KeyCode.W.GetHashCode(), KeyCode.S.GetHashCode(), KeyCode.A.GetHashCode()
            , KeyCode.D.GetHashCode(), KeyCode.Q.GetHashCode(), KeyCode.E.GetHashCode()
            , KeyCode.Space.GetHashCode()};

    public RpgMobileMouseClick()
    {
        CameraName = "Main";
    }

    protected override void HandleOneTouchCommand(Vector2 pos, IList<KeyCode> tlist, IList<Vector2> touches)
    {
        if (tlist == null)
        {
            tlist = new List<KeyCode>();
        }

        // More than one touch in the batch sets IsMultiTouch.
        if (touches != null && touches.Count > 1)
        {
            IsMultiTouch = true;
        }
        else
        {
            IsMultiTouch = false;
        }

        // Calc. touch box

        // Bottom Left Corner of SCREEN! (already like that in unity)
        int topLeftX = 10;

        // Relative to top left coord.
        int bx = WASDMovementInputs.InputSize();
        int bx2 = bx / 2;

        // Center of WASD box in Screen COordinates, absolute position
        int cx = topLeftX + bx2, cy = topLeftX + bx2;

        // Distance from center in TOUCHSCREEN coordinates
        float dx = pos.x - cx, dy = pos.y - cy;

        float rx, ry; // ratio x and y

        // A touch counts when each offset is within bx of the centre, so the accepted square is
        // 2*bx wide.
        if (Math.Abs(dx) <= bx && Math.Abs(dy) <= bx)
        {
            TouchInMoveBox = true;
            MoveBoxTicks = 5;

            // Inside! Set keypressed function
            rx = 2 * dx / (bx / 2);
            // Example: bx 100 and dx 25 give rx = 50 / 50 = 1.0. D then gets 0.5, because sideways
            // values are halved by rewound. A dy of 25 gives W 1.0. Offsets up to bx give values
            // up to 4.
            ry = 2 * dy / (bx / 2);
            float rewound = 0.5f;

            SetPercent(KeyCode.W.GetHashCode(), Math.Max(ry, 0f));
            SetPercent(KeyCode.A.GetHashCode(), Math.Max(-rx * rewound, 0f));
            SetPercent(KeyCode.S.GetHashCode(), Math.Max(-ry, 0f));
            SetPercent(KeyCode.D.GetHashCode(), Math.Max(rx * rewound, 0f));

            // Space follows the forward push, so pushing forward also presses Space.
            SetPercent(KeyCode.Space.GetHashCode(), Math.Max(ry, 0));
        }

        bx = WASDMovementInputs.FireButtonSize();
        bx2 = bx / 2;

        // The fire button's centre is inset from the right edge by the same 10 pixel margin.
        cx = Screen.width - topLeftX - bx2;
        cy = topLeftX + bx2;

        // Distance from center in TOUCHSCREEN coordinates
        dx = pos.x - cx;
        dy = pos.y - cy;

        // The accepted half-width is two thirds of the button size, in integer arithmetic: a size
        // of 90 gives 60.
        if (Math.Abs(dx) <= (bx*2/3) && Math.Abs(dy) <= (bx * 2/3))
        {
            TouchInFireBox = true;

            SetPercent(KeyCode.Space.GetHashCode(), 1f);
        }
    }

    public void SetPercent(int codeInt, float val)
    {
        WASDMovementInputs.KeyPercent(codeInt, val);
    }

    protected override void AfterHandleTouchCommands(IList<KeyCode> tlist, IList<Vector2> touches)
    {
        if (!TouchInMoveBox)
        {
            for (int n = 0; n < mv.Length; n++)
            {
                WASDMovementInputs.KeyUp(mv[n]);
            }
        }

        // A move touch sets the ticks to 5, so the box stays active for a few batches after the
        // last touch before the keys are released.
        MoveBoxTicks--;

        if (MoveBoxTicks < 1)
        {
            TouchInMoveBox = false;
        }

        if (!TouchInFireBox)
        {
            WASDMovementInputs.KeyUp(KeyCode.Space.GetHashCode());
        }

        // Reset after every batch, so Space stays pressed only while the fire button is touched.
        TouchInFireBox = false;
    }
}

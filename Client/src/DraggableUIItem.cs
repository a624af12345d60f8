/*
 * Drags a UI item with the mouse. A press stores the start position, shifts the item by minus
 * DragItemZShift on z and starts tracking. Each Update while tracking places the item at the start
 * position plus the mouse offset since the press, scaled by 1.27. On release, OkRelease decides
 * the outcome: if it returns true, the item stays where it was dropped and the z shift is undone;
 * otherwise it snaps back to the stored start.
 */
using UnityEngine;
using Common;
using Domain;
using Domain.ClientServer;
using Services;

public class DraggableUIItem : BaseBehaviour
{
    public const float DragItemZShift = 0.05f;
    protected Vector3 startPos;
    public object dataObject;
    private bool moving = false;

    protected string origLayerName = string.Empty;

    private Vector2 startMousePos = Vector2.zero;
    private Vector2 mousePos = Vector2.zero;

    /// <summary>
    /// True begins a drag and false ends it.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            InnerOnPress();
        }
        else
        {
            InnerOnRelease();
        }
    }

    /// <summary>
    /// Clicks do nothing here; dragging runs only through OnPress.
    /// </summary>
    public override void OnClick()
    {

    }

    public virtual void InnerOnPress()
    {
        Vector3 lp = this.gameObject.transform.localPosition;
        startPos = lp;

        Vector3 mShiftPos = new Vector3(lp.x, lp.y, lp.z - DragItemZShift);
        this.gameObject.transform.localPosition = mShiftPos;

        moving = true;
        startMousePos = Input.mousePosition;
    }

    private void Update()
    {
        InnerOnUpdate();
    }

    public virtual void InnerOnUpdate()
    {
        if (!moving) return;

        mousePos = Input.mousePosition;

        // Diff from mouse moves...
        float dx = mousePos.x - startMousePos.x;
        float dy = mousePos.y - startMousePos.y;

        float startX = startPos.x, startY = startPos.y;

        // Ratio, maybe divide by 1.7630 to get width of game in real coords
        float ratio = 1.27f;
        // Example: a start x of 100 and a mouse 10 pixels to the right give newX 112.7. z is read
        // from the current position, so the press shift stays during the drag.
        float newX = startX + (dx * ratio);
        float newY = startY + (dy * ratio);

        Vector3 lp = this.gameObject.transform.localPosition;

        Vector3 mp = new Vector3(newX, newY, lp.z);
        this.gameObject.transform.localPosition = mp;
    }

    public virtual void InnerOnRelease()
    {
        moving = false;
        if (OkRelease())
        {
            Vector3 lp = this.gameObject.transform.localPosition;
            this.gameObject.transform.localPosition = new Vector3(lp.x, lp.y, lp.z + DragItemZShift);
            return;
        }

        // startPos is the position before the z shift, so the snap-back also restores z.
        this.gameObject.transform.localPosition = startPos;
    }

    /// <summary>
    /// Returns false here, so without an override every drop snaps back.
    /// </summary>
    public virtual bool OkRelease()
    {
        return false;
    }
}

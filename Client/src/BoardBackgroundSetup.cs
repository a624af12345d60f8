/*
 * When started, stretches the GameBG object so that its projected on-screen rectangle fills the
 * whole screen.
 */
using Domain;
using UnityEngine;

public class BoardBackgroundSetup : BaseBehaviour
{
    private void Start()
    {
        GameObject go = GameObjectUtils.FindSingleton("GameBG");
        if (go == null)
        {
            return;
        }

        float width = Screen.width;
        float height = Screen.height;

        if (go.GetComponent<Renderer>() == null || go.GetComponent<Renderer>().material == null)    
        {
            return;
        }

        Rect r = BoundsToScreenRect(go.GetComponent<Renderer>().bounds);

        // Each scale is the screen size divided by the projected size: a 1080-pixel screen and a
        // 540-pixel projection give 2. The height scale goes on the z axis.
        float hScale = 1f * height / r.height;
        float wScale = 1f * width / r.width;

        go.transform.localScale = new Vector3(wScale, 1, hScale);
    }

    public Rect BoundsToScreenRect(Bounds bounds)
    {
        // Projects the top-left and bottom-right corners, then flips y so the rect's origin is at
        // the top of the screen.
        var v3Center = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
        var v3Extents = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));

        return new Rect(v3Center.x, ScreenInfo.height - v3Center.y, v3Extents.x - v3Center.x, v3Center.y - v3Extents.y);   
    }
}

/*
 * Screen-space helpers that map between screen fractions, pixel rectangles and world positions
 * through named cameras. Every projection goes through GetCamera, which finds the singleton object
 * named after the camera plus "Camera". MoveToScreenPercent places an object using
 * GetPosFromScreenPercent, and SetApparentSize rescales it from the pixel rectangle
 * BoundsToScreenRect measures.
 */
using Domain;
using UnityEngine;

public class ObjScreenUtils
{
    public static float ScreenZDepth = 0f;
    public static float BoardZDepth = 0f;
    public static float CellZDepth = 0f;
    public static float PieceZDepth = 0f;
    public static float HUDZDepth = 0f;

    public static Vector3 GetPosFromScreenPercent(GameState gs, GameObject go, double xpct, double ypct, string cameraName = "")
    {
        if (go == null)
        {
            return Vector3.zero;
        }

        // Fractions scale to pixels from the bottom-left corner, as ScreenToWorldPoint expects;
        // 0.5 and 0.25 on 1920x1080 give (960, 270).
        int clientx = (int)(xpct * Screen.width);
        int clientfromtop = (int)(ypct * Screen.height);

        Vector3 screenposold = go.transform.localPosition;

        Camera cam = GetCamera(cameraName);
        if (cam == null)
        {
            return new Vector3(0, 0, 0);
        }

        Vector3 screenposnew = cam.transform.localPosition;
        // The local z difference between object and camera becomes the distance in front of the
        // camera for the new world point.
        float z = screenposold.z - screenposnew.z;
        Vector3 screenpos = cam.ScreenToWorldPoint(new Vector3(clientx, clientfromtop, z));

        return screenpos;
    }


    public static void MoveToScreenPercent(GameState gs, GameObject go, double xpct, double ypct)
    {
        if (go == null)
        {
            return;
        }

        // Uses the default Main camera.
        Vector3 pos = GetPosFromScreenPercent(gs, go, xpct, ypct);

        go.transform.position = pos;
    }

    public static void SetApparentSize(GameState gs, GameObject go, float dx, float dy, string cameraName)
    {
        // Requires a Renderer on go; target sizes below 0.001 are ignored.
        if (gs == null || go == null || dx < 0.001f || dy < 0.001f)
        {
            return;
        }

        Rect r = BoundsToScreenRect(go.GetComponent<Renderer>().bounds, cameraName);
        float scaley = (go.transform.localScale.z * dy / r.height);
        // Scale changes by the ratio of target to current pixel size. With localScale.x 2, a
        // current width of 100 px and dx 50, x becomes 1; z follows dy over the height, and y is
        // reset to 1.
        float scalex = (go.transform.localScale.x * dx / r.width);
        go.transform.localScale = new Vector3(scalex, 1, scaley);
    }

    /// <summary>
    /// Creates a Screen Rect from a world space Bounds. 
    /// <para>Note: The Y value in Unity and GUI is swapped. The Rect.xMin and Bounds.min.x will point to the same relative position in Unity and GUI.</para> 
    /// </summary> 
    public static Rect BoundsToScreenRect(Bounds bounds, string cameraName)
    {
        // Get mesh origin and farthest extent (this works best with simple convex meshes) 
        Camera theCamera = GetCamera(cameraName);

        if (theCamera != null)
        {
            // Projects the top-left and bottom-right corners at world z 0, then flips y with
            // ScreenInfo.height so the rect's origin is at the top-left. E.g. corners at screen y
            // 700 and 500 on a 1080-high screen give y 380 and height 200.
            Vector3 lbmin = theCamera.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
            Vector3 rbmax = theCamera.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
            return new Rect(lbmin.x, ScreenInfo.height - lbmin.y, rbmax.x - lbmin.x, lbmin.y - rbmax.y);
        }
        else
        {
            // Without the camera, a 10x10 rect at the origin is returned.
            return new Rect(0, 0, 10, 10);
        }
    }

    public static Camera GetCamera(string name = "")
    {
        if (string.IsNullOrEmpty(name))
        {
            name = "Main";
        }

        // An empty name maps to MainCamera; the culling, HDR and MSAA settings below are reapplied
        // on every lookup.
        Camera cam = GameObjectUtils.GetComponentNamed<Camera>(GameObjectUtils.FindSingleton(name + "Camera"));
        if (cam != null)
        {
            cam.useOcclusionCulling = true;
            cam.allowHDR = false;
            cam.allowMSAA = false;
        }

        return cam;
    }
}

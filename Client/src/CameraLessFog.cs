using UnityEngine;
using Domain;

// Place on each camera we want render faster on
// Current it is camera front and camera back-ish bottom portions.
public class CameraLessFog : BaseBehaviour
{
    public float oldDensity = 0.01f;

    public float fogDiv = 8f;

    public void OnPreRender()
    {
        // Saves the exact density so it comes back without rounding drift.
        oldDensity = RenderSettings.fogDensity;
        RenderSettings.fogDensity /= fogDiv;
    }
    public void OnPostRender()
    {
        RenderSettings.fogDensity = oldDensity;
    }
}

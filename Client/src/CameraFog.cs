using UnityEngine;
using Domain;

// Place on each camera we want to turn the fog off on
// This way the skybox won't have the camera fog on it.

// People are talking about tricking the skybox into thinking
// the zFar is closer to the camera, and thus won't have
// the skybox get faded out by the fog.  This wont' work
// because we need one of the cameras to be zFar far away
// so it can see the skybox.  We can't have two different
// cameras at the same location because eventually we'll
// get z-fighting where some of the time they are fully written
// and other times they aren't (depending on position).

// These are also doing an approximation, since calling fog
// off for a few objects means we also need to recalculate the
// Vertex Lit shaders being used.
public class CameraFog : BaseBehaviour
{
    public bool oldFog = false;

    public float densityDiv = 4.0f;

    /// <summary>
    /// Fog is changed only for this camera's render; OnPostRender restores the flag and density.
    /// </summary>
    public void OnPreRender()
    {
        oldFog = RenderSettings.fog;
        RenderSettings.fog = RpgClientSetupOverride.UseFog;

        if (UnityZoneGenService.GeneratingZone)
        {
            RenderSettings.fog = false;
        }
        // Divides density by densityDiv, which must not be 0. OnPostRender multiplies it back, so
        // float rounding can drift slightly over many frames.
        RenderSettings.fogDensity /= densityDiv;
    }
    public void OnPostRender()
    {
        // Restores the value saved in OnPreRender, so both callbacks must run in pairs.
        RenderSettings.fog = oldFog;
        RenderSettings.fogDensity *= densityDiv;
    }
}

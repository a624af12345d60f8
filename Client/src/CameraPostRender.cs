/*
 * Invokes Callback once after the next camera render, then clears it.
 */
using UnityEngine;
using Domain;

public class CameraPostRender : BaseBehaviour
{
    public GameStateObjectDelegate Callback;

    void OnPostRender()
    {
        if (Callback != null)
        {
            Callback(gs, this);
            Callback = null;
        }
    }
}

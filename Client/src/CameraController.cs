/*
 * Moves every camera named in CameraList to one position and turns it toward a target point. Each
 * GameObject found by name is cached in a static dictionary, so later moves skip the lookup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain;

public class CameraController
{
    public const string MainCameraName = "MainCamera";
    public const string FarCameraName = "FarCamera";
    // Put other cameras here when you've added them

    public const int GlobalFogCount = 0;

    public static string[] CameraList = new string[] { MainCameraName };

    /// <summary>
    /// Maps a camera name to its object. It is created on the first MoveCamera call. An entry is
    /// looked up again whenever its stored object compares equal to null.
    /// </summary>
    private static IDictionary<string, GameObject> _cameras;

    public static void MoveCamera(Vector3 pos, Vector3 lookAt)
    {
        if (CameraList == null) { return; }
        if (_cameras == null)
        {
            _cameras = new Dictionary<string, GameObject>();
        }
        for (int i = 0; i < CameraList.Length; i++)
        {
            string camera = CameraList[i];
            GameObject go = null;
            if (_cameras.ContainsKey(camera))
            {
                go = _cameras[camera];
            }
            if (go == null)
            {
                go = GameObjectUtils.FindSingleton(camera);
                // A camera that is not found is skipped without caching, so it is searched for
                // again on the next call.
                if (go == null) { continue; }
                _cameras[camera] = go;
            }

            // Move camera
            go.transform.localPosition = pos;
            go.transform.LookAt(lookAt);
        }
    }
}

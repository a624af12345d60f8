/*
 * Download callback that replaces one material slot on a game object's renderer with a loaded
 * material. The caller passes an AsyncLoadMaterial as data to name the object and slot, and any
 * missing piece leaves the renderer unchanged.
 */
using UnityEngine;
using Domain;
using Domain.ClientServer;
using Common;

public class AsyncLoadMaterial
{
    public GameObject gameObject;
    public int materialIndex;
    public Shader shader = null;
    
    public static void OnDownloadHandler(GameState gs, string url, object obj, object data)
    {
        if (gs == null || string.IsNullOrEmpty(url)) return;
        AsyncLoadMaterial aso = data as AsyncLoadMaterial;
        if (aso == null) return;

        if (aso.gameObject == null) return;

        Material mat = obj as Material;
        if (mat == null) return;

        Renderer rr = aso.gameObject.GetComponent<Renderer>();
        if (rr == null) return;

        // Renderer.materials hands back an array, so the slot is changed in it and the array is
        // assigned back.
        Material[] mats = rr.materials;
        if (mats == null || mats.Length <= aso.materialIndex) return;
        mats[aso.materialIndex] = mat;

        rr.materials = mats;
    }
}

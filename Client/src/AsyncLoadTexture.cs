/*
 * Download callback that puts a loaded texture into one material slot of a game object's renderer.
 * The loaded object may be a Texture or a Material; for a Material, its main texture is used. The
 * slot's material is rebuilt as a new Material before the texture and a 0.5001 cutoff are set. The
 * array is then assigned back to the renderer.
 */
using UnityEngine;
using Domain;
using Domain.ClientServer;
using Common;

public class AsyncLoadTexture
{
    public GameObject gameObject;
    public Shader shader;
    public int materialIndex;

    public static void OnDownloadHandler(GameState gs, string url, object obj, object data)
    {
        if (gs == null || string.IsNullOrEmpty(url)) return;
        AsyncLoadTexture aso = data as AsyncLoadTexture;
        if (aso == null) return;

        Material mat = obj as Material;
        Texture tex = obj as Texture;

        // Anything other than a Texture or a Material ends here.
        if (mat == null && tex == null) return;
        if (tex == null && mat != null)
        {
            tex = mat.mainTexture;
        }

        if (tex == null) return;

        if (aso.gameObject == null) return;

        Renderer rr = aso.gameObject.GetComponent<Renderer>();
        if (rr == null || rr.materials == null)
        {
            return;
        }

        Material[] mats = rr.materials;

        // Got this error in a weird case...and this was the only way to fix, worked
        if (rr != null && rr.materials != null && mats.Length > aso.materialIndex)
        {
            // The edits go to a new Material built from the slot's current one, not to the
            // material the slot held before.
            mats[aso.materialIndex] = new Material(mats[aso.materialIndex]);

            mats[aso.materialIndex].mainTexture = tex;
            mats[aso.materialIndex].EnableKeyword("_Cutoff");
            mats[aso.materialIndex].SetFloat("_Cutoff", 0.5001f);
        }
        rr.materials = mats;
    }
}

/*
 * Static material helpers that switch a material to alpha blending or set its alpha or cutoff.
 * Each one returns at once on a null material.
 */
using UnityEngine;

public class MaterialUtils
{
    public MaterialUtils()
    {
    }

    public static void SetToFadeOut(Material mat)
    {
        if (mat == null) return;

        mat.SetFloat("_Mode", 3);
        mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        // Depth writes are off so that blended surfaces don't hide what lies behind them.
        mat.SetInt("_ZWrite", 0);
        mat.DisableKeyword("_ALPHATEST_ON");
        mat.EnableKeyword("_ALPHABLEND_ON");
        mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        // The transparent queue draws after opaque geometry.
        mat.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
    }

    /// <summary>
    /// Same blend, depth and keyword setup as SetToFadeOut, but _Mode is left as it is.
    /// </summary>
    public static void SetCutoffToFadeOut(Material mat)
    {
        if (mat == null) return;
        
        mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        mat.SetInt("_ZWrite", 0);
        mat.DisableKeyword("_ALPHATEST_ON");
        mat.EnableKeyword("_ALPHABLEND_ON");
        mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        mat.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
    }

    public static void SetAlpha(Material mat, float alpha)
    {
        if (mat == null) return;

        // Only alpha is replaced; the r, g and b of _Color are kept.
        Color mc = mat.GetColor("_Color");
        Color nc = new Color(mc.r, mc.g, mc.b, alpha);
        mat.SetColor("_Color", nc);
    }

    public static void SetCutoff(Material mat, float cutoff)
    {
        if (mat == null) return;

        mat.SetFloat("_Cutoff", cutoff);
    }
}

/*
 * Rendering helpers in four groups. Alpha fades run through an AlphaTween on an object or its
 * whole hierarchy, and Resources textures are loaded onto a renderer through a name-keyed cache. A
 * procedural material yields seeded diffuse and normal textures, copied into readable Texture2D
 * objects. Each material's shader can be rebound to the one Shader.Find returns for its name. All
 * randomness in texture generation flows from the caller's seed, through the material's RandomSeed
 * and the seeds for each perturbation step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services;
using UnityEngine;
using Object = System.Object;

public class RenderUtils
{
    public const string RenderObjectName = "RenderObject";
    /// <summary>
    /// Filled by LoadResourceTexture and never emptied here; keys are resource names.
    /// </summary>
    private static IDictionary<string, Texture> _resourceTextureCache = new Dictionary<string, Texture>();

    public const string DefaultTextureShader = "Transparent/Diffuse";
    public const string FlatTextureShader = "Unlit/Transparent Colored";

    public static void FadeInRecursive(GameObject go, float time, GameStateObjectDelegate handler = null)
    {
        if (go == null)
        {
            return;
        }

        // Only the root receives the handler; children fade over the same time without it.
        FadeIn(go, time, handler);

        foreach (Transform child in go.transform)
        {
            FadeInRecursive(child.gameObject, time);
        }
    }

    public static void FadeIn(GameObject go, float time, GameStateObjectDelegate handler = null)
    {
        if (go == null)
        {
            return;
        }

        AlphaTween at = go.GetComponent<AlphaTween>();
        if (at != null)
        {
            // An existing tween is restarted from alpha 0 to 1 with false as its fourth argument,
            // while a newly added tween gets true.
            at.SetData(0, 1, time, false, handler);
        }
        else
        {
            at = go.AddComponent<AlphaTween>();
            at.SetData(0, 1, time, true, handler);
        }
    }

    public static void FadeOutRecursive(GameObject go, float time, GameStateObjectDelegate handler = null)
    {
        if (go == null)
        {
            return;
        }

        FadeOut(go, time, handler);

        foreach (Transform child in go.transform)
        {
            FadeOutRecursive(child.gameObject, time);
        }
    }

    public static void FadeOut(GameObject go, float time, GameStateObjectDelegate handler = null)
    {
        if (go == null)
        {
            return;
        }

        AlphaTween at = go.GetComponent<AlphaTween>();
        if (at != null)
        {
            // Same pattern as FadeIn, running alpha from 1 down to 0.
            at.SetData(1, 0, time, false, handler);
        }
        else
        {
            at = go.AddComponent<AlphaTween>();
            at.SetData(1, 0, time, true, handler);
        }
    }

    public static bool LoadResourceTexture(GameObject go, string name)
    {
        if (String.IsNullOrEmpty(name) ||
            go == null ||
            go.GetComponent<Renderer>() == null)
        {
            return false;
        }

        Texture origTex = null;

        // A cache hit skips Resources.Load. A loaded texture is cached only after it is applied,
        // so a name that loads nothing is tried again on every call.
        if (_resourceTextureCache != null && _resourceTextureCache.ContainsKey(name))
        {
            origTex = _resourceTextureCache[name];
        }
        else
        {
            origTex = (Resources.Load(name) as Texture);
        }

        if (origTex == null)
        {
            return false;
        }

        // Filtering settings are reapplied each time, cached textures included.
        SetupTexture(origTex);

        if (go.GetComponent<Renderer>().material == null)
        {
            go.GetComponent<Renderer>().material = new Material(Shader.Find(DefaultTextureShader));
        }

        // The shader and an opaque white tint are forced even on an existing material, replacing
        // what it had.
        go.GetComponent<Renderer>().material.shader = Shader.Find(DefaultTextureShader);
        go.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);

        go.GetComponent<Renderer>().material.mainTexture = origTex;
        _resourceTextureCache[name] = origTex;

        return true;
    }

    public static void SetupTexture(Texture tex)
    {
        if (tex == null)
        {
            return;
        }

        // A negative bias favours finer mip levels, giving sharper sampling; bilinear filtering is
        // used with anisotropic filtering off.
        tex.mipMapBias = -.5f;
        tex.filterMode = FilterMode.Bilinear;
        tex.anisoLevel = 0;
    }

    /// <summary>
    /// Generates the diffuse and normal textures of a procedural material.
    /// </summary>
    public static Texture2D[] GenerateProceduralTexture(GameState gs, ProceduralMaterial pm, TextureType baseType, TextureType currType, int seed)
    {
        // Null inputs give an empty array. Otherwise the result has two entries, diffuse then
        // normal, and either may be null when no matching texture was generated.
        if (gs == null || pm == null)
        {
            return new Texture2D[0];
        }

        MyRandom r = new MyRandom(seed);

        // The seeded generator supplies this value first; the tint below uses the raw seed, and
        // the next two draws seed the base and current texture-type steps, so the order of these
        // calls fixes the result.
        pm.SetInt("RandomSeed", MathUtils.IntRange(0, 9999, r));

        pm.color = PerturbColor(pm.color, seed);
        // Set the procedural material properties.

        PerturbProceduralMaterial(gs, pm, baseType, r.Next());
        PerturbProceduralMaterial(gs, pm, currType, r.Next());

        // Readability is set around the rebuild so that ConvertProceduralTextureToTexture2D can
        // read the generated pixels.
        pm.isReadable = true;
        pm.RebuildTexturesImmediately();
        pm.isReadable = true;

        ProceduralTexture[] rettexarray = new ProceduralTexture[2];

        Texture[] pTex = pm.GetGeneratedTextures();
        pm.isReadable = true;

        if (pTex != null)
        {
            string pmname = pm.name.Replace(" (Clone)", string.Empty);
            pmname = pmname.Replace(" (Instance)", string.Empty);

            for (int i = 0; i < pTex.Length; i++)
            {
                ProceduralTexture ptex = pTex[i] as ProceduralTexture;

                if (ptex == null) { continue; }

                // Slots are picked by substring of the texture name. If several textures match,
                // the last one wins, and a name with both markers fills both slots.
                if (ptex.name.IndexOf("_Diffuse") >= 0)
                {
                    rettexarray[0] = ptex;
                }

                if (ptex.name.IndexOf("_Normal") >= 0)
                {
                    rettexarray[1] = ptex;
                }
            }
        }

        if (rettexarray == null)
        {
            return new Texture2D[0];
        }

        Texture2D[] rettex2d = new Texture2D[rettexarray.Length];

        for (int i = 0; i < rettexarray.Length; i++)
        {
            rettex2d[i] = ConvertProceduralTextureToTexture2D(pm, rettexarray[i]);
        }

        return rettex2d;
    }

    public static Texture2D ConvertProceduralTextureToTexture2D(ProceduralMaterial pm, ProceduralTexture ptex)
    {
        if (ptex == null || pm == null)
        {
            return null;
        }

        // Copies the pixels into a new RGBA32 texture with mipmaps; Apply uploads them and
        // rebuilds the mip levels.
        Texture2D normaltex2d = new Texture2D(ptex.width, ptex.height, TextureFormat.RGBA32, true);
        pm.isReadable = true;
        Color32[] colors = ptex.GetPixels32(0, 0, ptex.width, ptex.height);

        normaltex2d.SetPixels32(colors);
        normaltex2d.Apply();

        return normaltex2d;
    }

    private static void PerturbProceduralMaterial(GameState gs, ProceduralMaterial pm, TextureType tt, int seed)
    {
        if (gs == null || pm == null || tt == null)
        {
            return;
        }

        MyRandom r = new MyRandom(seed);

        // Each space-separated name here gets a fresh random color, and each name in ScaledColors
        // gets its current color scaled. Every name draws its own seed from r in turn, so
        // reordering entries changes the results.
        if (!String.IsNullOrEmpty(tt.NonGrayColors))
        {
            string[] vals = tt.NonGrayColors.Split(' ');
            for (int i = 0; i < vals.Length; i++)
            {
                pm.SetProceduralColor(vals[i], MakeNonGrayColor(pm.GetProceduralColor(vals[i]), r.Next()));
            }
        }

        if (!String.IsNullOrEmpty(tt.ScaledColors))
        {
            string[] vals = tt.ScaledColors.Split(' ');
            for (int i = 0; i < vals.Length; i++)
            {
                pm.SetProceduralColor(vals[i], PerturbColor(pm.GetProceduralColor(vals[i]), r.Next()));
            }
        }

        if (tt.FloatParams != null)
        {
            foreach (TextureParam tp in tt.FloatParams)
            {
                if (String.IsNullOrEmpty(tp.Name))
                {
                    continue;
                }

                // Integer params truncate MinVal and MaxVal toward zero before the draw; MinVal
                // 1.7 and MaxVal 4.9 draw from IntRange(1, 4).
                if (tp.IsInteger)
                {
                    pm.SetProceduralFloat(tp.Name, (float)MathUtils.IntRange((int)tp.MinVal, (int)tp.MaxVal, r));
                }
                else
                {
                    pm.SetProceduralFloat(tp.Name, (float)MathUtils.FloatRange(tp.MinVal, tp.MaxVal, r));
                }
            }
        }
    }

    private static Color MakeNonGrayColor(Color c, int seed)
    {
        MyRandom r = new MyRandom(seed);
        // The three channels are independent draws between 0 and 1; alpha is 1 because the
        // three-argument constructor is used.
        float r1 = (float)MathUtils.FloatRange(0, 1, r);
        float g1 = (float)MathUtils.FloatRange(0, 1, r);
        float b1 = (float)MathUtils.FloatRange(0, 1, r);

        Color c2 = new Color(r1, g1, b1);
        return c2;
    }


    private static Color PerturbColor(Color c, int seed, float mult = 1f)
    {
        MyRandom r = new MyRandom(seed);
        float range = .1f;
        // One factor between 0.9 and 1.1 scales every channel, keeping the hue. With m 1.05 and
        // mult 1, (0.4, 0.2, 0.6) becomes (0.42, 0.21, 0.63), and alpha becomes 1.
        float m = (float)MathUtils.FloatRange(1 - range, 1 + range, r);
        float r1 = c.r * m * mult;
        float g1 = c.g * m * mult;
        float b1 = c.b * m * mult;

        Color c2 = new Color(r1, g1, b1);
        return c2;
    }

    /// <summary>
    /// Replaces shaders to improve compatibility.
    /// </summary>
    public static void ReplaceShaders(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        Renderer r = obj.GetComponent<Renderer>();
        // A renderer that is not a BillboardRenderer casts to null and is ignored by this call.
        ReplaceBillboardShader(r as BillboardRenderer);
        if (r != null)
        {
            Material[] mats = r.materials;
            bool foundunityshader = false;
            for (int m = 0; m < mats.Length; m++)
            {
                // The call sits left of the || so that every material is processed even after one
                // has matched.
                foundunityshader = ReplaceMaterialShader(mats[m]) || foundunityshader;
            }

            if (foundunityshader)
            {
                r.materials = mats;
            }
        }

        // Recurses into every child whether or not this object has a renderer.
        foreach (Transform child in obj.transform)
        {
            ReplaceShaders(child.gameObject);
        }
    }

    public static bool ReplaceBillboardShader(BillboardRenderer br)
    {
        if (br == null || br.billboard == null || br.billboard.material == null)
        {
            return false;
        }

        Material m = br.billboard.material;
        if (ReplaceMaterialShader(m))
        {
            br.billboard.material = m;
            return true;
        }
        return false;
    }

    public static bool ReplaceMaterialShader(Material mat)
    {
        if (mat == null) { return false; }

        Shader s = mat.shader;
        if (s == null)
        {
            return false;
        }

        // Rebinds the material to whatever shader Shader.Find returns for the same name. It
        // reports true only when that lookup gives a different object, and false when the name is
        // not found or already matches.
        Shader newShader = Shader.Find(s.name);
        if (newShader == null || newShader == s)
        {
            return false;
        }
        mat.shader = newShader;
        return true;
    }
}

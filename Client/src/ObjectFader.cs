/*
 * Fades an object's renderer toward TargetAlpha at a rate of 1/FadeTime per second. While fading,
 * it swaps to per-object material copies, and at full alpha it restores the original shared
 * materials. SetTargetAlpha sets the goal, Update steps CurrAlpha toward it, and SetObjectAlphas
 * applies the value. When alpha and target both reach zero, the object is passed to
 * ObjectVisibilityService.SetInactive.
 */
using Domain;
using UnityEngine;

public class ObjectFader : BaseBehaviour
{
    public const int UsingSharedMaterial = 1;
    public const int UsingInstancedMaterial = 2;
    public const float BaseFadeDistance = 60f;
    public const float FadeTime = 0.5f;

    public static int MatsMade = 0;

    public int MaterialState = UsingSharedMaterial;
    public float TargetAlpha = 1.0f;
    public float CurrAlpha = 1.0f;

    public float FadeDistMult = 1.0f;
    public bool CanFade = true;

    public int x, y;

    /// <summary>
    /// Lets the opaque case skip reassigning the shared materials when they are already in place.
    /// </summary>
    float lastAlpha = 1f;

    Material[] _startMaterials;
    Material[] _instMats;
    float[] _startModes;

    protected Renderer rend;

    void Start()
    {
        SetupInstancedMaterials();
        // An object created with a target of zero or less is hidden at once instead of fading out.
        if (TargetAlpha <= 0f)
        {
            TargetAlpha = 0f;
            CurrAlpha = 0f;
            SetObjectAlphas(0f);
        }
    }

    void SetupInstancedMaterials()
    {
        if (!CanFade) return;
        // The material copies are made once, and later calls reuse them.
        if (_instMats != null) return;
        Renderer r = GetRenderer();
        if (r == null) return;
        _startMaterials = r.sharedMaterials;
        _instMats = new Material[_startMaterials.Length];
        _startModes = new float[_startMaterials.Length];
        for (int i = 0; i < _startMaterials.Length; i++)
        {
            _instMats[i] = new Material(_startMaterials[i]);
            _startModes[i] = _instMats[i].GetFloat("_Mode");
            MaterialUtils.SetToFadeOut(_instMats[i]);
        }
    }

    public void SetTargetAlpha(float alpha)
    {
        alpha = Domain.MathUtils.Clamp(0f, alpha, 1f);
        // Only the end values are handled. Fading out starts from the current alpha, and fading in
        // restarts from 0, or jumps straight to 1 when CanFade is false.
        if (alpha == 0f)
        {
            TargetAlpha = 0f;
            SetObjectAlphas(CurrAlpha);
        }
        else if (alpha == 1f)
        {
            TargetAlpha = 1f;
            if (!CanFade)
            {
                CurrAlpha = 1f;
            }
            else
            {
                CurrAlpha = 0f;
            }
            SetObjectAlphas(CurrAlpha);
        }
    }

    public void SetObjectAlphas(float alpha)
    {
        alpha = Domain.MathUtils.Clamp(0f, alpha, 1f);
        if (!CanFade)
        {
            // Objects that cannot fade snap: any alpha below 1 becomes 0 and the object goes
            // inactive.
            if (alpha < 1f) alpha = 0f;
            if (gs != null && gs.fact != null)
            {
                ObjectVisibilityService ov = gs.fact.GetInstance<ObjectVisibilityService>();
                if (alpha == 0f) ov.SetInactive(this);
            }
            return;
        }
        CurrAlpha = alpha;
        if (gameObject == null) return;
        // The object is made inactive only once the fade has actually reached a target of zero.
        if (CurrAlpha <= 0f && TargetAlpha <= 0f)
        {
            if (gs != null && gs.fact != null)
            {
                ObjectVisibilityService ov = gs.fact.GetInstance<ObjectVisibilityService>();
                if (ov != null) ov.SetInactive(this);
            }
            return;
        }
        SetupInstancedMaterials();
        Renderer r = GetRenderer();

        if (r == null) return;
        if (alpha == 1f)
        {
			if (lastAlpha == 1f) return;
            // At full alpha the original shared materials come back, so visible objects render
            // with their normal assets.
            r.sharedMaterials = _startMaterials;
			lastAlpha = 1f;
        }
        else
        {
            for (int i = 0; i < _instMats.Length; i++)
            {
                MaterialUtils.SetAlpha(_instMats[i], alpha);
            }
            r.sharedMaterials = _instMats;
			lastAlpha = alpha;
        }
    }

    protected Renderer GetRenderer()
    {
        if (rend != null) return rend;
        rend = GameObjectUtils.GetRenderer(gameObject);
        return rend;
    }

    void Update()
    {
        if (TargetAlpha == CurrAlpha) return;
        float dt = Time.deltaTime;
        // Capping dt limits a long frame to a 0.2 alpha step (0.1/0.5). At 60 fps each step is
        // about 0.033, so a full fade takes half a second.
        if (dt > 0.1f) dt = 0.1f;
        if (TargetAlpha < CurrAlpha)
        {
            CurrAlpha -= dt / FadeTime;
            if (CurrAlpha < TargetAlpha) CurrAlpha = TargetAlpha;
        }
        else if (TargetAlpha > CurrAlpha)
        {
            CurrAlpha += dt / FadeTime;
            if (CurrAlpha > TargetAlpha) CurrAlpha = TargetAlpha;
        }
        CurrAlpha = Domain.MathUtils.Clamp(0f, CurrAlpha, 1f);
        SetObjectAlphas(CurrAlpha);
    }
}

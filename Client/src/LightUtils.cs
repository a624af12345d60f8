/*
 * Works out a named lighting value for the current zone, as a float or as a color, by blending the
 * base zone type's value with the same property on each zone override. Both GetOverride methods
 * first resolve the base ZoneType. They then sum the override scales, multiply by
 * gs.zd.OverrideLightScale and cap the total at 1 to get the override share. The base value is
 * weighted by one minus that share, and each override's value is added, weighted by its own scale
 * and the share. The blend is then multiplied by a random factor drawn from a MyRandom seeded with
 * seed; for colors, GetPerturbedColor applies it to each channel.
 */
using Domain;
using Domain.Rpg;
using UnityEngine;

public class LightUtils
{
    public static float GetOverrideFloat(GameState gs, string name, float delta = 0f, int seed = 0)
    {
        float modifier = 1f;

        // A result of 1 is the fallback for missing inputs, for a missing zone type, and for a
        // value that is absent or does not parse.
        if (gs == null || gs.zd == null || string.IsNullOrEmpty(name)) return modifier;
        RpgGameData rd = gs.data as RpgGameData;
        if (rd == null) return modifier;

        ZoneType lo = null;

        // A positive CurrentZoneTypeId that resolves takes priority, and ZoneTypeId is the
        // fallback.
        if (gs.zone.CurrentZoneTypeId > 0) lo = rd.Get<ZoneType>(gs.zone.CurrentZoneTypeId);
        if (lo == null) lo = rd.Get<ZoneType>(gs.zone.ZoneTypeId);
        if (lo == null) return modifier;

        //calculate additional
        float additionalLight = 0f;
        if (gs.zone.Overrides != null)
        {
            foreach (ZoneOverride zo in gs.zone.Overrides)
            {
                ZoneType zt = rd.Get<ZoneType>(zo.ZoneTypeId);
                if (zt == null) continue;
                additionalLight += zo.Scale;
            }
        }
        additionalLight *= gs.zd.OverrideLightScale;
        // Overrides whose zone type does not resolve add nothing to the share. Example: scales 0.7
        // and 0.6 at OverrideLightScale 1 sum to 1.3, which is capped to 1, so the base value
        // drops out entirely.
        if (additionalLight > 1f) additionalLight = 1f;

        float normalDayLightScale = 1 - additionalLight;

        object alo = DomainUtils.GetObjectValue(lo, name);
        if (alo == null) return modifier;
        float retVal = 0f;
        // Any property whose ToString parses as a float is accepted.
        if (!float.TryParse(alo.ToString(), out retVal)) return modifier;

        // With no override list, the parsed value is returned as is, without the random factor.
        if (gs.zone.Overrides == null) return retVal;

        //normal
        retVal *= normalDayLightScale;

        //override
        foreach (ZoneOverride zo in gs.zone.Overrides)
        {
            ZoneType zt = rd.Get<ZoneType>(zo.ZoneTypeId);
            if (zt == null) continue;
            object num = DomainUtils.GetObjectValue(zt, name);
            if (num != null)
            {
                float numVal = 0f;
                if (float.TryParse(num.ToString(), out numVal))
                {
                    // Example: base 10, with overrides of scale 0.3 and 0.5 holding 20 and 5,
                    // gives a share of 0.8, so 10*0.2 + 20*0.3*0.8 + 5*0.5*0.8 = 8.8.
                    retVal += numVal * zo.Scale * additionalLight;
                }
            }
        }

        MyRandom rand = new MyRandom(seed);
        retVal *= (float)MathUtils.FloatRange(1 - delta, 1 + delta, rand);

        return retVal;
    }

    /// <summary>
    /// Runs the same blend on a MyColorF property, returning the default Color (all zero) on any
    /// missing input.
    /// </summary>
    public static Color GetOverrideColor(GameState gs, string name, float delta = 0f, int seed = 0)
    {
        if (gs == null || gs.zd == null || string.IsNullOrEmpty(name)) return new Color();
        RpgGameData rd = gs.data as RpgGameData;
        if (rd == null) return new Color();

        ZoneType lo = null;

        if (gs.zone.CurrentZoneTypeId > 0) lo = rd.Get<ZoneType>(gs.zone.CurrentZoneTypeId);
        if (lo == null) lo = rd.Get<ZoneType>(gs.zone.ZoneTypeId);
        if (lo == null) return new Color();

        //calculate additional
        float additionalLight = 0f;
        if (gs.zone.Overrides != null)
        {
            foreach (ZoneOverride zo in gs.zone.Overrides)
            {
                ZoneType zt = rd.Get<ZoneType>(zo.ZoneTypeId);
                if (zt == null) continue;
                additionalLight += zo.Scale;
            }
        }
        // As in GetOverrideFloat, gs.zd is checked for null before this.
        additionalLight *= gs.zd.OverrideLightScale;
        if (additionalLight > 1f) additionalLight = 1f;

        float normalDayLightScale = 1 - additionalLight;

        MyColorF color = DomainUtils.GetObjectValue(lo, name) as MyColorF;
        if (color == null) return new Color();

        if (gs.zone.Overrides == null) return GetPerturbedColor(color, delta, seed);

        color *= normalDayLightScale;

        foreach (ZoneOverride zo in gs.zone.Overrides)
        {
            ZoneType zt = rd.Get<ZoneType>(zo.ZoneTypeId);
            if (zt == null) continue;
            MyColorF c = DomainUtils.GetObjectValue(zt, name) as MyColorF;
            if (c != null)
            {
                color += c * zo.Scale * additionalLight;
            }
        }
        // Alpha is set to 1 after blending, whatever the weighting did to A.
        color.A = 1f;
        
        return GetPerturbedColor(color, delta, seed);
    }

    /// <summary>
    /// R, G and B each take their own draw from one MyRandom seeded with seed, in that order, and
    /// alpha is copied unchanged.
    /// </summary>
    public static Color GetPerturbedColor(MyColorF color, float delta = 0f, int seed = 0)
    {
        if (color == null) return Color.white;
        MyRandom rand = new MyRandom(seed);
        float R = color.R * (float)MathUtils.FloatRange(1 - delta, 1 + delta, rand);
        float G = color.G * (float)MathUtils.FloatRange(1 - delta, 1 + delta, rand);
        float B = color.B * (float)MathUtils.FloatRange(1 - delta, 1 + delta, rand);
        float A = color.A;
        return new Color(R, G, B, A);
    }
}

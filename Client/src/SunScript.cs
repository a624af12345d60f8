using System;
using System.Collections;
using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Day–night cycle. The last created instance is the one the static methods drive.
/// </summary>
public class SunScript : BaseBehaviour
{
    protected static SunScript _instance;

    // the following values are in float for 0-24 hours

    public const float startDawn = 5f; // begin adding lightness to sky
    public const float endDawn = 7f; // 7 means fully rendered; any further does nothing

    public const float startDusk = 17f; // 17 means starting to remove light
    public const float endDusk = 19f; // sky is fully dark at that time

    public const float dawnLength = 2f; // instead of blind subtraction, appropriate to period
    public const float midDawn = 6f; // for clarity

    public const float duskLength = 2f;
    public const float midDusk = 18f;

    public float time = 12f;


    GameObject theSun;
    Light sunLight;

    public SunScript()
    {
        _instance = this;
    }

    void Start()
    {
        SetTime(12);
    }

    /// <summary>
    /// Runs a day fast, advancing 0.03 hours per frame and wrapping at 24.
    /// </summary>
    public IEnumerator FastUpdateTime()
    {
        SetCurrentTime();
        while (true)
        {
            yield return 1;
            time += 0.03f;
            SetTime(time);
            if (time >= 24f) time = 0f;
        }
    }

    public static void SetTime(float timeVal)
    {
        if (_instance == null) return;
        if (timeVal < 0f) timeVal = 0f;
        if (timeVal > 24f) timeVal = 24f;
        _instance.time = timeVal;
        _instance.InnerSunUpdate();
    }

    public static float GetCurrentTime()
    {
        if (_instance == null) return 12f;
        return _instance.time;
    }

    public static void SetCurrentTime()
    {
        if (_instance == null) return;
        DateTime now = System.DateTime.Now;
        // Local clock time in hours, such as 18:30 giving 18.5; a positive override replaces it.
        _instance.time = now.Hour + (now.Minute / 60f);
        if (RpgClientSetupOverride.TimeOfDay > 0f)
        {
            _instance.time = RpgClientSetupOverride.TimeOfDay;
        }
        _instance.InnerSunUpdate();
    }

    public void InnerSunUpdate()
    {
        if (theSun == null)
        {
            theSun = GameObjectUtils.FindSingleton("TheSun");
        }
        if (theSun == null) return;
        if (sunLight == null)
        {
            sunLight = theSun.GetComponent<Light>();
        }
        if (sunLight == null) return;
        // Hard shadows only between 6 and 18, while the sun is mostly up.
        if (time >= midDawn && time <= midDusk)
        {
            sunLight.shadows = LightShadows.Hard;
        }
        else
        {
            sunLight.shadows = LightShadows.None;
        }
        while (time > 24f) time -= 24f;
        while (time < 0f) time += 24f;
        SetAngles(time, theSun);
        // Zone lighting takes over when the zone type resolves, so the built-in sun, ambient and
        // sky settings are skipped.
        if (SetupUsingZone())
        {
            theSun.SetActive(sunLight.intensity > 0f);
            return;
        }
        sunLight.color = new Color(1f, 1f, 0.9f); // very slightly yellow sun
        SetIntensity(time, sunLight);
        SetAmbientLight(time);
        SetBackgroundColor(time);
        theSun.SetActive(sunLight.intensity > 0f);
    }

    private void SetAngles(float time, GameObject theSun)
    {
        if (theSun == null) return;
        // One full turn per 24 hours, with 15 degrees per hour.
        float angle = (time * 360f / 24f);
        float straightUp = -90f;

        theSun.transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1)) * Quaternion.AngleAxis(straightUp, new Vector3(1, 0, 0));
    }

    private void SetIntensity(float time, Light sunLight)
    {
        if (sunLight == null) return;
        if (gs.zone == null)
        {
            // no point in doing the rest of this
            sunLight.intensity = 0f;
            return;
        }
        // There are 4 periods: day and night, and the smooth transition between

        float maxLight = getDayScale(time) * 0.45f;
        sunLight.intensity = maxLight; // set basic time of day

    }

    /// <summary>
    /// Returns 0 at night, 1 by day and a linear ramp between. Example: 6 gives 0.5, and 18.5 gives
    /// 0.25.
    /// </summary>
    public static float getDayScale(float time)
    {
        if (time <= startDawn || time >= endDusk) return 0f; // night
        if (time >= endDawn && time <= startDusk) return 1f; // day
        if (time >= startDawn && time <= endDawn) return (time - startDawn) / dawnLength; // dawn
        // must be at dusk
        return (endDusk - time) / duskLength;
    }

    public static float getNightScale(float time)
    {
        return 1f - getDayScale(time);
    }

    public static float getOrangeScale(float time)
    {
        // Peaks at 1 when day and night are equal, at 6 and 18, and is 0 at full day or night.
        return MathUtils.Clamp(0f, 1f - Math.Abs(getDayScale(time) - getNightScale(time)), 1f);
    }

    private void SetBackgroundColor(float time)
    {
        // set background color
        float day = getDayScale(time);
        float night = getNightScale(time);
        float orange = getOrangeScale(time);

        // set relative amounts of color to give a distinct mix
        Color colDay = new Color(0.55f, 0.8f, 0.98f) * day;
        Color colNight = new Color(0.1f, 0.1f, 0.2f) * night;
        Color colOrange = new Color(1f, 0.5f, 0f) * orange;

        Color col = colDay + colNight + colOrange;

        // camera objects are named MainCamera by convention
        GameObject camObj = GameObjectUtils.FindSingleton("MainCamera");

        if (camObj != null)
        {
            Camera cam = camObj.GetComponent<Camera>();
            if (cam != null)
            {
                cam.backgroundColor = col;
            }
            Skybox skyb = camObj.GetComponent<Skybox>();
            if (skyb != null && skyb.material != null)
            {
                skyb.material.SetColor("_Tint", col * 0.8f);
            }
        }
    }

    public static Color GetCurrentWaterColor()
    {
        float time = GetCurrentTime();
        float orange = getOrangeScale(time);
        float night = getNightScale(time);
        float day = getDayScale(time);
        float ambient = day;

        // we add extra color at dusk and dawn to provide some patina
        Color colOrange2 = new Color(0.7f, 0.4f, 0.2f) * orange;
        Color colNight2 = new Color(0.15f, 0.15f, 0.3f) * night;
        // Reduced at night because it scales with the day value.
        Color colChande = new Color(0.5f, 0.5f, 0.5f) * ambient; // ambient light level is reduced at night

        Color col = colNight2 + colOrange2 + colChande;

        return col;
    }

    private void SetAmbientLight(float time)
    {
        // set the light that is independent of sunlight
        float orange = getOrangeScale(time);
        float night = getNightScale(time);
        float day = getDayScale(time);
        float ambient = day;

        // we add extra color at dusk and dawn to provide some patina
        Color colOrange2 = new Color(0.6f, 0.3f, 0.1f) * orange;
        Color colNight2 = new Color(0.15f, 0.15f, 0.3f) * night;
        Color colDay2 = new Color(0.5f, 0.5f, 0.5f) * day;
        Color colChande = new Color(0.5f, 0.5f, 0.5f) * ambient; // ambient light level is reduced at night

        Color col = colNight2 + colOrange2 + colChande;

        RenderSettings.ambientLight = col;

        Color fog = colDay2;

        if (gs.zone != null)
        {
            // The zone's blended FogColor replaces the default daylight grey.
            fog = LightUtils.GetOverrideColor(gs, "FogColor");
        }

        // fog color is separate to be customizable
        Color colFog = colNight2 + colOrange2 + fog;

        RenderSettings.fogColor = colFog;
    }

    /// <summary>
    /// True only when a zone exists and its base zone type resolves.
    /// </summary>
    private bool SetupUsingZone()
    {
        if (gs.zone == null) return false;
        RpgGameData rd = gs.data as RpgGameData;
        if (rd == null) return false;
        ZoneType zoneType = rd.Get<ZoneType>(gs.zone.ZoneTypeId);
        if (zoneType == null) return false;

        return true;
    }
}

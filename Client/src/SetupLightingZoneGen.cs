using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Lights the zone: a directional sun ("TheSun", driven through the day by SunScript), a soft
/// ambient light, and fog in the zone type's fog colour (blended with the zone's overrides).
/// </summary>
public class SetupLightingZoneGen : IZoneGenerator
{
	public const string SunName = "TheSun";
	public const float SunIntensity = 1.0f;
	public const float FogDensity = 0.004f;

	public SetupLightingZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zone == null)
		{
			return;
		}

		GameObject sun = GameObjectUtils.FindSingleton(SunName);
		if (sun == null)
		{
			sun = new GameObject();
			sun.name = SunName;
		}
		Light light = sun.GetComponent<Light>();
		if (light == null)
		{
			light = sun.AddComponent<Light>();
		}
		light.type = LightType.Directional;
		light.color = new Color(1f, 1f, 0.95f);
		light.intensity = SunIntensity;

		RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);
		RenderSettings.fog = RpgClientSetupOverride.UseFog;
		RenderSettings.fogMode = FogMode.ExponentialSquared;
		RenderSettings.fogDensity = FogDensity;
		RenderSettings.fogColor = LightUtils.GetOverrideColor(gs, "FogColor");

		// SunScript turns the sun with the time of day; with a zone it leaves colour and
		// intensity as set here.
		if (sun.GetComponent<SunScript>() == null)
		{
			sun.AddComponent<SunScript>();
		}
		SunScript.SetCurrentTime();
	}
}

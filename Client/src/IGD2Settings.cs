/*
 * Serializable plain data holding the sky options as public fields: time of day, cycle lengths,
 * orbit angles, intensity modifiers and enable toggles for each sky element. PlayerPrefsSerializer
 * writes and reads it as XML.
 */
using System;


/// <summary>
/// XmlSerializer leaves fields it does not find at their constructed values, so these initializers
/// act as defaults for elements missing from saved XML.
/// </summary>
[Serializable]
public class IGD2Settings
{

  public bool AdvancedOptionsEditorProperty;

  public bool UseLocalTimeEditorProperty;
  public bool UseRealtimeSpeedEditorProperty;

  public float NorthOrientationOffsetEditorProperty;
  public float SunOrbitTiltAngleEditorProperty;

  public float MoonOrbitTiltAngleEditorProperty;
  public float SunOrbitOrientationAngleEditorProperty;

  public float MoonOrbitOrientationAngleEditorProperty;
  public bool CloudsNearEnableEditorProperty;
  public bool CloudsFarEnableEditorProperty;
  public bool SunShaftsEnableEditorProperty;

  public bool OptimizedBloomEnableEditorProperty;

  public float SunLightIntensityModifierEditorProperty;

  public float MoonLightIntensityModifierEditorProperty;

  public float TimeOfDayEditorProperty = 9.0f;
  public bool  IsTimePassEnableEditorProperty = true;

  /// <summary>
  /// The default day and night durations of 150 each add up to this 300-second cycle; nothing here
  /// enforces that sum.
  /// </summary>
  public int CycleDurationInSecondsEditorProperty = 300;  //5 min = 5x60 sec
  public int DayDurationInSecondsEditorProperty = 150; //2.5 min = 2x60 + 30 sec
  public int NightDurationInSecondsEditorProperty = 150; //2.5 min = 2x60 + 30 sec
  public bool CameraAutoDetectEditorProperty = true;

  public bool SunShapeEnableEditorProperty = true;
  public bool SunLightEnableEditorProperty = true;
  public bool SunFlareEnableEditorProperty = true;
  public bool SkyboxEnableEditorProperty = true;
  public bool MoonShapeEnableEditorProperty = true;
  public bool MoonLightEnableEditorProperty = true;
  public bool CloudsDomeEnableEditorProperty = true;
  public bool StarsParticlesEnableEditorProperty = true;
  public bool GlobalFogEnableEditorProperty = true;
}

/*
 * Drives a day-night sky each frame from the progress of the Animator's first layer. The
 * normalized time turns the moon's pivot and the sun light through a full circle per cycle, and
 * inspector fields set orbit tilts, colors, light intensities, fog and which sky pieces are
 * active. The color space flag chooses between two parameter sets, the SBP fields for linear and
 * the SBPG fields otherwise, for clouds, skybox, light intensity and fog density. InitAmbient is
 * called apart from Update and sets render queues so the sky pieces draw in a fixed order. Update
 * calls RenderAmbient every frame, so a field change shows on the next frame.
 */
using UnityEngine;

public class IGD2Ambient : MonoBehaviour
{
  public GameObject CloudsDome;
  public Material CloudsDomeMaterial;

  public GameObject Moon;
  public Light MoonLight;
  public Light SunLight;

  public Color SkyBGColor;
  public Color FogColor;
  public Color AmbientLightColor;
  public Color CloudsColor;
  public Color CloudsColorLinear;

  public Color HorizonColor;
  public Color HorizonColor2;


  public Color StarsColor;

  public Color SBPSunTint;
  public float SBPSunStrengh;
  public Color SBPAtmostphereTint;
  public Color SBPGround;
  public float SBPHDRExposure;

  public Color SBPGSunTint;
  public float SBPGSunStrengh;
  public Color SBPGAtmostphereTint;
  public Color SBPGGround;
  public float SBPGHDRExposure;

  public Material Skybox;
  public Material Star;
  public Material Cloud;

  public bool UseFog = true;

  public float FogDensityG = 0.001f;
  public float FogDensity = 0.0014f;
  public FogMode FogModeValue = FogMode.ExponentialSquared;


  public float SunOrbitTiltAngle;

  public float MoonOrbitTiltAngle;

  public float SunOrbitOrientationAngle;

  public float MoonOrbitOrientationAngle;

  public float SunIntensity;
  public float SunLightIntensityLinear;

  public Color SunColor;

  public float SunFlareBrightness;

  public float MoonLightIntensity;

  public bool MoonLightEnable;
  public bool MoonShapeEnable;
  public bool SunShapeEnable;
  public bool SunLightEnable;
  public bool SunFlareEnable;
  public bool EditorSunLightEnable;
  public bool EditorMoonLightEnable;

  public ParticleSystem CloudsNear;
  public ParticleSystem CloudsFar;
  public ParticleSystem StarsParticles;

  public bool CloudsDomeEnable;
  public bool CloudsNearEnable;
  public bool CloudsFarEnable;
  public bool StarsParticlesEnable;

  public bool OptimizedBloomEnable;

  public float SunLightIntensityModifier;
  public float MoonLightIntensityModifier;

  public bool IsLinearColorSpace;

  public bool AdvancedOptions;


  //Sun Shafts
  public GameObject SunShaftOriginContainer;
  public GameObject SunShaftOrigin;
  public BlexBox.bbSunShafts SunShafts;

  public GameObject SunShape;
  Material SunMat;

  void Update ()
  {
    RenderAmbient ();
  }

  public void InitAmbient ()
  {
    // Queues count up from 2800 to fix the draw order: skybox 2800, stars 2801, moon 2802, cloud
    // dome 2803, clouds 2804. They are set on shared materials, so every renderer using those
    // materials is affected.
    int st_Q = 2800;

    Skybox.renderQueue = st_Q;
    Star.renderQueue = st_Q + 1;
    Moon.transform.GetComponent<Renderer> ().sharedMaterial.renderQueue = st_Q + 2;
    CloudsDomeMaterial.renderQueue = st_Q + 3;
    Cloud.renderQueue = st_Q + 4;

  }

  public float GetAnimProgress ()
  {
    
    Animator anim = this.gameObject.GetComponent<Animator> ();
    // The whole part of normalizedTime counts completed loops, so a value such as 1.25 becomes 450
    // degrees below, the same pose as 0.25 at 90 degrees.
    float fAniT = anim.GetCurrentAnimatorStateInfo (0).normalizedTime;
    return fAniT;
  }

  public void RenderAmbient ()
  {

    float fAniT = GetAnimProgress ();

    // The moon spins its parent pivot around Z, one full turn per animation cycle; at progress
    // 0.25 the pivot sits at 90 degrees.
    Moon.transform.parent.transform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, (fAniT * 360f)));
    // The sun starts at 270 degrees on X and turns with the same progress; this rotation is reused
    // for the shaft origin so the shafts follow the sun.
    Quaternion quat = Quaternion.Euler (new Vector3 (270f + (fAniT * 360f), -90.0f, 0.0f));
    SunLight.transform.localRotation = quat;

    //Sun or Moon Shafts
    //renderAmbient sunshafts rotation
    SunShaftOriginContainer.transform.localRotation = quat;


    // Tilt and orientation go one level above the spinning transforms, on the moon's grandparent
    // and the sun light's parent, so the orbit plane is set apart from the spin within it.
    Moon.transform.parent.transform.parent.transform.localRotation = Quaternion.Euler (new Vector3 (MoonOrbitTiltAngle, MoonOrbitOrientationAngle, 0.0f));
    SunLight.transform.parent.transform.localRotation = Quaternion.Euler (new Vector3 (SunOrbitTiltAngle, SunOrbitOrientationAngle, 0.0f));

    // The sun material is looked up once and kept in SunMat for later frames.
    if (SunMat == null) {
      SunMat = SunShape.transform.GetComponent<Renderer> ().sharedMaterial;
    }

    SunLight.color = SunColor;
    SunLight.GetComponent<LensFlare> ().brightness = SunFlareBrightness;

    // Shafts are optional; Unity's object truth test skips this when none is assigned or it has
    // been destroyed.
    if (SunShafts) {
      SunShafts.sunColor = SunColor;
    }

    Moon.SetActive (MoonShapeEnable);
    // Each light is active only when both its editor toggle and its runtime toggle are set.
    MoonLight.gameObject.SetActive (EditorMoonLightEnable && MoonLightEnable);

    SunShape.SetActive (SunShapeEnable);
    SunLight.gameObject.SetActive (EditorSunLightEnable && SunLightEnable);
    SunLight.GetComponent<LensFlare> ().enabled = SunFlareEnable;

    RenderSettings.ambientLight = AmbientLightColor;

    //FOG
    RenderSettings.fog = false;
    RenderSettings.fogMode = FogModeValue;

    RenderSettings.fogColor = FogColor;

    Star.SetColor ("_TintColor", StarsColor);

    Skybox.SetColor ("_SkyColor1", SkyBGColor);
    Skybox.SetColor ("_SkyColor2", HorizonColor2);

    //color space
    if (IsLinearColorSpace) {
      // Linear path: with optimized bloom, HDR exposure and both light intensities are scaled by
      // 0.8 before the modifiers are added, so an intensity of 1.5 with a modifier of 0.1 gives
      // 1.3.
      CloudsDomeMaterial.SetColor ("_TintColor", CloudsColorLinear);

      Cloud.SetColor ("_TintColor", CloudsColorLinear);

      Skybox.SetColor ("_SunTint", SBPSunTint);
      Skybox.SetFloat ("_SunStrength", SBPSunStrengh);
      Skybox.SetColor ("_Color", SBPAtmostphereTint);
      Skybox.SetColor ("_GroundColor", SBPGround);
      Skybox.SetFloat ("_HdrExposure", (OptimizedBloomEnable == false) ? SBPHDRExposure : SBPHDRExposure * 0.8f);

      float st_IntOptimized = (OptimizedBloomEnable == false) ? 1.0f : 0.8f;
      SunLight.intensity = SunLightIntensityLinear * st_IntOptimized + SunLightIntensityModifier;
      MoonLight.intensity = MoonLightIntensity * st_IntOptimized + MoonLightIntensityModifier;
      RenderSettings.fogDensity = FogDensity;
    } else {
      // Gamma path uses CloudsColor and the SBPG set, scales by 0.6 under optimized bloom, and
      // takes fog density from FogDensityG instead of FogDensity.
      CloudsDomeMaterial.SetColor ("_TintColor", CloudsColor);

      Cloud.SetColor ("_TintColor", new Color (CloudsColor.r, CloudsColor.g, CloudsColor.b, CloudsColor.a));

      Skybox.SetColor ("_SunTint", SBPGSunTint);
      Skybox.SetFloat ("_SunStrength", SBPGSunStrengh);
      Skybox.SetColor ("_Color", SBPGAtmostphereTint);
      Skybox.SetColor ("_GroundColor", SBPGGround);
      Skybox.SetFloat ("_HdrExposure", (OptimizedBloomEnable == false) ? SBPGHDRExposure : SBPGHDRExposure * 0.6f);
      float st_IntOptimized = (OptimizedBloomEnable == false) ? 1.0f : 0.6f;
      SunLight.intensity = SunIntensity * st_IntOptimized + SunLightIntensityModifier;
      MoonLight.intensity = MoonLightIntensity * st_IntOptimized + MoonLightIntensityModifier;
      RenderSettings.fogDensity = FogDensityG;
    }

    // The dome turns 0.002 degrees about its local Z each frame, so its speed follows the frame
    // rate.
    float yRotSpeed = 0.002f;

    CloudsDome.transform.Rotate (new Vector3 (0.0f, 0.0f, yRotSpeed));


    // Activation is reapplied every frame, so the enable toggles take effect at once.
    CloudsDome.gameObject.SetActive (CloudsDomeEnable);
    CloudsNear.gameObject.SetActive (CloudsNearEnable);
    CloudsFar.gameObject.SetActive (CloudsFarEnable);
    StarsParticles.gameObject.SetActive (StarsParticlesEnable);

    // A particle system that is enabled but not playing, for example after being deactivated and
    // reactivated, is started again.
    if ((CloudsNearEnable == true) && (CloudsNear.isPlaying == false)) {
      CloudsNear.Play ();
    }

    if ((CloudsFarEnable == true) && (CloudsFar.isPlaying == false)) {
      CloudsFar.Play ();
    }

    if ((StarsParticlesEnable == true) && (StarsParticles.isPlaying == false)) {
      StarsParticles.Play ();
    }
      
  }
}

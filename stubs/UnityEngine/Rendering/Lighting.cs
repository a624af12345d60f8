// Stands in for Unity's lighting pieces: Light, LensFlare, Skybox and RenderSettings (fog and ambient light), kept as set; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;

		public Color color { get; set; } = Color.white;

		public float intensity { get; set; } = 1f;

		public float range { get; set; } = 10f;

		public LightShadows shadows { get; set; } = LightShadows.None;
	}

	/// <summary>
	/// Unity's LightType also has Area (3) and later kinds, which this stub leaves out.
	/// </summary>
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2
	}

	public enum LightShadows
	{
		None = 0,
		Hard = 1,
		Soft = 2
	}

	public class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}

	public class Skybox : Behaviour
	{
		public Material material { get; set; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }

		public static Color fogColor { get; set; } = Color.grey;

		public static float fogDensity { get; set; } = 0.01f;

		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;

		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}
}

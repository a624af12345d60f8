// Stands in for Unity Standard Assets Water (WaterBase, PlanarReflection, SpecularLighting, GerstnerDisplace): the water prefab's scripts and their settings; no water is drawn.
using UnityEngine;

namespace UnityStandardAssets.Water
{
	public enum WaterQuality
	{
		High = 2,
		Medium = 1,
		Low = 0
	}

	public class WaterBase : MonoBehaviour
	{
		public WaterQuality waterQuality = WaterQuality.High;

		public bool edgeBlend = true;
	}

	public class PlanarReflection : MonoBehaviour
	{
		public LayerMask reflectionMask;

		public bool reflectSkybox;
	}

	public class SpecularLighting : MonoBehaviour
	{
	}

	public class GerstnerDisplace : MonoBehaviour
	{
	}
}

// Stands in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, BillboardRenderer, SpriteRenderer): the materials an object is drawn with and its draw flags; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] _shared = new Material[0];
		private bool _instanced;

		public bool enabled { get; set; } = true;

		public bool receiveShadows { get; set; } = true;

		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;

		/// <summary>
		/// The box of the object in the world: its mesh bounds moved and scaled by its transform.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
				Transform t = transform;
				if (t == null)
				{
					return local;
				}
				Vector3 size = Vector3.Scale(local.size, t.lossyScale);
				return new Bounds(t.TransformPoint(local.center), new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)));
			}
		}

		public Material sharedMaterial
		{
			get { return _shared.Length > 0 ? _shared[0] : null; }
			set
			{
				if (_shared.Length == 0)
				{
					_shared = new Material[1];
				}
				_shared[0] = value;
				_instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_shared.Clone(); }
			set
			{
				_shared = value == null ? new Material[0] : (Material[])value.Clone();
				_instanced = false;
			}
		}

		/// <summary>
		/// As in Unity, the first read gives this renderer its own copies of the shared materials.
		/// </summary>
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return sharedMaterials;
			}
			set { sharedMaterials = value; }
		}

		private void Instance()
		{
			if (_instanced)
			{
				return;
			}
			if (_shared.Length == 0)
			{
				_shared = new Material[] { new Material(Shader.Find("Standard")) };
			}
			for (int i = 0; i < _shared.Length; i++)
			{
				if (_shared[i] != null)
				{
					_shared[i] = new Material(_shared[i]);
				}
			}
			_instanced = true;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		private readonly System.Collections.Generic.Dictionary<int, float> _weights = new System.Collections.Generic.Dictionary<int, float>();

		public void SetBlendShapeWeight(int index, float value)
		{
			_weights[index] = value;
		}
	}

	public class BillboardRenderer : Renderer
	{
		public BillboardAsset billboard { get; set; }
	}

	public class BillboardAsset : Object
	{
		public Material material { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
	}
}

// Stands in for UnityEngine.Camera: a view into the scene with its clear and culling settings, and real screen/world projection (perspective or orthographic) over the 1024x768 screen; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float depth { get; set; }

		public int cullingMask { get; set; } = -1;

		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public bool allowHDR { get; set; }

		public bool allowMSAA { get; set; } = true;

		public bool useOcclusionCulling { get; set; } = true;

		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		/// <summary>
		/// The first enabled camera of the scene on an object tagged "MainCamera", or null.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Camera cam in (Camera[])EngineLoop.FindSceneObjects(typeof(Camera), false, null))
				{
					if (cam.enabled && cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
				}
				return null;
			}
		}

		private float Aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		private float HalfHeightAt(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
		}

		/// <summary>
		/// Pixel x and y from the bottom left; z is the distance in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float half = HalfHeightAt(v.z);
			if (half == 0f)
			{
				return new Vector3(Screen.width / 2f, Screen.height / 2f, v.z);
			}
			float sx = (v.x / (half * Aspect) + 1f) * 0.5f * Screen.width;
			float sy = (v.y / half + 1f) * 0.5f * Screen.height;
			return new Vector3(sx, sy, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float half = HalfHeightAt(position.z);
			float vx = (position.x / Screen.width * 2f - 1f) * half * Aspect;
			float vy = (position.y / Screen.height * 2f - 1f) * half;
			return transform.position + transform.rotation * new Vector3(vx, vy, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position;
			return new Ray(origin, direction);
		}
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
		DeferredShading = 3
	}
}

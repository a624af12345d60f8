// Stands in for UnityEngine.Material and Shader: a shader name plus the colours, numbers, textures and keywords set on the material, kept so they read back (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		private Dictionary<string, float> _floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
		private HashSet<string> _keywords = new HashSet<string>();

		public Shader shader { get; set; }

		public int renderQueue { get; set; } = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? string.Empty : shader.name;
		}

		public Material(Material source)
		{
			CopyFrom(source);
		}

		private void CopyFrom(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			_colors = new Dictionary<string, Color>(source._colors);
			_floats = new Dictionary<string, float>(source._floats);
			_textures = new Dictionary<string, Texture>(source._textures);
			_offsets = new Dictionary<string, Vector2>(source._offsets);
			_scales = new Dictionary<string, Vector2>(source._scales);
			_keywords = new HashSet<string>(source._keywords);
		}

		internal override Object CopyForInstantiate()
		{
			return new Material(this);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get
			{
				Texture t;
				return _textures.TryGetValue("_MainTex", out t) ? t : null;
			}
			set { SetTexture("_MainTex", value); }
		}

		/// <summary>
		/// Properties set on this material, and _Color and _MainTex, which every shader here has.
		/// </summary>
		public bool HasProperty(string propertyName)
		{
			// Unlike Unity, where the shader's declared properties decide, any other name counts
			// here only once it has been set as a colour, float, int or texture. Texture offsets
			// and scales never count.
			return propertyName == "_Color" || propertyName == "_MainTex" || _colors.ContainsKey(propertyName)
				|| _floats.ContainsKey(propertyName) || _textures.ContainsKey(propertyName);
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return _colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			_colors[propertyName] = color;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return _floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetFloat(string propertyName, float value)
		{
			_floats[propertyName] = value;
		}

		public void SetInt(string propertyName, int value)
		{
			_floats[propertyName] = value;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			_textures[propertyName] = texture;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			_offsets[propertyName] = offset;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			_scales[propertyName] = scale;
		}

		public void EnableKeyword(string keyword)
		{
			_keywords.Add(keyword);
		}

		public void DisableKeyword(string keyword)
		{
			_keywords.Remove(keyword);
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

		private Shader(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// There are no shader files; every named shader exists, one object per name.
		/// </summary>
		public static Shader Find(string name)
		{
			// Only a null or empty name gives null here. Unity's Find also gives null for a name
			// whose shader it cannot find.
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			lock (_shaders)
			{
				Shader s;
				if (!_shaders.TryGetValue(name, out s))
				{
					s = new Shader(name);
					_shaders[name] = s;
				}
				return s;
			}
		}
	}
}

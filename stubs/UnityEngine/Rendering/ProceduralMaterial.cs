// Stands in for UnityEngine.ProceduralMaterial and ProceduralTexture (Substance materials): their inputs are kept; without the Substance engine no texture is generated.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ProceduralMaterial : Material
	{
		private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		public ProceduralMaterial() : base(Shader.Find("Substance"))
		{
		}

		public bool isReadable { get; set; }

		public Color GetProceduralColor(string inputName)
		{
			Color c;
			return _colors.TryGetValue(inputName, out c) ? c : Color.black;
		}

		public void SetProceduralColor(string inputName, Color value)
		{
			_colors[inputName] = value;
		}

		public void SetProceduralFloat(string inputName, float value)
		{
			_floats[inputName] = value;
		}

		public void RebuildTexturesImmediately()
		{
		}

		public Texture[] GetGeneratedTextures()
		{
			return new Texture[0];
		}
	}

	public sealed class ProceduralTexture : Texture
	{
		public Color32[] GetPixels32(int x, int y, int blockWidth, int blockHeight)
		{
			// Every pixel comes back with all four channels at 0 here, unlike Unity, which returns
			// the pixels of the generated texture.
			return new Color32[blockWidth * blockHeight];
		}
	}
}

// Stands in for NGUI's UITexture: a widget showing a whole texture with a material and shader.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public Material material;

	public Shader shader;
}

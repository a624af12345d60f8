/*
 * Makes seeded gray-tinted colors and applies them either by multiplying a texture's pixels into a
 * new texture or by setting the color on a game object's renderer materials. SeedPerturb and
 * PerturbMaterialSeed both start from GenerateColor, which draws from a MyRandom built from the
 * seed. They differ only in where the color ends up: PerturbTexture makes a new texture, while
 * PerturbMaterialColor writes to the shared materials of the renderer that GetRenderer picks.
 */
using UnityEngine;
using Domain;
using System.Collections;
using System.Collections.Generic;

public class TextureUtils
{
	public const float BaseGrayDelta = 0.5f;
	public const float BaseChannelDelta = 0.075f;
		
	public static Texture2D SeedPerturb(Texture2D tex, int seed, float grayDelta = BaseGrayDelta, float channelDelta = BaseChannelDelta)
	{
		MyColorF perturb = GenerateColor(seed, grayDelta, channelDelta);
		
		return PerturbTexture(tex, perturb);
	}
	
	public static MyColorF GenerateColor(int seed, float grayDelta = BaseGrayDelta, float channelDelta = BaseChannelDelta)
	{
		MyRandom rnd = new MyRandom(seed);
		MyColorF perturb = new MyColorF();
		float gray = 1f;
		channelDelta = 0f;
		
		if(rnd.Next() % 3 != 0)
		{
			gray = (float)MathUtils.FloatRange(1f-grayDelta, 1.0, rnd);
		}
		else
		{
			gray = (float)MathUtils.FloatRange(1.0, 1f+grayDelta/4f, rnd);
		}
		
		// With the default grayDelta of 0.5, gray falls between 0.5 and 1.125, so tints mostly
		// darken.
		gray = (float)MathUtils.FloatRange(1f-grayDelta, 1f+grayDelta/4f, rnd);
		
		perturb.R = gray + (float)MathUtils.FloatRange(-channelDelta, channelDelta, rnd);
		perturb.G = gray + (float)MathUtils.FloatRange(-channelDelta, channelDelta, rnd);
		perturb.B = gray + (float)MathUtils.FloatRange(-channelDelta, channelDelta, rnd);
		perturb.A = 1f;
		
		return perturb;
	}
	
	public static Color GenerateUnityColor(int seed, float grayDelta = BaseGrayDelta, float channelDelta = BaseChannelDelta)
	{
		MyColorF perturb = GenerateColor(seed, grayDelta, channelDelta);
		if(perturb == null)
		{
			// A null color gives the default Color, which is all zeros (transparent black).
			return new Color();
		}
		return new Color(perturb.R, perturb.G, perturb.B, 1f);
	}
	
	public static Texture2D PerturbTexture(Texture2D tex, MyColorF perturb)
	{
		// Null input returns the original texture as is, not a copy.
		if(tex == null || perturb == null) return tex;
		
		Texture2D newTex = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, true);
		
		for(int i=0; i<tex.width; i++)
		{
			for(int j=0; j<tex.height; j++)
			{
				Color c = tex.GetPixel(i, j);
				// Alpha is kept and RGB is scaled, for example c.r 0.8 times 1.1 gives 0.88;
				// results above 1 clamp in 8-bit ARGB32.
				Color newC = new Color(c.r*perturb.R, c.g*perturb.G, c.b*perturb.B, c.a);
				
				newTex.SetPixel(i, j, newC);
			}
		}
		
		// Uploads the SetPixel changes and rebuilds the mipmaps; without this the new texture
		// would not show the edits.
		newTex.Apply(true);
		
		return newTex;
	}
	
	public static void PerturbMaterialSeed(GameObject go, int seed, float grayDelta = BaseGrayDelta, float channelDelta = BaseChannelDelta)
	{
		Color perturb = GenerateUnityColor(seed, grayDelta, channelDelta);
		
		PerturbMaterialColor(go, perturb);
	}
	
	public static void PerturbMaterialColor(GameObject go, Color color)
	{
		if(go == null) return;
		
		Renderer renderer = GetRenderer(go);
		
		if(renderer == null) return;
		
		// Shared materials are changed in place, so every object using them takes the new color.
		Material[] mats = renderer.sharedMaterials;
		
		if(mats == null || mats.Length < 1) return;
		
		for(int i=0; i<mats.Length; i++)
		{
			mats[i].SetColor("_Color", color);
		}
	}
	
	protected static Renderer GetRenderer(GameObject gameObject)
	{
		if(gameObject == null) return null;

		// Get a list of all mesh and skinned mesh renderers. One created for static mesh, the other created
		// for a character/object with skinned animation.
		IList<MeshRenderer> meshRenderers = GameObjectUtils.GetComponents<MeshRenderer>(gameObject);
		// Mesh renderers are checked before skinned ones; the first renderer with a shared
		// material wins.
		if(meshRenderers != null) foreach(MeshRenderer renderer in meshRenderers)
		{
			if(renderer.sharedMaterial != null) return renderer;
		}
		
		IList<SkinnedMeshRenderer> skinnedMeshRenderers = GameObjectUtils.GetComponents<SkinnedMeshRenderer>(gameObject);
		if(skinnedMeshRenderers != null) foreach(SkinnedMeshRenderer renderer in skinnedMeshRenderers)
		{
			if(renderer.sharedMaterial != null) return renderer;
		}
		
		// With no suitable renderer, PerturbMaterialColor leaves the object unchanged.
		return null;
	}
}

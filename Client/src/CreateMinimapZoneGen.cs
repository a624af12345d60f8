using System;
using System.Collections;
using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Draws the zone's map, one pixel per heightmap cell (x to the east, y to the north): each
/// cell in the colours of its splat layers, lit from the north-west by its slope, and tinted
/// blue under water. The map goes onto the minimap; the world test also saves it as the world's
/// minimap file.
/// </summary>
public class CreateMinimapZoneGen : IZoneGenerator
{
	/// <summary>
	/// Colour of each splat layer: base, dirt, road, rock, sand, blue, and the two overrides.
	/// </summary>
	public static Color[] LayerColors =
	{
		new Color(0.35f, 0.55f, 0.25f),
		new Color(0.50f, 0.40f, 0.25f),
		new Color(0.65f, 0.55f, 0.38f),
		new Color(0.48f, 0.47f, 0.45f),
		new Color(0.80f, 0.75f, 0.55f),
		new Color(0.30f, 0.42f, 0.55f),
		new Color(0.45f, 0.55f, 0.30f),
		new Color(0.40f, 0.50f, 0.32f),
	};

	public static Color WaterColor = new Color(0.15f, 0.30f, 0.55f);

	/// <summary>
	/// The map of the zone being shown; the zone map screen shows it too.
	/// </summary>
	public static Texture2D CurrentMap;

	/// <summary>
	/// Frames ShowMinimap waits for the minimap object, which the overhead map builds a moment
	/// after it starts.
	/// </summary>
	public const int MaxWaitFrames = 600;

	public CreateMinimapZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.heights == null || gs.zd.alphas == null || gs.zd.size == null || gs.zd.size.Y <= 0)
		{
			return;
		}
		UnityZoneGenService.GeneratingMinimap = true;
		try
		{
			int w = gs.zd.hwid;
			int h = gs.zd.hhgt;
			int layers = Math.Min(gs.zd.alphas.GetLength(2), LayerColors.Length);
			float water = gs.zd.WaterHeight / gs.zd.size.Y;
			Texture2D tex = new Texture2D(h, w);
			for (int x = 0; x < w; x++)
			{
				for (int y = 0; y < h; y++)
				{
					Color col = new Color(0, 0, 0);
					float total = 0;
					for (int k = 0; k < layers; k++)
					{
						float a = gs.zd.alphas[Math.Min(x, gs.zd.awid - 1), Math.Min(y, gs.zd.ahgt - 1), k];
						if (a > 0)
						{
							col += LayerColors[k] * a;
							total += a;
						}
					}
					col = total > 0 ? col * (1f / total) : LayerColors[0];

					float ht = gs.zd.heights[x, y];
					float up = gs.zd.heights[Math.Max(0, x - 1), Math.Max(0, y - 1)];
					float shade = MathUtils.Clamp(0.6f, 1f + (ht - up) * gs.zd.size.Y * 0.15f, 1.3f);
					col = col * shade;

					if (ht < water)
					{
						float depth = MathUtils.Clamp(0f, (water - ht) * gs.zd.size.Y / 4f, 1f);
						col = Color.Lerp(col, WaterColor, 0.5f + depth * 0.4f);
					}
					col.a = 1f;
					// The heightmap runs [z, x], the texture (x, y).
					tex.SetPixel(y, x, col);
				}
			}
			tex.Apply();

			if (UnityZoneGenService.WorldGenTest && gs.world != null)
			{
				UnityStringRepository sr = new UnityStringRepository();
				sr.SaveBytes(ZoneGenData.GetMinimapFilename(gs.world.Id), tex.EncodeToPNG());
			}

			ShowMinimap(gs, tex);
		}
		finally
		{
			UnityZoneGenService.GeneratingMinimap = false;
		}
	}

	/// <summary>
	/// Makes the texture the zone's map and puts it on the minimap, as soon as the overhead map
	/// has made it.
	/// </summary>
	public void ShowMinimap(GameState gs, Texture2D tex)
	{
		UnityGameState ugs = gs as UnityGameState;
		if (ugs == null || tex == null)
		{
			return;
		}
		CurrentMap = tex;
		ugs.StartCoroutine(InnerShowMinimap(tex));
	}

	private IEnumerator InnerShowMinimap(Texture2D tex)
	{
		for (int i = 0; i < MaxWaitFrames; i++)
		{
			GameObject map = GameObjectUtils.FindSingleton(OverheadMapHandler.MinimapTexture);
			Renderer rend = map != null ? map.GetComponent<Renderer>() : null;
			if (rend != null && rend.material != null)
			{
				rend.material.mainTexture = tex;
				yield break;
			}
			yield return 1;
		}
	}
}

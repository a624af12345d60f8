using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Takes the previous zone's map off the minimap until CreateMinimapZoneGen draws the new one.
/// </summary>
public class ClearMinimapZoneGen : IZoneGenerator
{
	public ClearMinimapZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		CreateMinimapZoneGen.CurrentMap = null;
		GameObject map = GameObjectUtils.FindSingleton(OverheadMapHandler.MinimapTexture);
		if (map == null)
		{
			return;
		}
		Renderer rend = map.GetComponent<Renderer>();
		if (rend != null && rend.material != null)
		{
			rend.material.mainTexture = null;
		}
	}
}

using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Clears what the previous zone left in the scene: its placed objects and triggers, its water,
/// and its terrain, which is hidden until SetupDataZoneGen builds the next zone on it.
/// </summary>
public class ClearDataZoneGen : IZoneGenerator
{
	public ClearDataZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.fact == null)
		{
			return;
		}

		ObjectVisibilityService ovs = gs.fact.GetInstance<ObjectVisibilityService>();
		if (ovs != null)
		{
			ovs.ClearZoneItems();
		}

		GameObject water = GameObjectUtils.FindSingleton("WaterRoot");
		if (water != null)
		{
			GameObjectUtils.DestroyAllChildren(water);
		}

		GameObject terrain = GameObjectUtils.FindSingleton("StartTerrain");
		if (terrain != null)
		{
			terrain.SetActive(false);
		}

		if (gs.zd != null)
		{
			gs.zd.HaveSetHeights = false;
			gs.zd.HaveSetAlphaSplats = false;
		}
	}
}

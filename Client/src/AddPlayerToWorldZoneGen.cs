using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Sets the player down in a generated world, at the middle of the current zone's bounds and on
/// the ground there. World patches stand 129 units apart while their samples overlap by one, so
/// a cell index gains one unit per 128 cells on the way to world units.
/// </summary>
public class AddPlayerToWorldZoneGen : IZoneGenerator
{
	public AddPlayerToWorldZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zone == null)
		{
			return;
		}
		GameObject player = PlayerObject.Get();
		if (player == null)
		{
			return;
		}
		// Zone bounds are heightmap cells [z, x]: XMin..XMax run along Z, YMin..YMax along X.
		int cz = (gs.zone.XMin + gs.zone.XMax) / 2;
		int cx = (gs.zone.YMin + gs.zone.YMax) / 2;
		float x = cx + cx / (TerrainController.HeightmapResBase - 1);
		float z = cz + cz / (TerrainController.HeightmapResBase - 1);
		float y = gs.zd.SampleHeight(x, 1000f, z);
		player.SetActive(true);
		player.transform.localPosition = new Vector3(x, y, z);
		RpgMouseInputs.LockCameraPosition = false;
	}
}

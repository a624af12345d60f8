using Domain;
using Domain.Rpg;
using UnityEngine;

/// <summary>
/// Finishes a zone: joins the terrain patches' seams, turns the main camera back on (SetupData
/// turned it off while the zone was built), shows the zone's name on the HUD and lets the
/// objects near the player show.
/// </summary>
public class AfterGenerateZoneGen : IZoneGenerator
{
	public AfterGenerateZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.fact == null || gs.zd == null)
		{
			return;
		}

		gs.zd.SetAllTerrainNeighbors(gs);

		GameObject camObj = GameObjectUtils.FindSingleton(CameraController.MainCameraName);
		if (camObj != null)
		{
			camObj.SetActive(true);
		}

		UnityZoneService uzs = gs.fact.GetInstance<IZoneService>() as UnityZoneService;
		if (uzs != null && gs.zone != null)
		{
			uzs.SetZoneTitle(gs, gs.zone.Name);
		}

		ObjectVisibilityService ovs = gs.fact.GetInstance<ObjectVisibilityService>();
		if (ovs != null)
		{
			ovs.FullUpdate();
		}
	}
}

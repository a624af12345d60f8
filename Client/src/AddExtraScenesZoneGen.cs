using Domain;
using Domain.Rpg;

/// <summary>
/// Sets the scene of each typed location (a town's buildings, a camp's tents) at the location's
/// centre: the prefab "&lt;location type name&gt;ScenePrefab" from the scene prefabs.
/// </summary>
public class AddExtraScenesZoneGen : IZoneGenerator
{
	public const string SceneCategory = "sceneprefabs";

	public AddExtraScenesZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.fact == null || gs.data == null || gs.zd == null || gs.zd.heights == null ||
			gs.zd.zone == null || gs.zd.zone.Locations == null)
		{
			return;
		}
		IZoneGenService gen = gs.fact.GetInstance<IZoneGenService>();
		foreach (Location loc in gs.zd.zone.Locations)
		{
			if (loc == null || loc.CenterX < 0 || loc.CenterY < 0 || loc.CenterX >= gs.zd.hwid || loc.CenterY >= gs.zd.hhgt)
			{
				continue;
			}
			LocationType locType = gs.data.Get<LocationType>(loc.LocationTypeId);
			if (locType == null || string.IsNullOrEmpty(locType.Name))
			{
				continue;
			}
			// Locations are in heightmap cells [z, x], so the centre's world X is CenterY.
			float height = gs.zd.heights[loc.CenterX, loc.CenterY] * gs.zd.size.Y;
			StaticWorldObjectStub stub = new StaticWorldObjectStub(locType.Name + "ScenePrefab.prefab",
				locType.Name + loc.Id, new MyPointF(loc.CenterY, height, loc.CenterX), new MyPointF(0, 0, 0),
				SceneCategory, 2.0f, null);
			gen.AddStaticWorldObject(gs, stub);
		}
	}
}

/// <summary>
/// The zone map screen: the same map and player arrow as the world map screen, under the screen
/// name "ZoneMap", showing the map CreateMinimapZoneGen drew of the current zone.
/// </summary>
public class RpgZoneMapScreenHandler : RpgWorldMapScreenHandler
{
	public override string GetScreenName()
	{
		return "ZoneMap";
	}

	public override void ShowData(object obj = null)
	{
		base.ShowData(obj);
		UITexture map = GameObjectUtils.GetComponentNamed<UITexture>(GetParent(), "ZoneMapTexture");
		if (map != null && CreateMinimapZoneGen.CurrentMap != null)
		{
			map.mainTexture = CreateMinimapZoneGen.CurrentMap;
		}
	}
}

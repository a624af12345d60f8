/// <summary>
/// The zone map screen: the same map and player arrow as the world map screen, under the screen
/// name "ZoneMap".
/// </summary>
public class RpgZoneMapScreenHandler : RpgWorldMapScreenHandler
{
	public override string GetScreenName()
	{
		return "ZoneMap";
	}
}

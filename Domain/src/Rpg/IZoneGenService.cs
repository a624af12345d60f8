/*
 * Contract for zone building: instantiation, size queries, location lookup near a point, triggers,
 * pools, and whole-map height and splat replacement.
 */
namespace Domain.Rpg
{
	/// <summary>
	/// Builds a zone's terrain and places what stands in it.
	/// </summary>
	public interface IZoneGenService
	{
		bool Generating(GameState gs);
		void InstantiateZone(GameState gs, int worldId, int zoneId, string charid = "");
		void ShowGenError(GameState gs, string msg);
		float GetZoneSize(GameState gs);
		int GetWallHillWidth(GameState gs);
		BridgeType GetBridgeType(GameState gs, Zone zone);
		/// <summary>
		/// radius bounds the search around x and y.
		/// </summary>
		Location FindWorldLocation(GameState gs, int x, int y, int radius);
		Location FindNearbyLocation(GameState gs, Zone zone, int x, int y, int radius);
		void AddStaticWorldObject(GameState gs, StaticWorldObjectStub stub);
		void ReplaceShader(GameState gs, StaticWorldObjectStub stub, object placedObj, string shaderName);
		void AddExitTrigger(GameState gs, ZoneExit exit);
		void AddLocationTrigger(GameState gs, MyPointF pos, MyPointF size, Location loc);
		void AddPool(GameState gs, float cx, float cz, float rad);
		/// <summary>
		/// Alpha maps are float[,,], the same type as the gs.zd.alphas that AddWallSplatsZoneGen
		/// indexes by x, y and layer.
		/// </summary>
		void SetAllAlphamaps(GameState gs, float[,,] alphaMaps);
		void SetAllHeightmaps(GameState gs, float[,] heights);
	}
}

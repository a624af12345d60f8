namespace Domain.Rpg
{
	public delegate void OnWorldStubPlaced(GameState gs, StaticWorldObjectStub stub, object placedObj);

	/// <summary>
	/// A static object (tree, rock, bridge, map tile) to place in the zone: which prefab from which
	/// asset category, its name, position, rotation (degrees) and scale. OnPlacedHandler is called
	/// with the placed object.
	/// </summary>
	public class StaticWorldObjectStub
	{
		public string PrefabName { get; set; }
		public string ObjectName { get; set; }
		public MyPointF Position { get; set; }
		public MyPointF Rotation { get; set; }
		public MyPointF Scale { get; set; }
		public string AssetCategoryName { get; set; }
		public float CullingDistanceMult { get; set; }
		public bool StartActive { get; set; }
		public bool CanFade { get; set; }
		public object ExtraData { get; set; }
		public OnWorldStubPlaced OnPlacedHandler { get; set; }

		public StaticWorldObjectStub(string prefabName, string objectName, MyPointF position, MyPointF rotation,
			string assetCategoryName, float cullingDistanceMult, MyPointF scale)
		{
			PrefabName = prefabName;
			ObjectName = objectName;
			Position = position;
			Rotation = rotation;
			AssetCategoryName = assetCategoryName;
			CullingDistanceMult = cullingDistanceMult;
			Scale = scale;
			CanFade = true;
		}
	}
}

/// <summary>
/// Terrain patch sizes: each patch has HeightmapResBase samples per side, the last row shared
/// with the next patch, so patches start HeightmapResBase - 1 samples apart.
/// </summary>
public class TerrainController
{
	public const int HeightmapResBase = 129;
}

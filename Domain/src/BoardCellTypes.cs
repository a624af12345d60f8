namespace Domain
{
	/// <summary>
	/// Kinds of board cell; each valid kind (1 to 3) is drawn in its own container, layer and camera.
	/// </summary>
	public enum BoardCellTypes
	{
		BCTYPE_INVALID = 0,
		BCTYPE_NORMAL = 1,
		BCTYPE_BLOCKED = 2,
		BCTYPE_HIGHLIGHT = 3,
		MAX_BCTYPES = 4,
	}
}

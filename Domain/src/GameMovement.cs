namespace Domain
{
	/// <summary>
	/// The kind of action a piece's damage is worked out for.
	/// </summary>
	public enum GameMovement
	{
		Attack = 1,
	}
}

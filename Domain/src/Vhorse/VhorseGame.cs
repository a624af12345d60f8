namespace Domain.Vhorse
{
	/// <summary>
	/// The game kept by a horse game room; riding has no turns or board, so it holds nothing.
	/// </summary>
	public class VhorseGame
	{
	}
}

using Domain;
using Domain.Combinat;

namespace Services.Combinat
{
	/// <summary>
	/// The rules of one kind of piece: its name, and by level its health, damage, how many moves it
	/// may make in a turn and how many cells one move may reach.
	/// </summary>
	public interface ICombinatPieceHelper
	{
		string GetName();
		int GetMaxHealth(CombinatPiece piece, CombinatGame game, GameState gs);
		int GetDamage(CombinatPiece piece, CombinatGame game, GameState gs, GameMovement movement);
		int GetMoveCount(CombinatPiece piece, CombinatGame game, GameState gs);
		int GetMovementSpeed(CombinatPiece piece, CombinatGame game, GameState gs);
	}
}

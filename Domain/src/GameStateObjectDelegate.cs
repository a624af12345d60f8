/*
 * Callback taking the game state and one object; IMonsterGenService.Create takes it.
 */
namespace Domain
{
	public delegate void GameStateObjectDelegate(GameState gs, object obj);
}

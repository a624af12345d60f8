namespace Domain.Rpg
{
	/// <summary>
	/// Puts items down in the current zone, finds them by item id and takes them away; MonsterHitItem
	/// picks one up.
	/// </summary>
	public interface IItemGenService
	{
		void CreateWorldItem(GameState gs, ItemWorldGenData iwd, GameStateObjectDelegate handler);
		IWorldItem FindItem(GameState gs, string itemId);
		void Destroy(GameState gs, IWorldItem wi);
		void DestroyAllActive(GameState gs);
		Result MonsterHitItemComm(GameState gs, Command comm);
	}
}

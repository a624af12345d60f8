/*
 * Contract for zone monsters: creating from generation data, adding, finding, listing, destroying,
 * finalizing, replacing the avatar, placing in a room and culling visibility.
 */
using System.Collections.Generic;
using Domain.ClientServer;

namespace Domain.Rpg
{
	/// <summary>
	/// Creates, finds, moves and removes the monsters of the current zone, keyed by monster id.
	/// </summary>
	public interface IMonsterGenService
	{
		Result AddMonsterComm(GameState gs, Command comm);
		/// <summary>
		/// Create returns nothing, so callers get its outcome only through handler.
		/// </summary>
		void Create(GameState gs, MonsterGenData md, GameStateObjectDelegate handler);
		void AddMonster(GameState gs, IWorldMonster wm);
		IWorldMonster FindMonster(GameState gs, string id);
		IDictionary<string, IWorldMonster> GetMonsters(GameState gs);
		void Destroy(GameState gs, IWorldMonster wm);
		void DestroyAllActive(GameState gs);
		void FinalizeMonster(GameState gs, IWorldMonster comp);
		void FinalizeAvatar(GameState gs, IWorldMonster comp);
		object ReplaceAvatar(GameState gs, MonsterGenData mgd);
		void UpdateWorldObject(GameState gs, IWorldMonster wm, StubWorldObject sw, bool forceMove = false);
		void ForcePlaceMonsters(GameState gs, IRoom room);
		/// <summary>
		/// Culling defaults to maxDistance 100 and at most 20 changes.
		/// </summary>
		void CullVisibilityNear(GameState gs, float x, float z, float maxDistance = 100.0f, int maxChanges = 20);
	}
}

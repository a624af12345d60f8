namespace Domain
{
	public interface ILogService
	{
		/// <summary>
		/// Records that the player did something (or reached a state), with a value for it.
		/// </summary>
		void AddPlayerActionLog(GameState gs, string action, string val, bool actionvalIsPartition = false, bool immediateWrite = false);

		/// <summary>
		/// Records a change paid from outside the game, e.g. a real-money purchase.
		/// </summary>
		void ExternalLog(GameState gs, int etype, int ekey, long quant, int currencyTypeId, long currencyPrice, string action, bool immediateWrite = false);

		/// <summary>
		/// Records a change of an entity (etype, ekey) paid or earned in game currency.
		/// </summary>
		void InternalLog(GameState gs, int etype, int ekey, long quant, int currencyTypeId, long currencyPrice, string action, bool immediateWrite = false);
	}
}

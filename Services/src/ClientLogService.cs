/*
 * Each override runs the LogService behaviour first, then builds a PlayerActionLog stamped with
 * UTC time and the current user and character ids and passes it to Add. Add queues records under a
 * lock. Once a batch is due, it copies and clears the queue inside the lock but saves outside it,
 * so slow saving never holds up other loggers.
 */
using System;
using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// The client's log: each record goes to the state's log as in LogService, and is kept as a
	/// PlayerActionLog in the client's repository. Records are written in batches of BatchSize, or
	/// at once when immediateWrite is set.
	/// </summary>
	public class ClientLogService : LogService
	{
		public const int BatchSize = 10;

		private IRepositoryFactory _repoFact;
		/// <summary>
		/// Guarded by locking the list itself; records below the batch size wait here until a later
		/// call flushes them.
		/// </summary>
		private List<PlayerActionLog> _pending = new List<PlayerActionLog>();

		public ClientLogService(IRepositoryFactory repoFactIn)
		{
			_repoFact = repoFactIn;
		}

		public override void AddPlayerActionLog(GameState gs, string action, string val, bool actionvalIsPartition = false, bool immediateWrite = false)
		{
			base.AddPlayerActionLog(gs, action, val, actionvalIsPartition, immediateWrite);
			PlayerActionLog log = NewLog(gs, "Action", action);
			log.Val = val;
			Add(log, immediateWrite);
		}

		public override void ExternalLog(GameState gs, int etype, int ekey, long quant, int currencyTypeId, long currencyPrice, string action, bool immediateWrite = false)
		{
			base.ExternalLog(gs, etype, ekey, quant, currencyTypeId, currencyPrice, action, immediateWrite);
			Add(NewEntityLog(gs, "External", etype, ekey, quant, currencyTypeId, currencyPrice, action), immediateWrite);
		}

		public override void InternalLog(GameState gs, int etype, int ekey, long quant, int currencyTypeId, long currencyPrice, string action, bool immediateWrite = false)
		{
			base.InternalLog(gs, etype, ekey, quant, currencyTypeId, currencyPrice, action, immediateWrite);
			Add(NewEntityLog(gs, "Internal", etype, ekey, quant, currencyTypeId, currencyPrice, action), immediateWrite);
		}

		private PlayerActionLog NewLog(GameState gs, string logType, string action)
		{
			PlayerActionLog log = new PlayerActionLog();
			log.LogType = logType;
			log.Action = action;
			log.CreatedOn = DateTime.UtcNow;
			// Without a user or a character, those ids keep their defaults.
			if (gs != null && gs.user != null)
			{
				log.UserId = gs.user.Id;
			}
			if (gs != null && gs.ch != null)
			{
				log.CharacterId = gs.ch.Id;
			}
			return log;
		}

		private PlayerActionLog NewEntityLog(GameState gs, string logType, int etype, int ekey, long quant, int currencyTypeId, long currencyPrice, string action)
		{
			// Entity logs share the action log's base fields and add the entity and price ones;
			// LogType is "External" or "Internal".
			PlayerActionLog log = NewLog(gs, logType, action);
			log.EntityTypeId = etype;
			log.EntityKey = ekey;
			log.Quantity = quant;
			log.CurrencyTypeId = currencyTypeId;
			log.CurrencyPrice = currencyPrice;
			return log;
		}

		private void Add(PlayerActionLog log, bool immediateWrite)
		{
			List<PlayerActionLog> toWrite = null;
			lock (_pending)
			{
				_pending.Add(log);
				// Example: nine records waiting plus a tenth reach BatchSize, so all ten are
				// copied and written; immediateWrite flushes every waiting record, not only this
				// one.
				if (immediateWrite || _pending.Count >= BatchSize)
				{
					toWrite = new List<PlayerActionLog>(_pending);
					_pending.Clear();
				}
			}
			// With no factory or no PlayerActionLog repository the batch is dropped, since the
			// queue is already cleared.
			if (toWrite == null || _repoFact == null)
			{
				return;
			}
			IRepository<PlayerActionLog> repo = _repoFact.Find<PlayerActionLog>();
			if (repo == null)
			{
				return;
			}
			foreach (PlayerActionLog pending in toWrite)
			{
				repo.Save(pending);
			}
		}
	}
}

using System;

namespace Domain
{
	/// <summary>
	/// One record of the player's log: an action with its value ("Action"), or a change of an entity
	/// paid from outside the game ("External") or in game currency ("Internal").
	/// </summary>
	public class PlayerActionLog
	{
		public long Id { get; set; }
		public string LogType { get; set; }
		public string UserId { get; set; }
		public string CharacterId { get; set; }
		public string Action { get; set; }
		public string Val { get; set; }
		public int EntityTypeId { get; set; }
		public int EntityKey { get; set; }
		public long Quantity { get; set; }
		public int CurrencyTypeId { get; set; }
		public long CurrencyPrice { get; set; }
		public DateTime CreatedOn { get; set; }
	}
}

using System;

namespace Domain
{
	/// <summary>
	/// One real-money product the user has bought.
	/// </summary>
	public class MonetizationItemBought
	{
		public int MonetizationItemId { get; set; }
		public DateTime BoughtOn { get; set; }
	}
}

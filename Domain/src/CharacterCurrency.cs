namespace Domain
{
	/// <summary>
	/// A quantity of one currency type, as held by a character or as a change sent to the client.
	/// </summary>
	public class CharacterCurrency
	{
		public long CurrencyTypeId { get; set; }
		public long Quantity { get; set; }
	}
}

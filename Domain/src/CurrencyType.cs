namespace Domain
{
	public class CurrencyType
	{
		/// <summary>
		/// The play money animals are bought, bid on and studded with.
		/// </summary>
		public const int SuperbucksId = 2;

		public int Id { get; set; }
		public string Name { get; set; }
	}
}

namespace Domain
{
	public static class CurrencyTypeId
	{
		/// <summary>
		/// Play money.
		/// </summary>
		public const int Primary = 2;
	}
}

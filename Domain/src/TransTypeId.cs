namespace Domain
{
	/// <summary>
	/// Transaction kinds recorded with currency changes.
	/// </summary>
	public static class TransTypeId
	{
		public const int MoneyEvents = 16;
	}
}

namespace Domain
{
	/// <summary>
	/// What the key recorded with a currency change refers to.
	/// </summary>
	public static class SourceId
	{
		public const int AnimalId = 1;
	}
}

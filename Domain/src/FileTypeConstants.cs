namespace Domain
{
	public static class FileTypeConstants
	{
		/// <summary>
		/// Transaction kind for money moved by an animal trade (sale, bid).
		/// </summary>
		public const int AnimalId = 13;
	}
}

namespace Domain
{
	/// <summary>
	/// Pronouns for User.Sex: 1 male, 2 female, anything else unknown.
	/// </summary>
	public static class SexUtils
	{
		public const int Male = 1;
		public const int Female = 2;

		public static string HeShe(int sex)
		{
			return sex == Male ? "he" : sex == Female ? "she" : "they";
		}

		public static string HisHer(int sex)
		{
			return sex == Male ? "his" : sex == Female ? "her" : "their";
		}

		public static string HimHer(int sex)
		{
			return sex == Male ? "him" : sex == Female ? "her" : "them";
		}
	}
}

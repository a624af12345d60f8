namespace Domain
{
	public static class GSClientSettings
	{
		/// <summary>
		/// Prefix of the UI root object names; screens are found as "UIRoot" + name, so it is empty.
		/// </summary>
		public static string UIPrefix()
		{
			return "";
		}
	}
}

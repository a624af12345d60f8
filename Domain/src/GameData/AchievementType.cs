namespace Domain
{
	/// <summary>
	/// An achievement, earned when the score named TrackingScoreNameId reaches
	/// TrackingScoreQuantity. Url (its page, posted to the social network) and IconUrl may be
	/// relative to the environment's site and art addresses.
	/// </summary>
	public class AchievementType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool IsActive { get; set; }
		public string TrackingScoreNameId { get; set; }
		public int TrackingScoreQuantity { get; set; }
		public string Url { get; set; }
		public string IconUrl { get; set; }

		/// <summary>
		/// The page of the achievement; empty when it has none.
		/// </summary>
		public string GetUrl(IGameSettings settings)
		{
			return FullUrl(settings, Url, "SiteUrl");
		}

		public string GetIconUrl(IGameSettings settings)
		{
			return FullUrl(settings, IconUrl, "ArtUrl");
		}

		private static string FullUrl(IGameSettings settings, string url, string baseKey)
		{
			if (string.IsNullOrEmpty(url))
			{
				return "";
			}
			if (url.Contains("://") || settings == null)
			{
				return url;
			}
			string baseUrl = settings.Find(settings.Find("Env") + baseKey);
			if (string.IsNullOrEmpty(baseUrl))
			{
				return url;
			}
			return baseUrl.TrimEnd('/') + "/" + url.TrimStart('/');
		}
	}
}

using System.Collections.Generic;

namespace Domain.Guilds
{
	/// <summary>
	/// A guild with its members, tiers and pending applications.
	/// </summary>
	public class FullGuild
	{
		public Guild Data { get; set; }
		public IList<GuildMember> Members { get; set; }
		public IList<GuildTier> Tiers { get; set; }
		public IList<GuildApplication> Applications { get; set; }

		public FullGuild()
		{
			Members = new List<GuildMember>();
			Tiers = new List<GuildTier>();
			Applications = new List<GuildApplication>();
		}

		/// <summary>
		/// The tier the user holds in this guild, or null when the user is not a member.
		/// </summary>
		public GuildTier GetUserGuildTier(long userId)
		{
			if (Members == null || Tiers == null)
			{
				return null;
			}
			foreach (GuildMember mem in Members)
			{
				if (mem == null || mem.UserId != userId)
				{
					continue;
				}
				foreach (GuildTier tier in Tiers)
				{
					if (tier != null && tier.Tier == mem.Tier)
					{
						return tier;
					}
				}
				return null;
			}
			return null;
		}
	}
}

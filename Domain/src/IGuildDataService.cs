/*
 * Contract for guild storage: blank guilds, members and tiers, loading guilds by id or by a search
 * command, and saving or deleting members, tiers and applications. Every call takes the game state
 * except the three New methods.
 */
using System.Collections.Generic;
using Domain.Guilds;

namespace Domain
{
	public interface IGuildDataService
	{
		Guild NewGuild();
		GuildMember NewMember();
		GuildTier NewTier();

		Guild LoadGuild(GameState gs, long Id);
		FullGuild LoadFullGuild(GameState gs, long Id);
		IList<NameValue> GetGuildTypeList();
		IList<Guild> SearchGuilds(GameState gs, Command comm);
		IList<Guild> GetUserGuilds(GameState gs, long userId);
		bool SaveGuild(GameState gs, Guild g);
		/// <summary>
		/// fieldName picks the guild field by name, and amount is a double, so fractional changes
		/// can pass.
		/// </summary>
		bool AddAmount(GameState gs, long guildId, string fieldName, double amount);

		IList<GuildTier> GetGuildTiers(GameState gs, long guildId);
		GuildTier GetGuildTier(GameState gs, long guildId, int tier);
		bool SaveGuildTier(GameState gs, GuildTier t);

		GuildMember GetGuildMember(GameState gs, long guildId, long userId);
		bool SaveGuildMember(GameState gs, GuildMember m);
		bool DeleteGuildMember(GameState gs, GuildMember m);

		IList<GuildApplication> GetGuildApplications(GameState gs, long guildId);
		GuildApplication GetGuildApplication(GameState gs, long guildId, long userId);
		bool SaveGuildApplication(GameState gs, GuildApplication a);
		bool DeleteGuildApplication(GameState gs, GuildApplication a);
	}
}

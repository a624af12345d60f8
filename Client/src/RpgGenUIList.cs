/*
 * Builds this game's list of screen generators. It starts from the base list, or an empty one if
 * the base returns null. It then sets the shared icon button size, drops default screens and
 * appends its own entries. Each entry pairs a screen name with a generator class name, a header or
 * marker string and a flag. The flag is true only for HUD and ChatLog. Guild screen headers are
 * built from a guild name read from the settings.
 */
using System.Collections.Generic;
using UnityEngine;
using Domain;

public class RpgGenUIList : BaseGenUIList
{
	public RpgGenUIList() : base()
	{
	}
	
	public override IList<ScreenGenData> GetGenList(GameState gs)
	{
		IList<ScreenGenData> genlist = base.GetGenList(gs);
		if (genlist == null) genlist = new List<ScreenGenData>();
		// Change some default buttons size for this game...
		BaseUIGen.IconButtonWidth = 64;
		BaseUIGen.IconButtonHeight = BaseUIGen.IconButtonWidth;
		// remove unused screens
		RemoveGenItem(genlist, "GameRequests");
		RemoveGenItem(genlist, "CurrentGames");
		RemoveGenItem(genlist, "PickSkin");
		// NewGame is removed here and added again below with this game's generator, so this
		// removal must come before that addition.
		RemoveGenItem(genlist, "NewGame");
		RemoveGenItem(genlist, "Social");
		// add new to beta
		AddGenItem(genlist, "MessageBox", "RpgUIGenMessageBox", "None", false);
		AddGenItem(genlist, "Login", "RpgUIGenLogin", "Default", false);
		AddGenItem(genlist, "SignUp", "RpgUIGenSignUp", "Default", false);
		AddGenItem(genlist, "HUD", "RpgUIGenHUD", "None", true);
		AddGenItem(genlist, "MainMenu", "RpgUIGenMainMenu", "None", false);
		AddGenItem(genlist, "NewGame", "RpgUIGenNewGame", string.Empty, false);
		AddGenItem(genlist, "LoadGame", "RpgUIGenLoadGame", string.Empty, false);
		AddGenItem(genlist, "ZoneMap", "RpgUIGenZoneMap", string.Empty, false);
		AddGenItem(genlist, "WorldMap", "RpgUIGenWorldMap", string.Empty, false);
		AddGenItem(genlist, "Inventory", "RpgUIGenInventory", "Character Data", false);
		// this is a chat window that can always be shown, overlay it
		AddGenItem(genlist, "ChatLog", "RpgUIGenChatWindow", string.Empty, true);
		AddGenItem(genlist, "Loading", "RpgUIGenLoading", "None", false);
		AddGenItem(genlist, "Shop", "RpgUIGenShop", "ShopTitle", false);
		// GUILD SCREENS
		string gname = "Guild";
		// Without state, settings or a non-empty GuildName the word stays "Guild"; with "Clan" the
		// headers read "Search Clans", "Clan Results" and so on.
		if (gs!=null && gs.settings!=null) {
			gname = gs.settings.Find("GuildName");
			if (string.IsNullOrEmpty(gname)) {
				gname = "Guild";
			}
		}
		AddGenItem(genlist, "GuildSearch", "RpgUIGenGuildSearch", "Search " + gname + "s", false);
		AddGenItem(genlist, "GuildList", "RpgUIGenGuildList", gname + " Results", false);
		AddGenItem(genlist, "GuildShow", "RpgUIGenGuildShow", gname + " Info", false);
		AddGenItem(genlist, "GuildCreate", "RpgUIGenGuildCreate", "Create a " + gname, false);
		AddGenItem(genlist, "GuildApply", "RpgUIGenGuildApply", "Apply to " + gname, false);
		AddGenItem(genlist, "GuildInvite", "RpgUIGenGuildInvite", "Invite to " + gname, false);
		AddGenItem(genlist, "GuildApplications", "RpgUIGenGuildApplications", "Applications", false);
		// PLAYER SCREENS
		AddGenItem(genlist, "PlayerSearch", "RpgUIGenPlayerSearch", "Search Players", false);
		AddGenItem(genlist, "PlayerList", "RpgUIGenPlayerList", "Player Results", false);
		AddGenItem(genlist, "PlayerShow", "RpgUIGenPlayerShow", "Player Info", false);
		AddGenItem(genlist, "PlayerSkillTree", "RpgUIGenPlayerSkillTree", "Skill Tree", false);
		return genlist;
	}
}

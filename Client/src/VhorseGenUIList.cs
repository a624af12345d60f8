/*
 * Extends the inherited screen list with this game's screens. It takes the base class result first
 * and replaces it with an empty list if that result is null. It then calls AddGenItem in a fixed
 * order. Each call pairs a screen key with the name of the class that generates it and, for most
 * screens, a header.
 */
using System.Collections.Generic;

using Common;
using Domain;
using UnityEngine;

/// <summary>
/// Vhorse UI generation list.
/// </summary>
public class VhorseGenUIList : RpgGenUIList
{
	/// <summary>
	/// Gets the gen list.
	/// </summary>
	/// <returns>The gen list.</returns>
	/// <param name="gs">The game state we are generating for.</param>
	public override IList<ScreenGenData> GetGenList(GameState gs)
	{
		// Base entries come first, so every screen added below follows whatever the base class
		// already supplies.
		IList<ScreenGenData> dataList = base.GetGenList(gs);
		// A null base result becomes an empty list so that the AddGenItem calls below always have
		// a list to work on.
		if (dataList == null)
		{
			dataList = new List<ScreenGenData>();
		}

		// These screens are required
		AddGenItem(dataList, "HUD", "Default", "None", true);
		// MainMenu and PlayerShow pass no header argument, unlike the titled screens that follow.
		AddGenItem(dataList, "MainMenu", "Default");
		AddGenItem(dataList, "PlayerShow", "VhorseUIGenPlayerShow");

		AddGenItem(dataList, "EventSearch", "VhorseUIGenEventSearch", "Search Events");

		AddGenItem(dataList, "EventList", "VhorseUIGenEventList", "Event Results");
		AddGenItem(dataList, "EventShow", "VhorseUIGenEventShow", "Event");
		AddGenItem(dataList, "EventCreate", "VhorseUIGenEventCreate", "Create Event");
		AddGenItem(dataList, "EventEnter", "VhorseUIGenEventEnter", "Enter Event");
		AddGenItem(dataList, "EventEntries", "VhorseUIGenEventEntries", "Event Entries");

		AddGenItem(dataList, "GuildAnimals", "VhorseUIGenGuildAnimals", "Club Animals");
		AddGenItem(dataList, "GuildShow", "VhorseUIGenGuildShow", "Club Info");
		AddGenItem(dataList, "GuildApplications", "VhorseUIGenGuildApplications", "Applications");
		// This repeats the GuildAnimals key used above, with the header Animals instead of Club
		// Animals; both calls are made.
		AddGenItem(dataList, "GuildAnimals", "VhorseUIGenGuildAnimals", "Animals");

		AddGenItem(dataList, "AnimalBreed", "VhorseUIGenAnimalBreed", "Breed Animal");
		AddGenItem(dataList, "BuyFoundies", "VhorseUIGenBuyFoundies", "Foundation Pair");
		AddGenItem(dataList, "AnimalSell", "VhorseUIGenAnimalSell", "Sell Animal");
		AddGenItem(dataList, "AnimalRelease", "VhorseUIGenAnimalRelease", "Release Animal");

		AddGenItem(dataList, "PlayerLog", "VhorseUIGenPlayerLog", "Player Log");
		AddGenItem(dataList, "AnimalSearch", "VhorseUIGenAnimalSearch", "Search Animals");
		AddGenItem(dataList, "AnimalList", "VhorseUIGenAnimalList", "Animal Results");
		AddGenItem(dataList, "AnimalShow", "VhorseUIGenAnimalShow", "Animal");
		AddGenItem(dataList, "AnimalEvents", "VhorseUIGenAnimalEvents", "Animal Events");

		AddGenItem(dataList, "TakeTurn", "VhorseUIGenTakeTurn", "Take Turn");

		AddGenItem(dataList, "Store", "VhorseUIGenStore", "Store");

		AddGenItem(dataList, "Inventory", "VhorseUIGenInventory", "Inventory");
		AddGenItem(dataList, "StoreItem", "VhorseUIGenStoreItem", "Shop Item");
		AddGenItem(dataList, "StoreCategory", "VhorseUIGenStoreCategory", "Shop Category");

		// The PickSkin key is generated by VhorseUIGenAvatar, so a key and its class name need not
		// match.
		AddGenItem(dataList, "PickSkin", "VhorseUIGenAvatar", "Avatar");

		AddGenItem(dataList, "Quests", "VhorseUIGenQuests", "Quests");

		AddGenItem(dataList, "AnimalBids", "VhorseUIGenAnimalBids", "Animal Bids");
		AddGenItem(dataList, "PlayerBids", "VhorseUIGenPlayerBids", "My Bids");

		AddGenItem(dataList, "Friends", "VhorseUIGenFriends", "My Friends");

		AddGenItem(dataList, "GuildMembers", "VhorseUIGenGuildMembers", "Guild Members");

		AddGenItem(dataList, "Ranches", "VhorseUIGenRanches", "Ranches");

		// Callers receive a list even when the base class returned null.
		return dataList;
	}
}

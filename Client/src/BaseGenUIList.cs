/*
 * Builds the list of screens the client can show. It starts from the list the base class returns,
 * or from a new empty list if that is null. It then appends one entry per screen, each with a
 * screen name, the style "Default" and a header text key.
 */
using Domain;
using System.Collections.Generic;
using UnityEngine;

// this class maintains the list of possible screens to show to the user
//
public class BaseGenUIList : GenUIList
{
   // get the list of screens for login
   //
   public override IList<ScreenGenData> GetGenList(GameState gs)
   {
      // Entries from the base class come first, and the ones added below follow in the order
      // written.
      IList<ScreenGenData> ret = base.GetGenList(gs);
      // A null from the base class is replaced by an empty list, so the AddGenItem calls always
      // have a list to fill.
      if(null == ret) 
         ret = new List<ScreenGenData>();

      // HUD and Achievements pass an explicit false as a fifth argument; every later entry uses
      // the four-argument form.
      AddGenItem(ret, "HUD", "Default", "None", false);
      
      AddGenItem(ret, "Achievements", "Default", "Achievements", false);
      
      AddGenItem(ret, "Login", "Default", "Log In");
      AddGenItem(ret, "SignUp", "Default", "Sign Up");
      AddGenItem(ret, "Friends", "Default", "Players");
      AddGenItem(ret, "CurrentGames", "Default", "CurrentGames");
      AddGenItem(ret, "PickSkin", "Default", "PickYourSkin");
      AddGenItem(ret, "Credits", "Default", "Credits");
      AddGenItem(ret, "GameRequests", "Default", "GameRequests");
      AddGenItem(ret, "Monetization", "Default", "GetMoreCoins");
      AddGenItem(ret, "Shop", "Default", "ShopTitle");
      AddGenItem(ret, "SecondaryMenu", "Default", "OptionsAndHelp");
       AddGenItem(ret, "Tutorial", "Default", "None");
       AddGenItem(ret, "Social", "Default", "OnlineGamesPlayers");
       AddGenItem(ret, "PrivacyPolicy", "Default", "PrivacyPolicy");
       AddGenItem(ret, "Loading", "Default", "None");
       AddGenItem(ret, "NewGame", "Default", "NewGame");
       AddGenItem(ret, "Help", "Default", "Help");
       AddGenItem(ret, "MainMenu", "Default", "MainMenu");
       AddGenItem(ret, "Message", "Default", "Message");
       AddGenItem(ret, "EndGameSocial", "Default", "Blank");
       AddGenItem(ret, "Options", "Default", "Options");

       AddGenItem(ret, "AchievementPopup", "Default", "None");

      // When the base class returned a non-null list, this is that same list instance with the new
      // entries appended.
      return ret;
      
   }
   
   
}

/*
 * Builds the main menu. It creates a base window with a close button, attaches a MainMenuHandler
 * to the root, and adds a column of six buttons: new game, social, shop, monetization, secondary
 * menu and logout. The buttons are spaced YSkip() apart going down from YStart(). Four of them use
 * ButtonScreenNameHandler, while new game and logout have their own handlers, and only new game
 * passes the "ButtonHighlight" sprite. If the new game button cannot be created, the rest of the
 * column is skipped.
 */
using UnityEngine;
using Domain;
using Services;

// UI for main menu
//
public class BaseUIGenMainMenu : BaseUIGen
{
   // constructor
   //
   public BaseUIGenMainMenu()
      : base()
   {
   }
   
   // create UI
   //
   public override GameObject CreateUI(GameState gs, 
                                       string name, 
                                       string header,  
                                       float width, 
                                       float height, 
                                       string layerName = "",
                                       UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
   {
      // A null game state or an empty name stops the build before any objects are created.
      if(null == gs ||
          string.IsNullOrEmpty(name))
         return null;

      GameObject parent = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
      if(null == parent)
         return null;

      GameObject panel = UITools.GetPanel(parent);
      if(null == panel)
         return null;

      UIFactory uiFactory = new UIFactory();
      GameObject go = null;

      // Close button
      //
      AddCloseButton(gs, parent, string.Empty);


      // The handler is attached before any menu button exists.
      parent.AddComponent<MainMenuHandler>();
       
       

       // layout values
       //
       
       float xPos = 0;
       float yPos = YStart();
       
       // The width and height parameters are replaced with the standard button size, so every menu
       // button is the same size.
       width = ButtonWidth();
       height = ButtonHeight();
       
       float ySkip = YSkip();
       
       // new game button
       //
       go = uiFactory.Create(gs, 
                             "Button",
                             parent, 
                             "NewGameButton",
                             new Rect(xPos, yPos, width, height),
                             "StartNewGame",
                             "MainMenuNewGameButtonHandler","ButtonHighlight");
       // For example, with YStart() 200 and YSkip() 70 the rows fall at 200, 130, 60, -10, -80 and
       // -150.
       yPos = yPos-ySkip;
       
       // Only the new game button is checked; if a later button fails to be created, the remaining
       // ones are still created.
       if(null == go)
           return parent;
       
       // social button
       //
       go = uiFactory.Create(gs, 
                             "Button",
                             parent, 
                             "SocialButton",
                             new Rect(xPos, yPos, width, height),
                             "OnlineGamesPlayers",
                             "ButtonScreenNameHandler");
       // The social button's text key is the same one the screen list uses as the Social screen's
       // header.
       yPos = yPos-ySkip;
       
       // shop button
       //
       go = uiFactory.Create(gs, 
                             "Button",
                             parent, 
                             "ShopButton",
                             new Rect(xPos, yPos, width, height),
                             "ShopTitle",
                             "ButtonScreenNameHandler");
       yPos = yPos-ySkip;

       
       // monetization button
       //
       go = uiFactory.Create(gs, 
                             "Button",
                             parent, 
                             "MonetizationButton",
                             new Rect(xPos, yPos, width, height),
                             "GetMoney",
                             "ButtonScreenNameHandler");
       yPos = yPos-ySkip;
       
       // secondary menu button
       //
       go = uiFactory.Create(gs, 
                             "Button",
                             parent, 
                             "SecondaryMenuButton",
                             new Rect(xPos, yPos, width, height),
                             "OptionsAndHelp",
                             "ButtonScreenNameHandler");
       yPos = yPos-ySkip;
       
       // logout button
       //
       go = uiFactory.Create(gs, 
                             "Button",
                             parent, 
                             "LogoutButton",
                             new Rect(xPos, yPos, width, height),
                             "Logout",
                             "LogoutButtonHandler");
       yPos = yPos-ySkip;


      // The root object is returned once the column is built, whichever buttons were actually
      // created after the first.
      return parent;
   }
}

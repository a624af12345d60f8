/*
 * Builds the end-of-game screen. After the usual input checks it shrinks the requested height, has
 * BaseUIGen create the window, raises the close button, adds a "YouWon!" label and then stacks
 * share, like and invite buttons. All three buttons route to EndGameSocialButtonHandler.
 * EndGameSocialScreenHandler is attached to the root between the label and the buttons. The result
 * is the root object, or null when the inputs, the base window or its panel are missing.
 */
using Domain;
using UnityEngine;

// UI for the game completion screen, with posts to Facebook
//
public class BaseUIGenEndGameSocial : BaseUIGen
{
   // constructor
   //
   public BaseUIGenEndGameSocial()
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
      // The height is cut to 60% before anything else, so a requested height of 500 builds a base
      // window 300 high.
      height *= 0.6f;
       
       if(null == gs ||
           string.IsNullOrEmpty(name))
         return null;

      GameObject parent = base.CreateUI(gs, name, header, width, height, layerName);
      if(null == parent)
         return null;

      GameObject panel = UITools.GetPanel(parent);
      if(null == panel)
         return null;

      GameObject go = null;
      UIFactory uiFactory = new UIFactory();

      // Close button
      //
      AddCloseButton(gs, parent, string.Empty);

      // The close button is looked up by the name "CloseButton"; if no child has that name, the
      // repositioning below is skipped.
      GameObject closeButton = GameObjectUtils.FindChild(parent, "CloseButton");
      
      if(null != closeButton)
      {
          Vector3 pos = closeButton.transform.localPosition;
          // Only y changes: the button rises by 8% of DefaultScreenHeight, for example 64 units
          // when that height is 800.
          closeButton.transform.localPosition = new Vector3( pos.x,
                                                             pos.y + DefaultScreenHeight * 0.08f,
                                                             pos.z);
      }
      
       // message
      go = uiFactory.Create(gs, 
            "Label",
            parent, 
            "TopText",
            new Rect(0, DefaultScreenHeight*0.25f, ButtonWidth(), ButtonHeight()), 
            "YouWon!",
            string.Empty,
            string.Empty,
            default(Color));
       
       // The screen handler goes on the root object, not on the panel.
       parent.AddComponent<EndGameSocialScreenHandler>();
       
       
       // The buttons go down from y = 60 in steps of YSkip(); with a skip of 70 they sit at 60,
       // -10 and -80.
       float offset = BaseUIGen.YSkip();
       float ypos = 60.0f;
               // share button
             //
             go = uiFactory.Create(gs, 
                                   "Button", 
                                   parent, 
                                   "ShareButton",
                                    new Rect(0, ypos, ButtonWidth(), ButtonHeight()),
                                    "ShareWithFriends",
                                    "EndGameSocialButtonHandler");
             ypos -= offset;
       
               // like button
             //
             go = uiFactory.Create(gs, 
                                   "Button", 
                                   parent, 
                                   "LikeButton",
                                    new Rect(0, ypos, ButtonWidth(), ButtonHeight()),
                                    "LikeOnFacebook",
                                    "EndGameSocialButtonHandler");
             ypos -= offset;
       
              // invite button
            //
            go = uiFactory.Create(gs, 
                                  "Button", 
                                  parent, 
                                  "InviteButton",
                                   new Rect(0, ypos, ButtonWidth(), ButtonHeight()),
                                   "InviteFriends",
                                   "EndGameSocialButtonHandler");
      
      // Here go holds only the invite button, and the root object is returned whether or not that
      // button was created.
      if(null == go)
         return parent;
       
      return parent;
   }
}

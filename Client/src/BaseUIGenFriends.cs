/*
 * Builds the friends screen on top of the base window. It adds close, refresh and previous/next
 * buttons, an invite button placed relative to the close button, and an empty "PageCont" object
 * with its own UIPanel. A FriendsScreenHandler is attached to the root last. Null input, or a
 * missing base window or panel, yields null.
 */
using UnityEngine;
using Domain;
using Services;

// UI for friends invite ui
//
public class BaseUIGenFriends : BaseUIGen
{
   // constructor
   //
   public BaseUIGenFriends()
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
       
       if(null == gs ||
           string.IsNullOrEmpty(name))
         return null;

      GameObject parent = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
      if(null == parent)
         return null;

      GameObject panel = UITools.GetPanel(parent);
      // go is the root object itself and serves as the invite button's parent.
      GameObject go = parent;
      if(null == panel)
         return null;

      GameObject ret = null;
      UIFactory uiFactory = new UIFactory();

      // Close button
      //
      AddCloseButton(gs, parent, string.Empty);
       
        // refresh button
      //
      AddRefreshButton(gs, parent);

      // Prev/Next buttons
      //
      AddPrevNextButtons(gs, parent);

      // invite button
      //
       GameObject closeButton = GameObjectUtils.FindChild(parent, "CloseButton");
       // The invite button is created only when a child named "CloseButton" exists.
       if(null != closeButton)
       {
           float width_b = 110.0f;
           float height_b = 60.0f;

           // The invite button mirrors the close button across x = 0 and moves 30 to the right: a
           // close button at x = 200 puts it at x = -170, on the same y.
           float xPos = 30 - closeButton.transform.localPosition.x;
           float yPos = closeButton.transform.localPosition.y;
           
           ret = uiFactory.Create(gs, 
                 "Button",
                 go, 
                 "InviteButton",
                  new Rect(xPos, yPos, width_b, height_b),
                  "Invite",
                  "InviteFriendsButtonHandler");
           // If the invite button cannot be created, the method returns here, and neither PageCont
           // nor FriendsScreenHandler is added.
           if(null == ret)
               return parent;
       }
       
       
      // panel for left/right items
      //
      ret = new GameObject();
      ret.name = "PageCont";
      // PageCont is parented to the panel's parent, which makes it a sibling of the panel rather
      // than a child. It sits on the layer named UILayer.
      ret.transform.parent = panel.transform.parent;
      ret.layer = LayerMask.NameToLayer("UILayer");
      ret.AddComponent<UIPanel>();

      parent.AddComponent<FriendsScreenHandler>();  
 
      return parent;
   }
}

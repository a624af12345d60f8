/*
 * Builds the game-requests screen in the same shape as the friends screen but without an invite
 * button. It creates the base window, close and refresh buttons, a GameRequestsScreenHandler on
 * the root, previous/next buttons and an empty "PageCont" sibling of the panel with its own
 * UIPanel.
 */
using UnityEngine;
using Domain;
using Services;

// UI for game requests
//
public class BaseUIGenGameRequests : BaseUIGen
{
   // constructor
   //
   public BaseUIGenGameRequests()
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
      if(null == panel)
         return null;

      GameObject go = null;

      // Close button
      //
      AddCloseButton(gs, parent, string.Empty);
       
        // refresh button
      //
      AddRefreshButton(gs, parent);
       
       // Here the handler is attached before the previous/next buttons are created.
       parent.AddComponent<GameRequestsScreenHandler>();
       
      // Prev/Next buttons
      //
      AddPrevNextButtons(gs, parent);

      // panel for left/right items
      //
      go = new GameObject();
      go.name = "PageCont";
      // Parenting PageCont to the panel's parent keeps it beside the panel rather than inside it,
      // with a UIPanel of its own.
      go.transform.parent = panel.transform.parent;
      go.layer = LayerMask.NameToLayer("UILayer");
      go.AddComponent<UIPanel>();

      // The root object is returned; the PageCont object is reached only through the scene
      // hierarchy.
      return parent;
   }
}

/*
 * Builds the monetization screen as a paged layout. It creates a base window with a centre header
 * pivot, attaches a MonetizationScreenHandler to the root, adds close and previous/next buttons,
 * and adds an empty "PageCont" sibling of the panel with its own UIPanel.
 */
using UnityEngine;
using Domain;
using Services;

// controls the monetization UI
//
public class BaseUIGenMonetization : BaseUIGen
{
   // constructor
   //
   public BaseUIGenMonetization()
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

      // UIWidget.Pivot.Center is passed regardless of the headerPivot argument.
      GameObject parent = base.CreateUI(gs, name, header, width, height, layerName, UIWidget.Pivot.Center);
      if(null == parent)
         return null;

      GameObject panel = UITools.GetPanel(parent);
      if(null == panel)
         return null;

      // The handler is attached before the close and previous/next buttons are added.
      parent.AddComponent<MonetizationScreenHandler>();
       
      // Close button
      //
      AddCloseButton(gs, parent, string.Empty);

      // Prev/Next buttons
      //
      AddPrevNextButtons(gs, parent);

      // panel for left/right items
      //
      GameObject go = null;
      go = new GameObject();
      go.name = "PageCont";
      // PageCont is parented to the panel's parent, so it sits beside the panel rather than inside
      // it.
      go.transform.parent = panel.transform.parent;
      go.layer = LayerMask.NameToLayer("UILayer");
      go.AddComponent<UIPanel>();

      return parent;
   }
}

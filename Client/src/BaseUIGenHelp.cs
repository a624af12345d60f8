/*
 * Builds the help screen. It creates a base window with a close button, attaches a
 * HelpScreenHandler to the root, and adds one top-left pivoted "HelpText" label in Arial, set up
 * for multi-line text. The label is created with no text.
 */
using UnityEngine;
using Domain;
using Services;

// UI for help screen
// 
public class BaseUIGenHelp : BaseUIGen
{
   // constructor
   //
   public BaseUIGenHelp()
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
       
      GameObject parent = base.CreateUI(gs, name, header, width, height, layerName);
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
       
       // screen handler
       //
       parent.AddComponent<HelpScreenHandler>();  
       
       // help
       //
       go = uiFactory.Create(gs, 
                             "Label",
                             parent, 
                             "HelpText",
                             new Rect(0, DefaultScreenHeight*0, 450, 450), 
                             string.Empty,
                             string.Empty,
                             string.Empty,
                             Color.white,
                             UIWidget.Pivot.TopLeft,
                             string.Empty,
                             "Arial");
       
       // The label is found under the name it was created with; if no UILabel is found, the
       // settings below are skipped.
       UILabel label = GameObjectUtils.GetComponentNamed < UILabel >(go, "HelpText");
       if(null != label)
       {
           label.multiLine = true;
           // Up to 25 lines are allowed, and with shrinkToFit off the text is not scaled down to
           // fit the label.
           label.maxLineCount = 25;
           label.shrinkToFit = false;
           label.OverrideScale = 0.8f;
           label.MakePixelPerfect();
       }
       


      // Both branches return the root object, so a missing label does not fail the screen.
      if(null == go)
         return parent;
       
      return parent;
   }
}

using UnityEngine;
using Domain;
using Services;

// UI to display an announcement at startup
// useful to send messages to the player
//
public class BaseUIGenMessage : BaseUIGen
{
   // constructor
   //
   public BaseUIGenMessage()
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

      // The width given here is also used below, to size the message label at 90% of it.
      GameObject parent = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
      if(null == parent)
         return null;

      GameObject panel = UITools.GetPanel(parent);
      if(null == panel)
         return null;

      UIFactory uiFactory = new UIFactory();
       
       parent.AddComponent<MessageScreenHandler>();  
       
       // define the message
       //
       GameObject go;
       
       // The label starts empty; MessageScreenHandler is attached before it and is expected to
       // fill in the text.
       string msg = string.Empty;
       

       
       go = uiFactory.Create(gs, 
                             "Label",
                             parent, 
                             "MessageText",
                             new Rect(0, 10, width*0.9f, 200), 
                             msg);
       
       // set the properties
       //
       UILabel label = GameObjectUtils.GetComponentNamed < UILabel >(go, "MessageText");
       if(null != label)
       {
           // Wrapping is set at 90% of the window width, and shrinkToFit scales long text down
           // instead of letting it overflow.
           label.lineWidth = (int)(width*0.9f);
           label.shrinkToFit = true;
           label.MakePixelPerfect();
       }
       

      // close button, use the gen close button to give it a chance 
      // to cover most of the same init that we use everywhere (fonts, themes..)
      //
      Rect rect = new Rect(0, -100, ButtonWidth(), ButtonHeight());
      // This button is named "CloseButton", the name the other screens look up, and sits 100 units
      // below centre.
      go = uiFactory.Create(gs, 
                            "Button",
                            parent, 
                            "CloseButton",
                            rect,
                            "Ok",
                            "CloseButtonHandler");

       return parent;
   }
}

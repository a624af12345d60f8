/*
 * Builds the login screen in one of two layouts chosen from settings. Both layouts add a
 * TabInputAccelerator to the panel and a "Privacy Policy" button at the top. When "Env" is "Dev"
 * or "GamePrefix" is "Vhorse", it builds an email/password form with an age checkbox, a status
 * line and log-in, sign-up and play-locally buttons. That form is preceded by a Facebook button
 * and an "or" label unless the prefix is "Vhorse". Otherwise it shows the Facebook button, the age
 * checkbox, the status line and two store download buttons, with elements stacked downward from
 * YStart() by multiples of YSkip().
 */
using UnityEngine;
using Domain;
using Services;


public class BaseUIGenLogin : BaseUIGen
{
   // constructor
   //
   public BaseUIGenLogin()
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
      // Both settings are read once and decide the layout below; any value other than the ones
      // tested leads to the second layout.
      string env = gs.settings.Find("Env");
      string gameID = gs.settings.Find("GamePrefix");

      // The accelerator is attached to the panel, not to the root object.
      panel.AddComponent<TabInputAccelerator>();

      float buttonWidth = ButtonWidth();
      float buttonHeight = ButtonHeight();
       
      // privacy button
      //
      go = uiFactory.Create(gs, 
            "Button",
            parent, 
            "PrivacyPolicyButton",
            new Rect(0, DefaultScreenHeight / 2 - buttonHeight / 2.0f - 13, buttonWidth, buttonHeight),
            "Privacy Policy",
            "ButtonScreenNameHandler");
       
       
       // "Vhorse" gets the form layout in every environment, while other game prefixes get it only
       // when Env is "Dev".
       if(env == "Dev" || gameID == "Vhorse")
       {
           
           // layout values
           //
           
           float yPos = YStart()+45;
           
           float xPos = 0;
           
           
           // The width and height parameters are overwritten with the button size, so from here on
           // the caller's window size is not used for controls.
           width = ButtonWidth();
           height = ButtonHeight();
           
           float inputHeight = InputHeight();
           // The step between groups is 85% of YSkip(); with YSkip() 100 that is 85.
           float ySkip = YSkip()*0.85f; // this is the separation between groups

           UILabel lab = null;

           // fb login
           //
           if(gameID != "Vhorse")
           {
               go = uiFactory.Create(gs, 
                                     "Button",
                                     parent, 
                                     "FacebookLoginButton",
                                     new Rect(xPos, yPos, 300, 46),
                                     string.Empty,
                                     "FacebookLoginButtonHandler","FacebookLoginButton");

                       // The step after the Facebook button is 20 less than a full ySkip, so with
                       // ySkip 85 it moves 65 down.
                       yPos = yPos-(ySkip-20);
               
               go = uiFactory.Create(gs, 
                                           "Label",
                                      parent, 
                                     "OrText",
                                      new Rect(xPos, yPos, width, height), 
                                     "CapOr"); 
               yPos = yPos - ySkip;
               
               // The "or" label is found by name and drawn at 1.7 scale; if it is not found, it
               // keeps its default size.
               lab = GameObjectUtils.GetComponentNamed < UILabel >(go, "OrText");
               if(null != lab)
               {
                   lab.OverrideScale = 1.7f;
                   lab.MakePixelPerfect();
               }
           }

           // email
           //
           go = uiFactory.Create(gs, 
                                 "Input",
                                 parent, 
                                 "1EmailInput",
                                  new Rect(xPos, yPos, width, inputHeight),
                                 "Email:");
           yPos = yPos - ySkip;

           // password
           //
           go = uiFactory.Create(gs, 
                                 "Input",
                                 parent, 
                                 "2PasswordInput",
                                  new Rect(xPos, yPos, width, inputHeight),
                                 "Password:");
           yPos = yPos - ySkip;
           
           // The password field is found by name under the root and masked; if the lookup fails,
           // the field stays plain text.
           UIInput input = GameObjectUtils.GetComponentNamed < UIInput >(parent, "2PasswordInput");
           if(null != input)
           {
               input.isPassword = true;
           }

           float cWidth = 300;

           // The checkbox sits left of the 300-wide label at -300 / 2 - 30 = -180, and its y is
           // half a step back up from yPos, minus 8.
           float chXPos = -cWidth/2.0f - 30;
           float chYPos = yPos + ySkip*0.5f - 8;
           
           
           go = uiFactory.Create(gs, 
                                 "Checkbox",
                                 parent, 
                                 "OldEnoughCheck",
                                 new Rect(chXPos,chYPos,31,31));
           UICheckbox check = GameObjectUtils.GetComponentNamed < UICheckbox >(go, "OldEnoughCheck");
           // The checkbox starts unchecked every time the screen is built.
           if(null != check)
               check.isChecked = false;
           
           go = uiFactory.Create(gs, 
                                 "Label",
                                 parent, 
                                 "OldEnoughLabel",
                                 new Rect(0,chYPos+2,cWidth,20),
                                      "I am at least 13 years old."
                                 );
           // The label is pivoted on its left side at x = 0, just right of the checkbox.
           lab = GameObjectUtils.GetComponentNamed < UILabel >(go, "OldEnoughLabel");
           if(null != lab)
           {
               lab.OverrideScale = 1.0f;
               lab.pivot = UIWidget.Pivot.Left;
               lab.MakePixelPerfect();
           }
           
           // status
           //
           go = uiFactory.Create(gs, 
                                 "Label",
                                 parent, 
                                 "StatusText",
                                 new Rect(xPos, yPos - ySkip/3.0f, width, height), 
                                 string.Empty);
           lab = GameObjectUtils.GetComponentNamed < UILabel >(go, "StatusText");
           if(null != lab)
           {
               // If no font named "Arial" is found, the label keeps the font the factory gave it;
               // it still gets three lines, no shrinking and the error colour.
               UIFont font = UITools.FindFont( gs, "Arial" );
               if ( font != null ) lab.font = font;
               lab.multiLine = true;
               lab.maxLineCount = 3;
               lab.shrinkToFit = false;
               lab.OverrideScale = 0.9f;
               lab.color = UITools.ErrorColor;
               lab.MakePixelPerfect();
           }


           // This leaves a step and a half between the status row and the log-in button, which is
           // 127.5 with ySkip 85.
           yPos = yPos - ySkip*1.5f;
           
           // login
           //
           go = uiFactory.Create(gs, 
                                 "Button",
                                 parent, 
                                 "LoginButton",
                                  new Rect(xPos, yPos, width, height),
                                 "Log In",
                                 "LoginButtonHandler");
           yPos = yPos - ySkip;
           
           // sign up hdr
           //
           go = uiFactory.Create(gs, 
                                 "Button",
                                 parent, 
                                 "SignUpButton",
                                  new Rect(xPos, yPos, width, height),
                                 "Sign Up",
                                 "ButtonScreenNameHandlerCloseAll");
           yPos = yPos - ySkip;
    

           // play locally
           //
           go = uiFactory.Create(gs, 
                                 "Button",
                                 parent, 
                                 "LocalPlayButtonLogin",
                                  new Rect(xPos, yPos, width, height),
                                 "Play Locally",
                                 "PlayLocallyButtonHandler");
                      yPos = yPos - ySkip;
       }
       else //this is for android and apple
       {
           // The second layout starts 10 above YStart() and uses a step of 110% of YSkip(), with
           // mediumGap stretching some steps by a further 1.2.
           float yPos = YStart()+10;
           float xPos = 0;
           width = ButtonWidth();
           height = ButtonHeight();
           float ySkip = YSkip()*1.1f; // this is the separation between groups
           float mediumGap = 1.2f;
           
           // fb login
           //

           go = uiFactory.Create(gs, 
                                 "Button",
                                 parent, 
                                 "FacebookLoginButton",
                                 new Rect(xPos, yPos, 300, 46),
                                 string.Empty,
                                 "FacebookLoginButtonHandler","FacebookLoginButton");
           // With YSkip() 70, ySkip is 77 here and this step is 69.3.
           yPos = yPos-ySkip*0.9f;


           float cWidth = 300;
           
           // ySkip*1/3 is evaluated left to right as (ySkip*1)/3 in float, so the checkbox sits a
           // third of a step above yPos, about 25.7 with ySkip 77.
           float chYPos = yPos + ySkip*1/3;
           float chXPos = -cWidth/2.0f - 30;
           
           
           go = uiFactory.Create(gs, 
                                 "Checkbox",
                                 parent, 
                                 "OldEnoughCheck",
                                 new Rect(chXPos,chYPos,31,31));
           UICheckbox check = GameObjectUtils.GetComponentNamed < UICheckbox >(go, "OldEnoughCheck");
           if(null != check)
               check.isChecked = false;
           
           go = uiFactory.Create(gs, 
                                 "Label",
                                 parent, 
                                 "OldEnoughLabel",
                                 new Rect(0,chYPos+2,300,20),
                                 "I am at least 13 years old.",
                                 string.Empty,
                                 string.Empty,
                                 default(Color));
           UILabel lab = GameObjectUtils.GetComponentNamed < UILabel >(go, "OldEnoughLabel");
           if(null != lab)
           {
               lab.OverrideScale = 1.0f;
               lab.pivot = UIWidget.Pivot.Left;
               lab.MakePixelPerfect();
           }

           // The status line goes only 10 lower before its own ySkip/3 offset, so it sits just
           // under the checkbox row.
           yPos = yPos - 10;

           // status field
           //
           go = uiFactory.Create(gs, 
                                 "Label",
                                 parent, 
                                 "StatusText",
                                 new Rect(xPos, yPos - ySkip/3.0f, width, height), 
                                 string.Empty,
                                 string.Empty,
                                 string.Empty,
                                 default(Color));
           lab = GameObjectUtils.GetComponentNamed < UILabel >(go, "StatusText");
           if(null != lab)
           {
               UIFont font = UITools.FindFont( gs, "Arial" );
               if ( font != null ) lab.font = font;
               lab.multiLine = true;
               lab.maxLineCount = 3;
               lab.shrinkToFit = false;
               lab.OverrideScale = 0.9f;
               lab.color = UITools.ErrorColor;
               lab.MakePixelPerfect();
           }

           // Each medium gap is ySkip * 1.2, which is 92.4 when ySkip is 77.
           yPos = yPos - ySkip*mediumGap;

           // OR
           //
           go = uiFactory.Create(gs, 
                                 "Label",
                                 parent, 
                                 "OrText1",
                                 new Rect(xPos, yPos, width, height), 
                                 "OR"); 
           yPos = yPos - ySkip*mediumGap;

           // The label is looked up as "OrText1", matching the name used to create it in this
           // layout.
           lab = GameObjectUtils.GetComponentNamed < UILabel >(go, "OrText1");
           if(null != lab)
           {
               lab.OverrideScale = 1.7f;
               lab.MakePixelPerfect();
           }
           

           // apple download
           //
           go = uiFactory.Create(gs, 
                                 "Button",
                                 parent, 
                                 "AppleDownloadButton",
                                 new Rect(xPos, yPos, 300, 104),
                                 string.Empty,
                                 "AppleDownloadButtonHandler","AppleAppBigIcon");
           yPos= yPos-ySkip*mediumGap;

           
           // android download
           //
           go = uiFactory.Create(gs, 
                                 "Button",
                                 parent, 
                                 "AndroidDownloadButton",
                                 new Rect(xPos, yPos, 300, 105),
                                 string.Empty,
                                 "AndroidDownloadButtonHandler","GooglePlayBigIcon");
           yPos = yPos - ySkip;
           
       }
       

      // In both layouts the root object is returned even when individual controls failed to be
      // created.
      return parent;
   }
}

/*
 * Builds the event creation form on top of the base frame. It adds a close button and attaches
 * VhorseEventCreateScreenHandler, then lays out an error label, a name row, a purse and
 * level-range row, three lists and a Create button. Rows move down through yPos, and the second
 * row moves right through a running leftX cursor. The lists and the button use fixed coordinates
 * instead.
 */
using System;
using Common;
using UnityEngine;
using Domain;
using Services;
using System.Collections.Generic;


    /// <summary>
    /// Event creation screen: name, purse, level range, and the type, class and breed lists.
    /// </summary>
    public class VhorseUIGenEventCreate : BaseUIGen
    {
        public VhorseUIGenEventCreate() {}

        public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
        {
            // With no state or screen name, null is returned before any object is created.
            if (gs == null || string.IsNullOrEmpty(name)) { return null; }

            GameObject ob = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
            if (ob == null) { return null; }

            GameObject panel = UITools.GetPanel(ob);
            // A missing panel returns null even though the screen object already exists.
            if (panel == null) { return null; }
            
            UIFactory uiFactory = new UIFactory();
            GameObject item = null;

            AddCloseButton(gs, ob, string.Empty);

            ob.AddComponent<VhorseEventCreateScreenHandler>();
            
            float scrHeight = BaseUIGen.DefaultScreenHeight;
            float scrWidth = 520;
            // The left column starts 60 in from the left edge of a 520-wide form, giving -200.
            float leftX = -scrWidth/2 + 60;
            // With a default height H, the error row is at H/2 - 120, the name row at H/2 - 165,
            // and the purse row at H/2 - 220.
            float yPos = scrHeight/2 - 120;
            float labelH = 45;

            // clear error text
            item = uiFactory.Create(gs,"Label", ob, "ErrorText", new Rect(0, yPos, scrWidth, labelH), string.Empty, string.Empty, string.Empty, Color.red);
            // If the error label fails, the screen comes back with only the close button and the
            // handler.
            if (item == null) { return ob; }

            yPos -=  labelH;

            // Name
            leftX = -scrWidth/2 + 60;
            item = uiFactory.Create(gs,"Label", ob, "EventNameLabel", new Rect(-190, yPos, 150, labelH), "Event Name:");
            // input
            float inputW = 380;
            // This input is centred at -100 + 190 = 90 and is 20 narrower than inputW.
            item = uiFactory.Create(gs,"Input", ob, "EventNameInput", new Rect( -100 + inputW/2, yPos, inputW-20, labelH-5), string.Empty); 
            
            // row 2
            leftX = -scrWidth/2 + 60;
            float width25 = 90;
            float buttonW = 100;
            float buttonH = 45;
            // The purse row drops 10 more than a label height, which leaves a gap below the name
            // row.
            yPos -= labelH+10;
            // balance
            item = uiFactory.Create(gs,"Label", ob, "PurseLabel", new Rect( leftX-25, yPos, width25, labelH), "Purse:");
            // input
            leftX += width25;
            // The purse input sits one label width (90) right of the label start.
            item = uiFactory.Create(gs,"Input", ob, "PurseInput", new Rect( leftX , yPos, 120 - 10, labelH-5), string.Empty);
            
            // level range
            leftX += width25 + 10;
            // The level label uses a fixed X of 20 and does not use leftX.
            item = uiFactory.Create(gs,"Label", ob, "LevelRangeLabel", new Rect( 20, yPos, buttonW, buttonH), "Levels:");
            
            // leftX is -110 after the purse input and -10 after the level label step, so the
            // min-level input lands at 95.
            leftX += buttonW + 5;
            width25 = 80;
            item = uiFactory.Create(gs,"Input", ob, "MinLevelInput", new Rect(leftX, yPos, width25, buttonH-5), string.Empty);
            
            // ... hyphen
            leftX += width25 -25;
            width25 = 30;
            item = uiFactory.Create(gs,"Label", ob, "LeveltoLabel", new Rect( leftX, yPos, width25, buttonH), "-");
            
            // Adding 30 + 30 puts the max-level input at 210.
            leftX += width25 + 30;
            width25 = 80;
            item = uiFactory.Create(gs,"Input", ob, "MaxLevelInput", new Rect(leftX, yPos, width25, buttonH-5), string.Empty);
            
            // listEventType
            buttonH = 160;
            // The type and class lists stack on the left, 180 apart in Y.
            item = uiFactory.Create(gs,"List", ob, "EventTypeInput", new Rect(-140, 50, 200, buttonH), "Type", string.Empty, string.Empty);
            
            item = uiFactory.Create(gs,"List", ob, "ClassTypeInput", new Rect(-140, -130, 200, buttonH), "Class", string.Empty, string.Empty);
            
            buttonH = 335;
            // The breed list is taller and sits in the right column.
            item = uiFactory.Create(gs,"List", ob, "BreedTypeInput", new Rect(130, -40, 200,buttonH), "Breed", string.Empty, string.Empty);
            
            
            // Event Create button
            buttonW = BaseUIGen.ButtonWidth();
            buttonH = BaseUIGen.ButtonHeight();
            // The Create button is centred horizontally near the bottom of the form.
            leftX = 0;
            yPos = -270;
            item = uiFactory.Create(gs,"Button", ob, "CreateEventButton", new Rect(leftX , yPos,buttonW,buttonH), "Create", "VhorseEventCreateButtonHandler", string.Empty);
            
            
            

            return ob;


        }





    }

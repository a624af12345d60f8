/*
 * Builds the foundation-pair purchase screen. It adds a close button and attaches
 * VhorseBuyFoundiesScreenHandler, then stacks a 400 by 440 "Breed" list in the centre, a Buy
 * button below it wired to VhorseBuyFoundiesButtonHandler, and a red error label at the bottom.
 */
using Common;
using UnityEngine;
using Domain;
using Services;
using System.Collections.Generic;


    public class VhorseUIGenBuyFoundies : BaseUIGen
    {
        public VhorseUIGenBuyFoundies() {}

        public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
        {
            if (gs == null || string.IsNullOrEmpty(name)) { return null; }

            GameObject ob = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
            if (ob == null) { return null; }

            GameObject panel = UITools.GetPanel(ob);
            if (panel == null) { return null; }
            
            UIFactory uiFactory = new UIFactory();
            GameObject item = null;

            AddCloseButton(gs, ob, string.Empty);

            ob.AddComponent<VhorseBuyFoundiesScreenHandler>();
            

            item = uiFactory.Create(gs,"List", ob, "Breed", new Rect(0,40, 400,440), "Breed", string.Empty, string.Empty);
            // If the breed list cannot be created, the screen is returned without the Buy button
            // or the error label.
            if (item == null) { return ob; }

            item = uiFactory.Create(gs,"Button", ob, "FoundationPairButton", new Rect(0,-270, 260,60), "Buy", "VhorseBuyFoundiesButtonHandler", string.Empty);
            
            
            // The error label is placed 40 below the Buy button, at y -310 against -270.
            item = uiFactory.Create(gs,"Label", ob, "ErrorText", new Rect(0,-310, 500,30), string.Empty, string.Empty, string.Empty, Color.red);
             
            
            return ob;

        }




    }

/*
 * Builds the horse show screen at a fixed 1050 by 750 size. It adds a close button and attaches
 * VhorseAnimalShowScreenHandler, then places a red error label near the bottom and a "Type" list
 * on the right.
 */
using System;
using Common;
using UnityEngine;
using Domain;
using Services;


    public class VhorseUIGenAnimalShow : BaseUIGen
    {
        public VhorseUIGenAnimalShow() {}
        public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
        {
            if (gs == null || string.IsNullOrEmpty(name)) { return null; }

            // The width and height arguments are replaced by 1050 and 750, so callers cannot
            // resize this screen.
            GameObject ob = base.CreateUI(gs, name, header, 1050, 750, layerName, headerPivot);
            if (ob == null) { return null; }

            GameObject panel = UITools.GetPanel(ob);
            if (panel == null) { return null; }
            
            //------------------------------------

            UIFactory uiFactory = new UIFactory();
            GameObject item = null;

            
            AddCloseButton(gs, ob, string.Empty);

            ob.AddComponent<VhorseAnimalShowScreenHandler>();


            item = uiFactory.Create(gs,"Label", ob, "ErrorText", new Rect(0, -295, 500, 30), string.Empty, string.Empty, string.Empty, Color.red);
            // If the error label fails, the screen is returned without the Type list.
            if (item == null) { return ob; }

            // training type / container
            item = uiFactory.Create(gs,"List", ob, "TrainTypeInput", new Rect(350,40, 200,270), "Type", string.Empty, string.Empty);

            
            return ob;




        }


    } //..... End class

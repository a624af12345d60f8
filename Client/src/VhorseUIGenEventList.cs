/*
 * Builds the event list screen. It has close and previous/next buttons from BaseUIGen,
 * VhorseEventListScreenHandler attached, and a red error label at the top.
 */
using Common;
using UnityEngine;
using Domain;
using Services;


    public class VhorseUIGenEventList : BaseUIGen
    {
        public VhorseUIGenEventList() {}

        public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
        {
            // Returns null when gs is null, name is empty, the base screen fails, or no panel is
            // found.
            if (gs == null || string.IsNullOrEmpty(name)) { return null; }

            GameObject ob = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
            if (ob == null) { return null; }

            GameObject panel = UITools.GetPanel(ob);
            if (panel == null) { return null; }
            
            UIFactory uiFactory = new UIFactory();
            GameObject item = null;

            AddCloseButton(gs, ob, string.Empty);
            AddPrevNextButtons(gs, ob);

            ob.AddComponent<VhorseEventListScreenHandler>();
            
            // The error label sits at y 310, near the top of this screen rather than the bottom.
            float yPos = 310;

            // clear error text
            item = uiFactory.Create(gs,"Label", ob, "ErrorText", new Rect(0, yPos, 500, 30), string.Empty, string.Empty, string.Empty, Color.red);
            // The screen is returned whether or not the error label was created.
            if (item == null) { return ob; }

            return ob;


        }





    }

/*
 * Builds the event entry screen: the base screen plus a close button, with
 * VhorseEventEnterScreenHandler attached and no other controls.
 */
using Common;
using UnityEngine;
using Domain;
using Services;


    public class VhorseUIGenEventEnter : BaseUIGen
    {
        public VhorseUIGenEventEnter() {}

        public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
        {
            // Returns null when gs is null, name is empty, the base screen fails, or the screen
            // has no panel.
            if (gs == null || string.IsNullOrEmpty(name)) { return null; }

            GameObject ob = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
            if (ob == null) { return null; }

            GameObject panel = UITools.GetPanel(ob);
            if (panel == null) { return null; }

            AddCloseButton(gs, ob, string.Empty);

            ob.AddComponent<VhorseEventEnterScreenHandler>();
            

            return ob;

        }




    }

/*
 * Builds the horse sell screen: the base screen plus a close button, with
 * VhorseAnimalSellScreenHandler attached and no other controls.
 */
using Common;
using UnityEngine;
using Domain;
using Services;


    public class VhorseUIGenAnimalSell : BaseUIGen
    {
        public VhorseUIGenAnimalSell() {}

        public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
        {
            // Returns null when gs is null, name is empty, the base screen fails, or no panel is
            // found.
            if (gs == null || string.IsNullOrEmpty(name)) { return null; }

            GameObject ob = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
            if (ob == null) { return null; }

            GameObject panel = UITools.GetPanel(ob);
            if (panel == null) { return null; }

            AddCloseButton(gs, ob, string.Empty);

            ob.AddComponent<VhorseAnimalSellScreenHandler>();

            return ob;


        }





    }

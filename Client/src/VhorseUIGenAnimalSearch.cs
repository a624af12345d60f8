/*
 * Builds the horse search screen on top of the base screen. It adds a close button and attaches
 * VhorseAnimalSearchScreenHandler, then lays out label-and-control rows from the top down by
 * moving one Y cursor: name, for-sale, for-stud, min and max age, my-horses and player number. A
 * breed list sits at a fixed spot on the right, followed by an "- OR -" label, an Animal ID field,
 * and Search and Clear buttons that share VhorseAnimalSearchButtonHandler. Each control gets its
 * own name string, which is how the checkboxes are looked up again below.
 */
using Common;
using UnityEngine;
using Domain;
using Services;
using System.Collections.Generic;


    public class VhorseUIGenAnimalSearch : BaseUIGen
    {
        public VhorseUIGenAnimalSearch() {}

        /// <summary>
        /// Returns null if gs is null, name is empty, the base screen fails, or the screen has no
        /// panel. Once those checks pass, it returns the screen even if some later control could
        /// not be created.
        /// </summary>
        public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
        {
            if (gs == null || string.IsNullOrEmpty(name)) { return null; }

            GameObject ob = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
            if (ob == null) { return null; }

            // The panel is only checked for existence, so a screen without one is rejected before
            // any control is added.
            GameObject panel = UITools.GetPanel(ob);
            if (panel == null) { return null; }

            UIFactory uiFactory = new UIFactory();
            GameObject item = null;

            AddCloseButton(gs, ob, string.Empty);

            ob.AddComponent<VhorseAnimalSearchScreenHandler>();

            float scrWidth = 520;
            float scrHeight = BaseUIGen.DefaultScreenHeight;
            float textHeight = 45;
            // The Y cursor starts 110 units below half the default screen height. Each row then
            // subtracts textHeight (45), so rows sit 45 apart: Horse Name is 45 below ErrorText,
            // and Player# is 315 below it.
            float lblTop1Y = scrHeight/2 - 110;
            float inputW = scrWidth;
            float inputH = textHeight;

            // clear error text
            item = uiFactory.Create(gs,"Label", ob, "ErrorText", new Rect(0, lblTop1Y, inputW, inputH), string.Empty, string.Empty, string.Empty, Color.red);
            // If the error label cannot be created, the screen comes back with only its close
            // button and handler and no search fields.
            if (item == null) { return ob; }

            // Name (optional)
            lblTop1Y -= textHeight;
            item = uiFactory.Create(gs,"Label", ob, "HorseNameLabel", new Rect(-190, lblTop1Y, 150, inputH), "Horse Name:");
            // input
            inputW = 380;
            item = uiFactory.Create(gs,"Input", ob, "HorseNameInput", new Rect( -110 + inputW/2, lblTop1Y, inputW, inputH-5), string.Empty);

            // OnSale
            lblTop1Y -= textHeight;
            item = uiFactory.Create(gs,"Label", ob, "OnSaleLabel", new Rect(-210, lblTop1Y, 130, inputH), "For Sale:");
            // checkbox
            item = uiFactory.Create(gs,"Checkbox", ob, "OnSaleInput", new Rect(-115, lblTop1Y, textHeight, textHeight), string.Empty);
            // Finds the checkbox component by the name just given and starts it unchecked. If the
            // lookup returns null, the box keeps its default state.
            UICheckbox chk1 = GameObjectUtils.GetComponentNamed<UICheckbox>(item, "OnSaleInput");
            if (chk1 != null) chk1.isChecked = false;

            // Stud
            lblTop1Y -= textHeight;
            item = uiFactory.Create(gs,"Label", ob, "ForStudLabel", new Rect(-210, lblTop1Y, 130, inputH), "For Stud:");
            // checkbox
            item = uiFactory.Create(gs,"Checkbox", ob, "ForStudInput", new Rect(-115, lblTop1Y, textHeight, textHeight), string.Empty);
            UICheckbox chk2 = GameObjectUtils.GetComponentNamed<UICheckbox>(item, "ForStudInput");
            if (chk2 != null) chk2.isChecked = false;

            // Age Min
            inputW = 120;
            lblTop1Y -= textHeight;
            item = uiFactory.Create(gs,"Label", ob, "AgeMinLabel", new Rect(-205, lblTop1Y, inputW, inputH), "Minimum Age: ");
            // Age Min input
            inputW = 50;
            item = uiFactory.Create(gs,"Input", ob, "AgeMinInput", new Rect(-105, lblTop1Y, inputW, inputH-5), "0");

            // Age Max
            inputW = 120;
            lblTop1Y -= textHeight;
            item = uiFactory.Create(gs,"Label", ob, "AgeMaxLabel", new Rect(-205, lblTop1Y, inputW, inputH), "Maximum Age: ", "30");
            // Age Max input
            inputW = 50;
            item = uiFactory.Create(gs,"Input", ob, "AgeMaxInput", new Rect(-105, lblTop1Y, inputW, inputH-5), string.Empty);

            // MyHorse checkbox
            lblTop1Y -= textHeight;
            item = uiFactory.Create(gs,"Label", ob, "MyHorseLabel", new Rect(-200, lblTop1Y, 130, inputH), "My Horses");
            // checkbox
            item = uiFactory.Create(gs,"Checkbox", ob, "MyHorseInput", new Rect(-110, lblTop1Y, textHeight, textHeight), string.Empty);
            UICheckbox chk3 = GameObjectUtils.GetComponentNamed<UICheckbox>(item, "MyHorseInput");
            if (chk3 != null) chk3.isChecked = false;

            // PlayerID
            inputW = 120;
            lblTop1Y -= textHeight;
            item = uiFactory.Create(gs,"Label", ob, "PlayerIdLabel", new Rect(-210, lblTop1Y, inputW, inputH), "Player#: ", "30");
            // PlayerID input
            inputW = 100;
            item = uiFactory.Create(gs,"Input", ob, "PlayerIdInput", new Rect(-105, lblTop1Y, inputW, inputH-5), string.Empty);

            // Breed list
            lblTop1Y += inputH;
            item = uiFactory.Create(gs,"List", ob, "BreedTypeInput", new Rect(110, -10, 260, 400), "Breed");

            // OR
            inputW = 100;
            lblTop1Y -= textHeight + textHeight;
            item = uiFactory.Create(gs,"Label", ob, "OrLabel", new Rect(-160, lblTop1Y, inputW, inputH), "- OR - ", "30");

            inputW = 120;
            lblTop1Y -= textHeight;
            item = uiFactory.Create(gs,"Label", ob, "AnimalIdLabel", new Rect(-210, lblTop1Y, inputW, inputH), "Animal ID: ", "30");
            // Animal ID input
            inputW = 100;
            item = uiFactory.Create(gs,"Input", ob, "AnimalIdInput", new Rect(-105, lblTop1Y, inputW, inputH-5), string.Empty);

            // Search/Clear buttons
            inputW = BaseUIGen.ButtonWidth()/2;
            inputH = BaseUIGen.ButtonHeight();

            float btnLeft = -inputW/2 - 10;
            float btnTop = -280;
            // Search and Clear both use VhorseAnimalSearchButtonHandler; here they differ only in
            // name and caption.
            item = uiFactory.Create(gs,"Button", ob, "SearchAnimalButton", new Rect(btnLeft, btnTop, inputW, inputH), "Search", "VhorseAnimalSearchButtonHandler", string.Empty);

            item = uiFactory.Create(gs,"Button", ob, "ClearButton", new Rect(-btnLeft, btnTop, inputW, inputH), "Clear", "VhorseAnimalSearchButtonHandler", string.Empty);

            return ob;


        }


    }  //..... End class.....

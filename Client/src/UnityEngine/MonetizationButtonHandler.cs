/*
 * Handles a buy button on the monetization screen. It checks the game state and requires an
 * enclosing MonetizationScreenHandler. It ignores clicks within five seconds of the last accepted
 * one. It then finds the product from the button name and shows a wait message.
 */
using Common;
using Domain;
using System;
namespace UnityEngine {
	public class MonetizationButtonHandler : BaseBehaviour {
	    private DateTime LastBuyClickTime = DateTime.UtcNow.AddSeconds(-20.0);
        public MonetizationButtonHandler()
        {
        }
	    protected override void InnerOnClick(string nm)
	    {
	        if (gs == null || gs.user == null || gs.data == null || gs.ch == null || gs.fact == null) {
                ShowMessage("Internal error");
	            return;
	        }
	        MonetizationScreenHandler handler = GameObjectUtils.FindInParents<MonetizationScreenHandler>(gameObject);
	        if (handler == null) {
	            return;
	        }
            if (LastBuyClickTime > DateTime.UtcNow.AddSeconds(-5.0)) {
                return; 
            }
            // Buttons are named "Button" plus the item id, so "Button7" becomes 7. A name that
            // does not parse leaves typeId at 0.
            if (nm != null) {
                nm = nm.Replace("Button", string.Empty);
            }
            int typeId = 0;
            int.TryParse(nm, out typeId);
            MonetizationItem item = gs.data.Get<MonetizationItem>(typeId);
			// An unknown id, or an item without a ProductId, stops here with a message and does
			// not reset the cool-down.
			if(item == null || string.IsNullOrEmpty(item.ProductId)) {
                ShowMessage("Unknown item");
                return;
            }
            ShowMessage("Just a moment...");
            LastBuyClickTime = DateTime.UtcNow;
	    }
        private void ShowMessage(string txt)
        {
            if (string.IsNullOrEmpty(txt)) {
                return;
            }
            gs.Message(txt);
        }
	}
}

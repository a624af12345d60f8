/*
 * Handles clicks on the store item screen. Two buttons spin the preview horse held by the parent
 * screen handler, and BuyItem purchases the parent's shop item. A purchase sends a BuyShopItem
 * command over the realtime client, updates the displayed currency, hides the buy button and adds
 * a matching Item to the character's inventory, all without waiting for a reply. Rotation runs as
 * a coroutine that spreads a fixed angle over a short time.
 */
using Common;
using Services;
using Domain;
using Domain.Vhorse;
using System.Collections;
using System.Collections.Generic;
using Domain.Rpg;
using UnityEngine;

public class VhorseStoreItemButtonHandler : BaseBehaviour
{
    private void StartRotate( GameObject go, float amount )
    {
        // Each press starts its own coroutine, so rapid presses overlap and their rotations add
        // together.
        StartCoroutine(this.RotateAmount(go, amount, .2f));
    }

    /// <summary>
    /// Each frame turns the object about its Y axis by rotAmount * deltaTime / time, spreading the
    /// angle evenly over time seconds. At 60 frames per second, 15 degrees over 0.2 seconds is
    /// about 1.25 degrees a frame. The loop stops on the first frame where elapsed time passes
    /// time, and that frame does not rotate.
    /// </summary>
    private IEnumerator RotateAmount(GameObject go, float rotAmount, float time )
    {
        if(go == null || rotAmount == 0 || time <= 0 ) { yield break; }

        float totalTime = 0; 
        while(true)
        {
            // The coroutine yields first, so the first turn happens on the next frame.
            yield return 1;
            totalTime = totalTime + Time.deltaTime;
            if(totalTime > time ) { break; }

            go.transform.Rotate( 0.0f, rotAmount * Time.deltaTime / time, 0.0f);
        }
    }

    protected override void InnerOnClick( string nm )
    {
        if (gs.fact == null || gs.user == null || gs.ch == null) { return; }
        VhorseCharacter ch;
        ch = gs.ch as VhorseCharacter;
        if (ch == null) { return; }

        VhorseStoreItemScreenHandler parent = GameObjectUtils.FindInParents<VhorseStoreItemScreenHandler>(this.gameObject);
        IScreenService screenService = gs.fact.GetInstance<IScreenService>();

        if (nm == "RotateHorseRight")
        {
            GameObject horse = parent.horse2;
            StartRotate(horse, 15.0f);
            return;
        }
        if (nm == "RotateHorseLeft")
        {
            GameObject horse = parent.horse2;
            StartRotate(horse, -15.0f);
            return;
        }


        // Only the purchase needs the parent's shop item; the rotate buttons above have already
        // returned.
        if (parent == null || parent.shopitem == null ) { return; }

        if (nm == "BuyItem")
        {
            CurrencyService currencyService = gs.fact.GetInstance<CurrencyService>();
            long cost = parent.shopitem.CurrencyQuantity;

            screenService.SetText( gs, "StoreItem", "OrbText", "Purchasing...");

            ClientCommandService cms = gs.fact.GetInstance<ClientCommandService>();
            Command cmd = new Command();
            cmd.Name = "BuyShopItem";
            cmd.SetVar("shopitemid", string.Empty + parent.shopitem.Id);
            cmd.SetVar("quantity",  "1");
            RealtimeClient.SendCommand(cmd);

            // just directly edit tokens

            long newtkns;
            // Currency type 1 is taken off the cached tokens locally. For any other type, the
            // money shown is re-read from the currency service as type 2, with no local deduction.
            if( parent.shopitem.CurrencyTypeId == 1 )
            {
                newtkns = gs.user.Tokens - cost;

                gs.user.Tokens = gs.user.Tokens - System.Convert.ToInt32(cost);
                screenService.SetText( gs, "StoreItem", "TokenText", newtkns + string.Empty);
                screenService.SetText(gs, "HUD", "TokenText", StrUtils.PrintCommaValue(newtkns) + " " + currencyService.GetCurrencyName(gs, 1));
            }
            else
            {
                long money = currencyService.GetQuantity( gs, 2 );
                screenService.SetText( gs, "StoreItem", "MoneyText", StrUtils.PrintCommaValue(money) + string.Empty );
                screenService.SetText(gs, "HUD", "MoneyText", StrUtils.PrintCommaValue(money) + " " + currencyService.GetCurrencyName(gs, 2));
            }

            GameObject go = GameObjectUtils.FindChild(gameObject, "BuyItem" );
            // Hiding the buy button keeps this screen from sending a second purchase.
            go.SetActive(false);
            screenService.SetText( gs, "StoreItem", "OrbText", "Item Purchased!");


            // put item on character
            ItemType dbItem = gs.data.Get<ItemType>( parent.shopitem.EntityKey );
            if (dbItem == null) { return; }
            Item itemToAdd = new Item();

            // The instance id is the item type id plus a suffix from the current inventory size.
            // Type 7 with 3 items gives 7-3, and with an empty inventory it gives 7-1.
            string itemInstanceId = dbItem.Id + "-1";
            IList<Item> items = ((RpgCharacter) ch).GetItems().GetAllInventory( gs, ch );
            if( items.Count > 0 )
            {
                itemInstanceId = dbItem.Id + "-" + items.Count;
            }
            itemToAdd.Id = itemInstanceId;
            itemToAdd.Name = dbItem.Name;
            itemToAdd.ItemTypeId = dbItem.Id;
            itemToAdd.EquipSlotId = dbItem.FirstEquipSlotId;
            itemToAdd.Quantity = 1;

            Inventory inv = ((RpgCharacter) ch).GetItems();

            inv.AddItem(gs, ch, itemToAdd, true, true );

            return;
        }


    }
}

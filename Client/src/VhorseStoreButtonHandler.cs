/*
 * Handles clicks on the store screen by branching on the clicked control's name. Fixed buttons
 * open the web store, buy a month of subscription, buy wild catches or show the foundation screen,
 * while encoded names open a shop category page or a single item. Each purchase checks the price
 * against the user's cached tokens and sends a BuyShopItem command. It then updates the displayed
 * token count and the cached user data locally, without waiting for a server reply. The fixed-name
 * checks are separate if statements, so after a purchase the name is still tested against the
 * prefix patterns further down.
 */
using Common;
using Services;
using Domain;
using Domain.Vhorse;

public class VhorseStoreButtonHandler : BaseBehaviour
{
    protected override void InnerOnClick( string nm )
    {
        // Every later branch reads the factory, user or character, so the click is ignored until
        // all three are set.
        if (gs.fact == null || gs.user == null || gs.ch == null) { return; }
        VhorseCharacter ch;
        ch = gs.ch as VhorseCharacter;
        // Only a VhorseCharacter goes on; any other character type ends the click here.
        if (ch == null) { return; }

        VhorseStoreScreenHandler parent = GameObjectUtils.FindInParents<VhorseStoreScreenHandler>(this.gameObject);
        IScreenService screenService = gs.fact.GetInstance<IScreenService>();

        if (nm == "ButtonViewStore")
        {
            long uid = gs.user.DatabaseId;
            string uname = gs.user.FullName;
            // The user's database id is appended directly after the StoreURL setting value,
            // followed by the user's full name as the pname parameter.
            string urlStr = gs.settings.Find("StoreURL") + uid + "&pname=" + uname;
            URLUtils.OpenURL(gs, urlStr, true);
            return;
        }



        if (nm == "ButtonAddMonth")
        {
            CurrencyService currencyService = gs.fact.GetInstance<CurrencyService>();
            // 24 monthly
            // 30 days
            long v = currencyService.GetTokenCost(gs, 24, 111111, 30);
            if (v > gs.user.Tokens)
            {
                screenService.SetText(gs, "Store", "OrbText", "You can not afford this");
                return;
            }
            screenService.SetText(gs, "Store", "OrbText", "Purchasing...");
            ClientCommandService cms = gs.fact.GetInstance<ClientCommandService>();
            Command cmd = new Command();
            cmd.Name = "BuyShopItem";
            cmd.SetVar("shopitemid",  "2");
            cmd.SetVar("quantity",  "1");
            cms.GetData( gs, cmd, false );

            // just directly edit tokens

            long newtkns = gs.user.Tokens - v;

            screenService.SetText( gs, "Store", "TokenText", newtkns + "");
            screenService.SetText(gs, "HUD", "TokenText", StrUtils.PrintCommaValue(newtkns) + " " + currencyService.GetCurrencyName(gs, 1));

            screenService.SetText( gs, "Store", "OrbText", "One Month Subscription Purchased!");
            // An expired subscription restarts from now instead of extending the old end date. One
            // that ended yesterday becomes now plus 30 days, while one ending in 10 days becomes
            // 40 days from now.
            if(gs.user.SubscriptionEnds < System.DateTime.UtcNow) { gs.user.SubscriptionEnds = System.DateTime.UtcNow; }
            System.DateTime ends = gs.user.SubscriptionEnds;
            System.DateTime newtime = ends.AddDays( 30 );

            screenService.SetText(gs, "Store", "subText", "Subscription Expires: \n" + newtime);

            gs.user.SubscriptionEnds = newtime;
            // The cached tokens are reduced last; Convert.ToInt32 throws OverflowException if the
            // cost is outside the int range.
            gs.user.Tokens = gs.user.Tokens - System.Convert.ToInt32(v);
        }


        if (nm == "ButtonAddWild")
        {
            CurrencyService currencyService = gs.fact.GetInstance<CurrencyService>();

            int currencyQualifierId = 50001;
            long v = currencyService.GetTokenCost(gs, 1, currencyQualifierId, 4);
            if (v > gs.user.Tokens)
            {
                screenService.SetText(gs, "Store", "OrbText", "You can not afford this");
                return;
            }
            screenService.SetText(gs, "Store", "OrbText", "Purchasing...");
            ClientCommandService cms = gs.fact.GetInstance<ClientCommandService>();
            Command cmd = new Command();
            cmd.Name = "BuyShopItem";
            cmd.SetVar("shopitemid",  "3");
            cmd.SetVar("quantity",  "1");
            cms.GetData( gs, cmd, false );

            // just directly edit tokens

            long newtkns = gs.user.Tokens - v;

            screenService.SetText( gs, "Store", "TokenText", newtkns + "");
            screenService.SetText(gs, "HUD", "TokenText", StrUtils.PrintCommaValue(newtkns) + " " + currencyService.GetCurrencyName(gs, 1));
            screenService.SetText( gs, "Store", "OrbText", "4 Wild Catches Purchased!");

            // The count is read under the same qualifier id used for the price, so it shows
            // whatever the currency service holds at this moment.
            long wildCount = currencyService.GetQuantity(gs, currencyQualifierId);
            screenService.SetText( gs, "Store", "WildText", wildCount + " Wild Horse Catches Available");

            gs.user.Tokens = gs.user.Tokens - System.Convert.ToInt32(v);
        }
        else if(nm == "FoundationPairButton")
        {
            screenService.ShowScreen( gs, "BuyFoundies", true );
        }


        string subnm = string.Empty;
        // A category name has this layout: submenubut, a two-digit category, one separator
        // character, a two-digit start position, one separator, then a name. For example,
        // submenubut05_02_Saddles gives category 5, start 2 and name Saddles.
        if (nm.Length > 10)
        {
            subnm = nm.Substring(0,10);

            if(subnm == "submenubut")
            {
                // int.Parse throws on non-digit input, so names with this prefix must follow the
                // layout exactly; category 00 does nothing.
                int shopCategory = int.Parse(nm.Substring(10,2));
                if(shopCategory > 0)
                {
                    ShopItem _shopItem = new ShopItem();
                    _shopItem.ShopCategory = shopCategory;
                    _shopItem.Name = "None";
                    _shopItem.Quantity = 0;

                    // get any page info if it is there.
                    int startPos = 0;
                    string pos = nm.Substring(13,2);
                    if(pos != "00")
                    {
                        startPos = int.Parse(nm.Substring(13,2));
                    }
                    // On this ShopItem, Quantity carries the page start position, not an item
                    // count; a position of 00 leaves it at 0.
                    if(startPos >  0)
                    {
                        _shopItem.Quantity = startPos;
                    }

                    // Everything from index 16 to the end is the name; the literal None keeps the
                    // default name.
                    subnm = nm.Substring(16, nm.Length-16);
                    if( subnm != "None")
                    {
                        _shopItem.Name = subnm;
                    }

                    // The current top screen is removed before the category screen is shown with
                    // the ShopItem built above.
                    screenService.RemoveTopScreen( gs );
                    screenService.ShowScreen(gs, "StoreCategory", true, _shopItem );
                }
            }
        }

        // Names that start with ButtonViewShopItem end in a numeric id, so ButtonViewShopItem42
        // opens item 42. An id below 1, or one not found in gs.data, shows an error instead.
        if(nm.Length >= 18 )
        {
            subnm = nm.Substring(0,18);
            if(subnm == "ButtonViewShopItem")
            {
                int shopItemId = int.Parse(nm.Remove(0,18));

                if(shopItemId < 1)
                {
                    screenService.SetText( gs, "Store", "OrbText", "Error with selected item");
                }
                else
                {
                    ShopItem shopItem = gs.data.Get<ShopItem>(shopItemId);
                    if(shopItem != null)
                    {
                        screenService.ShowScreen( gs, "StoreItem", true, shopItem );
                    }
                    else
                    {
                        screenService.SetText( gs, "Store", "OrbText", "Error with selected item");
                    }
                }

            }
        }
    }
}

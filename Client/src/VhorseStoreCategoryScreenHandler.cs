/*
 * Renders one page of a shop category with up to four items. ShowData unpacks a ShopItem carrier
 * into the shopCategory, ItemSlot and pg fields and then calls ShowPage, which reads those fields,
 * so they must be set before it runs. ShowPage clears the generated widgets and sets the header
 * label, plus the sub-category buttons for categories 2 and 3. It hides all four item slots, then
 * walks the shop items, counting matches until it has this page's share. Each chosen item fills
 * the next slot with name, price, a view button and either an icon sprite or a live equipment
 * prefab. Paging arrows are buttons handled by VhorseStoreButtonHandler whose names carry
 * category, target page and slot filter.
 */
using Common;
using Services;
using Domain;
using UnityEngine;
using Domain.Vhorse;
using Domain.Rpg;
using System.Collections.Generic;

/// <summary>
/// Shows one store category four items per page, with sub-category buttons and previous and next
/// arrows built as submenubut names.
/// </summary>
public class VhorseStoreCategoryScreenHandler : PageScreenHandler
{
    public GameObject[] removeButton;
    /// <summary>
    /// Category number matched against ShopItem.ShopCategory; 1 is drawn with icons, and 1, 2, 3
    /// and 6 also set a page label.
    /// </summary>
    public int shopCategory = 0;
    /// <summary>
    /// Zero-based page index copied from the carrier's Quantity and passed to ShowPage by ShowData.
    /// </summary>
    public int pg = 0;
    /// <summary>
    /// Equip slot name used as a filter; "None" turns the filter off. It is also appended to both
    /// arrow button names, so paging keeps the same filter.
    /// </summary>
    public string ItemSlot = "None";
    /// <summary>
    /// Returns the key this handler is registered under; it must stay unique among screens.
    /// </summary>
    public override string GetScreenName()
    {
        return "StoreCategory";
    }

    /// <summary>
    /// The base call runs first, even when obj is not a ShopItem.
    /// </summary>
    public override void ShowData(object obj = null )
    {
        // The ShopItem here is a carrier only: ShopCategory is the category, Name the slot filter,
        // Quantity the page.
        base.ShowData(obj);

        ShopItem shopData = obj as ShopItem;
        // A null or non-ShopItem argument returns here, leaving the fields and the page drawn last
        // time untouched.
        if (shopData == null) { return; }

        ShopItem sitem = (ShopItem)shopData;
        shopCategory = sitem.ShopCategory;
        ItemSlot = sitem.Name;
        pg = sitem.Quantity;

        // Clears leftover error and header text from a previous visit before the page is rebuilt.
        SetText("ErrorText", string.Empty);
        SetText("Header",  string.Empty);

        // Draws the page from the fields just set; ShowPage takes the page index, not an item
        // offset.
        ShowPage(pg);

        // The cast result is only used to log when gs.data is not VhorseGameData; ShowPage has
        // already run by then.
        VhorseGameData data = gs.data as VhorseGameData;
        if (data == null) { Debug.Log("null data"); }
    }

    /// <summary>
    /// Rebuilds the whole page for zero-based page startPos, using shopCategory and ItemSlot as set
    /// by ShowData.
    /// </summary>
    public override void ShowPage( int startPos )
    {
        GameObject pageGo = GetPageCont();
        // Everything created below goes under pageGo, so clearing it first keeps repeated redraws
        // from stacking buttons and icons.
        GameObjectUtils.DestroyAllChildren(pageGo );

        GameObject cont = GameObjectUtils.FindChild( gameObject, "PageCont" );
        // If PageCont is missing the method stops here, after pageGo has already been emptied but
        // before the slots are reset.
        if(cont == null ){ return; }

        GameObjectUtils.DestroyAllChildren(cont);

        UIFactory factory = new UIFactory();

        GameObject go = null;
        List<ShopItem> list;
        // The list is copied so the Reverse below does not reorder gs.data.ShopItems itself.
        list = new List<ShopItem>(gs.data.ShopItems);

        // Categories other than 1 list items in reverse of the data order.
        if (shopCategory != 1)
        { list.Reverse();
        }

        // Placeholders only; both are replaced by lookups for each item below.
        EquipSlot slot = new EquipSlot();
        ItemType itemType = new ItemType(); 
        int cnt= 0;

            UISprite bgsprite = null;
            float posx = 0;
            float posy = 0;
            float width = 50;
            float height = 50;

            float baseAspect = 4.0f/3.0f;
            float scrAspect = (1.0f*Screen.width)/Screen.height;
            // Scales the 1024 width by the screen aspect against 4:3; e.g. 16:9 gives 1024 * 1.778
            // / 1.333 = 1365.
            float baseWidth = 1024 * scrAspect / baseAspect;
            float scrHeight = ScreenInfo.height;

            float orgx = - (baseWidth/2);
            float orgy = scrHeight/2;

            string spriteName = string.Empty;
            string bname = string.Empty;

            GameObject equipPrefab = null;
            GameObject itemGo = null;

            // The layout is anchored on the first item panel, so that child must exist or this
            // throws.
            GameObject datGo = GameObjectUtils.FindChild(gameObject, "bgspecialitem1" );
            Vector3 datPos = datGo.transform.localPosition;
            posx = datPos.x;
            posy = datPos.y;
            Vector3 datScale = datGo.transform.localScale;
            width = datScale.x;
            height = datScale.y;

            // The sub-category row starts 75 units in from the left edge of the first panel and 40
            // above its top edge; e.g. a panel at x 0 and width 200 gives posx -100 + 75 = -25.
            posx = posx - (width/2) + 75;
            posy = posy + (height/2) + 40;

            if(shopCategory == 1 )
            {
                SetText("pagelbl", "GOODIES");
            }

            // tack shop
            if(shopCategory == 2)
            {
                // Each button is 150 wide and the next starts 170 further right, leaving a 20 unit
                // gap.
                SetText("pagelbl", "TACK SHOP");
                // Page 00 and the slot suffix in these names are parsed back by
                // VhorseStoreButtonHandler to filter the category.
                go = factory.Create(gs, "Button", pageGo, "submenubut02_00_Bridle", new Rect(posx, posy, 150, 40),  "Bridles", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
                go = factory.Create(gs, "Button", pageGo, "submenubut02_00_Saddle", new Rect(posx, posy, 150, 40),  "Saddles", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
                go = factory.Create(gs, "Button", pageGo, "submenubut02_00_SaddlePad", new Rect(posx, posy, 150, 40),  "Saddle Pads", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
                go = factory.Create(gs, "Button", pageGo, "submenubut02_00_Halter", new Rect(posx, posy, 150, 40),  "Halters", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
                go = factory.Create(gs, "Button", pageGo, "submenubut02_00_HorseGear", new Rect(posx, posy, 150, 40),  "Gear", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
            }

            // avatar shop
            if(shopCategory == 3)
            {
                // The suffix after the second underscore is the slot filter value each button
                // selects, while the label is only display text.
                SetText("pagelbl", "AVATAR SHOP");
                go = factory.Create(gs, "Button", pageGo, "submenubut03_00_Torso", new Rect(posx, posy, 150, 40),  "Torso", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
                go = factory.Create(gs, "Button", pageGo, "submenubut03_00_Legs", new Rect(posx, posy, 150, 40),  "Legs", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
                go = factory.Create(gs, "Button", pageGo, "submenubut03_00_Feet", new Rect(posx, posy, 150, 40),  "Feet", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
                go = factory.Create(gs, "Button", pageGo, "submenubut03_00_Hat", new Rect(posx, posy, 150, 40),  "Head", "VhorseStoreButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                posx = posx + 170;
            }

            if(shopCategory == 6 )
            {
                SetText("pagelbl", "ACCESSORIES");
            }

        int z;
        // All four slots are hidden and their previews destroyed first, so unused slots stay empty
        // on a short page.
        for(z = 1; z <= 4; z++)
        {
            // None of these lookups is null-checked, so children orbsprite1 to 4, ButtonItem1 to 4
            // and bgspecialitem1 to 4 must all exist.
            itemGo = GameObjectUtils.FindChild(gameObject, "orbsprite" + z );
            itemGo.SetActive(false);

            itemGo = GameObjectUtils.FindChild(gameObject, "ButtonItem" + z );
            itemGo.SetActive(false);

            itemGo = GameObjectUtils.FindChild(gameObject, "bgspecialitem" + z );
            // Removes the equipment preview parented to this panel on the previous draw.
            GameObjectUtils.DestroyAllChildren(itemGo);
            itemGo.SetActive(false);

            SetText("bgspecialName" + z, string.Empty);
        }

        List<ShopItem> shopSkins = new List<ShopItem>();
        int shopCnt = 0;
        // Page n covers matching items n*4 to n*4+3; e.g. page 2 keeps items 8 to 11.
        int nextPg = (startPos + 1) * 4;
        // fromPg is the count of matching items to skip; e.g. page 1 gives fromPg 4 and nextPg 8.
        int fromPg = nextPg-4;

        // Trace for page 1: matches one to four only raise cnt to 4, matches five to eight are
        // added, and the loop breaks at cnt 8, so shopSkins never holds more than four items.
        foreach (ShopItem item in list)
        {

            // Unavailable items and items of other categories are not counted, so they never shift
            // the page boundaries.
            if ((item.ShopCategory == shopCategory) && (item.Available) )
            {
                if(item.ShopCategory != 1)
                {
                    // These lookups are not null-checked; each non-goodies item needs a valid
                    // ItemType and first EquipSlot.
                    itemType = gs.data.Get<ItemType> (item.EntityKey);
                    slot = gs.data.Get<EquipSlot> (itemType.FirstEquipSlotId);

                    // With a slot filter, non-goodies items whose first equip slot has another
                    // name are skipped and not counted.
                    if((slot.Name != ItemSlot ) && (ItemSlot != "None")) { continue; }
                }

                // Both branches raise cnt, so skipped and kept matches advance the page position
                // alike.
                if(cnt >= fromPg)
                {
                    cnt++;
                    shopSkins.Add(item);
                }
                else
                {
                    cnt++;
                }
            }

            // Stops once this page is filled; cnt equal to nextPg is what shows a further page may
            // exist.
            if(cnt >= nextPg ) { break; }

        }

        // Fills slots in list order; shopCnt is the 1-based slot number, so the nth kept item goes
        // into slot n.
        foreach (ShopItem item in shopSkins)
        {

            // Category 1 items show a flat icon sprite; other categories show a 3D prefab of the
            // equipment.
            if ((item.ShopCategory == 1) )
            {
                {
                    // The slot number rises before the lookups, so the first item uses the
                    // children ending in 1.
                    shopCnt++;

                    itemGo = GameObjectUtils.FindChild(gameObject, "orbsprite" + shopCnt );
                    itemGo.SetActive(true);

                    itemGo = GameObjectUtils.FindChild(gameObject, "ButtonItem" + shopCnt );
                    itemGo.SetActive(true);

                    itemGo = GameObjectUtils.FindChild(gameObject, "bgspecialitem" + shopCnt );
                    itemGo.SetActive(true);

                    // bgsprite is the panel component used below for the icon size and for placing
                    // the view button.
                    bgsprite = GameObjectUtils.GetComponentNamed<UISprite>(gameObject, "bgspecialitem" + shopCnt );
                }

                // Icons are square at 75% of the panel width; e.g. a panel 200 wide gives a 150 by
                // 150 sprite at its centre.
                if (item.IconUrl != string.Empty && item.IconUrl != null && bgsprite != null )
                {
                    Vector3 pos = bgsprite.transform.localPosition;
                    posx = pos.x;
                    posy = pos.y;
                    
                    Vector3 scale = bgsprite.transform.localScale;
                    width = scale.x * 0.75f;
                    height = width;
                    // This icon is drawn wider, flatter and lower than the others.
                    if(item.IconUrl == "coin_stack_10_00" )
                    {
                        scale = bgsprite.transform.localScale;
                        width = scale.x * 0.95f;
                        posy = posy - 30f;
                        height = width * 0.6f;
                    }

                    go = factory.Create(gs, "Sprite", pageGo, "shopicon" + shopCnt, new Rect(posx, posy, width, height), 
                                        string.Empty, string.Empty, item.IconUrl, new Color(), UIWidget.Pivot.Center, string.Empty, string.Empty );
                }

                width = bgsprite.transform.localScale.x;
                height = bgsprite.transform.localScale.y;
                // The view button sits 40% of the panel size left of and below its centre; e.g. a
                // 200 by 200 panel at 0,0 puts it at -80,-80.
                posx = bgsprite.transform.localPosition.x - width * .4f;
                posy = bgsprite.transform.localPosition.y - height * .4f;
                
                // Shares the naming scheme ButtonViewShopItem plus id that the store button
                // handler parses.
                go = factory.Create(gs, "Button", pageGo, "ButtonViewShopItem"+item.Id, new Rect(posx, posy, 40, 40), string.Empty, 
                  "VhorseStoreButtonHandler", "ButtonMarket", new Color(), UIWidget.Pivot.Center, string.Empty, string.Empty );

                string nm1 = "bgspecialName" + shopCnt; 
                string nm2 = "ButtonItem" + shopCnt;
                SetText(nm1,  item.Name);
                // The price goes into the ButtonItem label; appending string.Empty turns the
                // number into text.
                SetText(nm2, item.CurrencyQuantity + string.Empty);

            }
            else if ((item.ShopCategory != 1) )
            {
                // The item type is fetched again here because the first loop only kept the
                // ShopItem.
                itemType = gs.data.Get<ItemType>(item.EntityKey);

                shopCnt++;

                itemGo = GameObjectUtils.FindChild(gameObject, "orbsprite" + shopCnt );
                itemGo.SetActive(true);

                itemGo = GameObjectUtils.FindChild(gameObject, "ButtonItem" + shopCnt );
                itemGo.SetActive(true);

                itemGo = GameObjectUtils.FindChild(gameObject, "bgspecialitem" + shopCnt );
                itemGo.SetActive(true);

                bgsprite = GameObjectUtils.GetComponentNamed<UISprite>(gameObject, "bgspecialitem" + shopCnt );

                // The orb sprite is the currency badge shown next to the price.
                UISprite bgOrb = GameObjectUtils.GetComponentNamed<UISprite>(gameObject,  "orbsprite" + shopCnt);
                if( bgOrb != null )
                {
                    // Currency type 2 shows the coin sprite; any other type shows the orb.
                    switch( item.CurrencyTypeId )
                    {
                        case 2:
                            bgOrb.spriteName = "gui_currency_coin_00";
                            break;
                        default:
                            bgOrb.spriteName = "gui_currency_orb_00";
                            break;
                    }
                }

                width = bgsprite.transform.localScale.x;
                height = bgsprite.transform.localScale.y;
                posx = bgsprite.transform.localPosition.x - width * .4f;
                posy = bgsprite.transform.localPosition.y - height * .4f;

                go = factory.Create(gs, "Button", pageGo, "ButtonViewShopItem"+item.Id, new Rect(posx, posy, 40, 40), string.Empty, 
                                    "VhorseStoreButtonHandler", "ButtonMarket", new Color(), UIWidget.Pivot.Center, string.Empty, string.Empty );

                string nm1 = "bgspecialName" + shopCnt; 
                string nm2 = "ButtonItem" + shopCnt;
                SetText(nm1,  item.Name);
                SetText(nm2, item.CurrencyQuantity + string.Empty);

                /* Actual Equipment on screen */
                {
                    // The asset path comes from settings, so the prefab folder can change without
                    // code changes.
                    string assetPath = gs.settings.GetAssetPath("equipmentprefabs");
                    // The prefab is loaded from Resources by the item type's NameId under the
                    // configured equipment path.
                    string asset = assetPath + itemType.NameId;

                    itemGo = Resources.Load(asset) as GameObject ;
                    // Without a prefab the slot still shows name, price and view button, but no 3D
                    // preview.
                    equipPrefab = itemGo != null ? (GameObject)Instantiate(itemGo) : null;

                    GameObject slotGo = GameObjectUtils.FindChild( gameObject, "bgspecialitem" + shopCnt );
                    // The slot is fetched again for this item; its Id and PaperDoll offsets drive
                    // the placement below.
                    slot = gs.data.Get<EquipSlot> (itemType.FirstEquipSlotId);

                    if (equipPrefab != null && slotGo != null )
                    {
                        if(itemType.ArtUrl != null )
                        {
                            GameObject m = null;
                            Renderer r  = null;
                            // A child named NameId plus "_b" takes the material if present;
                            // otherwise the prefab root does.
                            m = GameObjectUtils.FindChild(equipPrefab,  itemType.NameId + "_b");
                            if(m == null )
                            {
                                m = equipPrefab;
                            }

                            if(m != null ) 
                            {
                                r = m.GetComponent<Renderer>();
                                if(r != null )
                                {
                                    string artPath = itemType.ArtUrl;
                                    // Avatar and tack materials live in separate Resources
                                    // folders, and the file name ends in "_mat".
                                    if(item.ShopCategory == 3) { artPath = "AvatarMaterials/" + artPath; }
                                    if(item.ShopCategory == 2) { artPath = "EquipmentMaterials/" + artPath; }

                                    // If the material is missing, the prefab keeps the material it
                                    // was saved with.
                                    Material wornMaterial = Resources.Load(artPath + "_mat") as Material;
                                    if(wornMaterial != null ) {
                                        r.material = wornMaterial; 
                                    }

                                }
                            }
                        }

                        // Parenting to the panel and copying its layer makes the preview render
                        // with the NGUI panel camera.
                        equipPrefab.transform.parent = slotGo.transform;
                        GameObjectUtils.SetLayerRecursive(equipPrefab, slotGo.layer);

                        float rot = 0f;
                        // Items whose first equip slot id is 17 get their own position, rotation
                        // and scale in every category, ahead of the category rules.
                        if (itemType.FirstEquipSlotId == 17 )
                        {
                            equipPrefab.transform.localPosition = new Vector3(-0.3f, -0.3f, -30.0f);
                            rot = 45.0f;
                            equipPrefab.transform.Rotate(0.0f,90.0f, rot);
                            equipPrefab.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f); 
                        }
                        else if(shopCategory == 2 )
                        {
                            // In the tack category, slot Id 12 is turned about the y axis and
                            // shifted left, while other tack slots are turned about z.
                            if(slot.Id == 12)
                            {
                                equipPrefab.transform.localPosition = new Vector3(-0.25f, -0f, -50.0f);
                                rot = 45.0f;
                                equipPrefab.transform.Rotate(0.0f,90.0f,0.0f);
                                equipPrefab.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f); 
                            }
                            else
                            {
                                equipPrefab.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
                                rot = 45.0f;
                                equipPrefab.transform.Rotate(0.0f,0.0f,90.0f);
                                equipPrefab.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f); 
                            }
                        }
                        else
                        {
                            // Other categories place the prefab at the slot's own PaperDollX and
                            // PaperDollY offsets.
                            equipPrefab.transform.localPosition = new Vector3(slot.PaperDollX, slot.PaperDollY, -50.0f);
                            rot = 45.0f;
                            equipPrefab.transform.Rotate(0.0f,15.0f,0.0f);
                            equipPrefab.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f); 
                        }


                        // These items face the other way by default, so they are turned 180
                        // degrees to face the viewer.
                        if (itemType.FirstEquipSlotId == 4 ) 
                        {
                            // Transform.Rotate adds to the rotation set above instead of replacing
                            // it, so this turn stacks on the earlier 15 degree y turn.
                            equipPrefab.transform.Rotate(0.0f, 180.0f, 0.0f);
                            if( itemType.NameId == "e_shirt1" )
                            {
                                equipPrefab.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
                                equipPrefab.transform.localPosition = new Vector3(0.0f, -0.75f, -50.0f);
                            }
                        }
                        // This check runs after the slot rules, so its position replaces whichever
                        // one they set.
                        if (itemType.NameId == "e_pants1") 
                        {
                            equipPrefab.transform.Rotate(0.0f, 180.0f, 0.0f);
                            equipPrefab.transform.localPosition = new Vector3(0.0f, -0.6f, -50.0f);
                        }
                    }

                }
            }

            // A full fourth slot adds the next-page arrow, even if no items remain beyond it.
            if(shopCnt == 4 )
            {
                // The next arrow sits 60% of the panel width right of the fourth panel's centre;
                // e.g. width 200 puts it 120 to the right.
                bgsprite = GameObjectUtils.GetComponentNamed<UISprite>(gameObject, "bgspecialitem4");
                if(bgsprite != null )
                {
                    Vector3 scale = bgsprite.transform.localScale;
                    width = scale.x * 0.6f;
                    Vector3 pos = bgsprite.transform.localPosition;
                    posx = pos.x + width;
                    posy = pos.y;

                    string shopcat = string.Empty;
                    // Category and page are zero-padded to two digits to fit the fixed parse
                    // positions; pages above 99 would break them.
                    if(shopCategory > 9) { shopcat = shopCategory + string.Empty; }
                    else { shopcat = "0" + shopCategory; }
                    // Targets the following page; e.g. category 2 on page 0 with slot "Saddle"
                    // yields "submenubut02_01_Saddle".
                    string mypos = (startPos + 1) + string.Empty;
                    // The first branch leaves two-digit numbers as they are; only single digits
                    // get the leading zero.
                    if(startPos + 1 > 9) { mypos = mypos + string.Empty; }
                    else { mypos = "0" + mypos; }
                    string newbutton = "submenubut" + shopcat + "_" + mypos + "_" + ItemSlot;

                    go = factory.Create(gs, "Button", pageGo, newbutton, new Rect(posx, posy, 40, 40), string.Empty, 
                        "VhorseStoreButtonHandler", "gui_btn_arrow_rgt", new Color(), UIWidget.Pivot.Center, string.Empty, string.Empty );


                    // Leaves the fill loop once slot four is used; shopSkins cannot hold a fifth
                    // item anyway.
                    break;
                }
            }
         }

        // The previous arrow shows on any page after the first.
        if(startPos > 0 )
        {
            // The previous arrow mirrors the next one, 60% of the panel width left of the first
            // panel's centre.
            bgsprite = GameObjectUtils.GetComponentNamed<UISprite>(gameObject, "bgspecialitem1");
            if(bgsprite != null )
            {
                Vector3 scale = bgsprite.transform.localScale;
                width = scale.x * 0.6f;
                Vector3 pos = bgsprite.transform.localPosition;
                posx = pos.x - width;
                posy = pos.y;

                string shopcat = string.Empty;
                if(shopCategory > 9) { shopcat = shopCategory + string.Empty; }
                else { shopcat = "0" + shopCategory; }
                // Targets the page before; e.g. category 3 on page 3 with no filter yields
                // "submenubut03_02_None".
                string mypos = (startPos - 1) + string.Empty;
                if(startPos - 1 > 9) { mypos = mypos + string.Empty; }
                else { mypos = "0" + mypos; }
                string prevbutton = "submenubut" + shopcat + "_" + mypos + "_" + ItemSlot;

                go = factory.Create(gs, "Button", pageGo, prevbutton, new Rect(posx, posy, 40, 40), string.Empty, 
                    "VhorseStoreButtonHandler", "gui_btn_arrow", new Color(), UIWidget.Pivot.Center, string.Empty, string.Empty );
            }
        }
     
    }
}

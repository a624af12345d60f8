/*
 * Fills the store screen. ShowData clears the messages and shows the player's name, id, token
 * count and currency balance. It also shows the subscription price and status, and the stock and
 * token cost of two counted items, all read from CurrencyService. It then calls ShowPage(0), which
 * rebuilds the item grid from the shop items in reverse order. The grid fills up to six numbered
 * slots with a name, a price, a 3D model or icon and a button. The static user field is shared by
 * every instance and is filled from gs.user when it is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Domain;
using Domain.Vhorse;
using Domain.Rpg;
using Services;
using Common;

public class VhorseStoreScreenHandler: PageScreenHandler
{
	/// <summary>
	/// Static, so one value is shared by every instance of this screen, and once ShowData sets it,
	/// later calls reuse it.
	/// </summary>
	public static VhorseDataUserFull user;
	/// <summary>
	/// Per-instance fallback, used only when the shared user is missing or has no Data.
	/// </summary>
	VhorseDataUserFull myUser;
	
	public VhorseStoreScreenHandler()
	{
	}
	
	public override string GetScreenName()
	{
		return "Store";
	}
	
	public override void ShowData(object obj=null)
	{

		SetText("ErrorText", string.Empty);	

		SetText("Header", string.Empty);

		// Both values stay 0 when gs.user or gs.ch is null, so the labels then show 0.
		int tokens = 0;
		long quantity = 0;
		
		if(gs.user != null){
			tokens = gs.user.Tokens;
		}
		
		if(user == null || user.Data == null){
			if(myUser == null) { myUser = new VhorseDataUserFull(); }
			// Data is built only once, so a later change to gs.user's name or ids does not reach
			// this fallback.
			if(myUser.Data == null){
				myUser.Data = new VhorseDataUser();
				myUser.Data.Name = gs.user.Name;
				myUser.Data.Id = gs.user.DatabaseId;
				myUser.Data.UserId = gs.user.Id;
				myUser.Data.SecondName = gs.user.SecondName;
			}
			user=myUser;
		}
		// Only the balance lookup is guarded by gs.ch; the GetTokenCost calls below always run.
		CurrencyService srv = gs.fact.GetInstance<CurrencyService>();
		if(gs.ch != null){
			quantity = srv.GetQuantity(gs, 2);	
		}		
		SetText("NameText", user.Data.Name);	
		SetText("IdText", " #" + user.Data.Id);	
		SetText("TokenText", tokens + string.Empty);
		SetText("MoneyText", StrUtils.PrintCommaValue(quantity) + string.Empty);
		
		// The same cost feeds both the cost label and the subscribe button caption.
		long cost = srv.GetTokenCost(gs, 24, 111111, 30); 					
		SetText("SubcostText", cost + " Orbs");		
		SetText("ButtonAddMonth", "Subscribe now for " + cost);
		
		if(!gs.user.IsSubscriber(gs)){
			SetText("subText", "Not Subscribed");
		}else{
			SetText("subText", "Current Subscription Expires: " + "\n" + gs.user.SubscriptionEnds);		
		}
		
		
		// key is reused: first for the wild catch count and its cost, then set to 100000 for the
		// foundation pair count and its cost, and each GetTokenCost call takes the key current at
		// that point.
		int key = 50001;
		long fqty = srv.GetQuantity(gs, key);
		SetText("WildText", fqty + " Wild Horse Catches Available");
		
		
		cost = srv.GetTokenCost(gs, 1, key, 4); 					
		SetText("WildcostText", cost + string.Empty);
		
		
		key = 100000;
		long qtyf = srv.GetQuantity(gs, key);
		SetText("FoundyText", qtyf + " Foundation Pairs Available");	
		
		
		cost = srv.GetTokenCost(gs, 1, key, 1); 					
		SetText("FoundycostText", cost + string.Empty);
		
		
		
		ShowPage(0);
		
	}
	
	 
	/// <summary>
	/// startPos is not read, so the grid always shows the first six available items of the reversed
	/// list.
	/// </summary>
	public override void ShowPage(int startPos)
	{
			
		//destroy prefab items
		GameObject pageCont = GetPageCont();
		// Clearing first keeps repeated calls from stacking icons and buttons from earlier views.
		GameObjectUtils.DestroyAllChildren(pageCont);
		
		GameObject mainArea = GameObjectUtils.FindChild(this.transform.gameObject,"PageCont");
		
		// Copying the list means Reverse leaves gs.data.ShopItems untouched, and the grid is
		// filled from the last item to the first.
		List<ShopItem> items = new List<ShopItem>(gs.data.ShopItems);
		items.Reverse();
		
		UIFactory uiFac = new UIFactory();
		GameObject go = null;
		
		int count =0;
		string textObjNameUp = string.Empty;
		string textObjNameDown = string.Empty;
		GameObject art = null;	
		
		float px=0; 
		float py=0;
		float w=50;
		float h=50;
		
		GameObject itemArea = GameObjectUtils.FindChild(this.gameObject,"PageCont");
		UISprite sprite = null;
			
		// count is the 1-based slot number and rises only for available items. For example, with
		// eight available items, the last six in data order take slots 1 to 6, starting from the
		// last one.
		foreach (ShopItem item in items){	
			if(count == 6){break;}
			if(item.Available){
				count++;
				
				textObjNameUp = "bgspecialName" + count;
				textObjNameDown = "ButtonItem" + count;
				SetText(textObjNameUp,item.Name);
				SetText(textObjNameDown,item.CurrencyQuantity + string.Empty);
				
				// Both lookups go by slot name; a null itemArea skips model placement, and a null
				// sprite skips the icon and the button.
				itemArea = GameObjectUtils.FindChild(this.gameObject,  "bgspecialitem" + count); 
				sprite = GameObjectUtils.GetComponentNamed<UISprite>(this.gameObject,"bgspecialitem" + count);
				
				// Categories 2, 3 and 6 get a 3D model of the ItemType keyed by EntityKey, loaded
				// from the equipmentprefabs asset path plus its NameId.
				if(item.ShopCategory == 2 || item.ShopCategory == 3 || item.ShopCategory == 6){
				
					ItemType obj = gs.data.Get<ItemType>(item.EntityKey);					
					if(obj != null){
						string path = gs.settings.GetAssetPath("equipmentprefabs"); 			
						string prefab = path + obj.NameId;			
						GameObject icon = Resources.Load(prefab) as GameObject;	
						
						
						// Instantiate is given the loaded prefab only when the load found one;
						// otherwise art is null and the item gets no model.
						art = icon != null ? GameObject.Instantiate(icon) : null;	
					
						if(art != null && itemArea != null){		
							
							GameObject art2;
							Renderer rend;						
							// When ArtUrl is set, the material at ArtUrl plus "_mat" replaces the
							// one on the child named NameId plus "_b", or on the whole model if
							// that child is absent. The path gets a folder prefix for categories 3
							// and 2.
							if(obj.ArtUrl != null){	
								art2 = GameObjectUtils.FindChild(art, obj.NameId + 	"_b");	
								if(art2 == null) { art2 = art;}
								if(art2 != null){							
									rend = art2.GetComponent<Renderer>();
									if(rend != null){		
										string url = obj.ArtUrl;
										if(item.ShopCategory == 3){ //avatar
											url = "AvatarMaterials/" + url;
										}	
										if(item.ShopCategory == 2){ //equipment
											url = "EquipmentMaterials/" + url;
										}	
										Material mat = Resources.Load(url + "_mat") as Material;	
										if(mat != null){
											rend.material = mat;
										}
									}
								}							
							}						
						
							// Parenting and copying the layer put the model under the slot and
							// render it on the slot's layer.
							art.transform.parent = itemArea.transform;	
							art.SetLayerRecursive(itemArea.layer);	
							float ang = 0;
							// Base pose: slot 17 items get a fixed offset, scale and tilt;
							// otherwise category 2 is turned 90 degrees on z; otherwise the
							// position comes from the EquipSlot paper doll coordinates.
							if(obj.FirstEquipSlotId == 17){
								ang=45;
								art.transform.localPosition = new Vector3(-0.3f,-0.3f,-30);  
								art.transform.localScale = new Vector3(1.75f,1.75f,1.75f);
								art.transform.Rotate(0,90,ang);								
							}else if(item.ShopCategory == 2){	
								art.transform.localPosition = new Vector3(0,0,0);   
								art.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);	
								art.transform.Rotate(0,0,90f);								
							}
							else						
							{	
								EquipSlot slot = gs.data.Get<EquipSlot>(obj.FirstEquipSlotId);
								art.transform.localPosition = new Vector3(slot.PaperDollX,slot.PaperDollY,-50);  
								ang=45;							
								art.transform.Rotate(0,15f,0);	
								art.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);						
							}
							
							// These tweaks run after the base pose. Slot 4 items and e_pants1 are
							// turned 180 degrees about y, and e_shirt1 and e_pants1 are also moved
							// down.
							if(obj.FirstEquipSlotId == 4){	
								art.transform.Rotate(0,180f,0);		
								if(obj.NameId == "e_shirt1"){
									art.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);	
									art.transform.localPosition = new Vector3(0,-.5f,-50);  
								}
							}
							
							if(obj.NameId == "e_pants1"){
								art.transform.Rotate(0,180f,0);
								art.transform.localPosition = new Vector3(0,-.6f,-50);  
							}
							
						}
					}
					// For currency type 2, the slot's orbsprite shows the coin sprite instead.
					if(item.CurrencyTypeId == 2){	
						UISprite esprite = GameObjectUtils.GetComponentNamed<UISprite>
							(this.gameObject,"orbsprite" + count);
						if(esprite != null){
							esprite.spriteName = "gui_currency_coin_00";
						}	
					}
				}
				
				// Category 1 items with an IconUrl get an icon at the slot's position, sized to
				// 75% of the slot's scale.
				if(item.ShopCategory == 1 && item.IconUrl != string.Empty && item.IconUrl != null && sprite != null){	
					px = sprite.transform.localPosition.x;
					py = sprite.transform.localPosition.y;
					w = sprite.transform.localScale.x * .75f; 
					h = sprite.transform.localScale.y * .75f; 	
					go = uiFac.Create(gs, "Sprite", pageCont, "shopicon" + count, 
						new Rect(px, py, w, h), string.Empty,string.Empty, item.IconUrl,new Color());
				}
				
				// The 40x40 button is shifted by 40% of the slot's scale. For example, a slot at
				// (100, 50) with scale (80, 60) gives a button at (68, 26). Its name ends in the
				// item Id.
				if(sprite != null){
					w = sprite.transform.localScale.x; 
					h = sprite.transform.localScale.y;
					px = sprite.transform.localPosition.x - (w*.4f); 
					py = sprite.transform.localPosition.y - (h*.4f); 	
				
					go = uiFac.Create(gs, 
						"Button", 
						pageCont, 
						"ButtonViewShopItem" + item.Id,
						new Rect(px,py,40,40),				
						string.Empty, 
						"VhorseStoreButtonHandler",
						"ButtonMarket",
						new Color());
				}
			}
		}		
	}
}

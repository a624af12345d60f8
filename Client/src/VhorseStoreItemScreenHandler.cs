/*
 * Shows one shop item in detail. ShowData takes a ShopItem, fills its name, description and
 * currency labels, then calls ShowPage(0) to build the rest. ShowPage clears the preview
 * containers and asks the shop service whether the item can be bought, which toggles the buy
 * button and price. It lists the item's stat effects and, for categories 2, 3 and 6, places the
 * item's prefab in "bgFeatureditem1" and the riding animal or avatar, with the item attached, in
 * "horsepanel". Category 1 gets a flat icon sprite instead. ShowPage reads the shopitem field that
 * ShowData sets, so ShowData must run first with a ShopItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Domain;
using Domain.Vhorse;
using Services;
using Domain.Rpg;
using Common;


public class VhorseStoreItemScreenHandler : PageScreenHandler
{
	public static VhorseDataUserFull user;
	private VhorseDataUserFull myUser;
	/// <summary>
	/// The item being displayed. ShowData nulls it first, so an argument that is not a ShopItem
	/// leaves nothing selected and returns before any label or preview is touched.
	/// </summary>
	public ShopItem shopitem;
	/// <summary>
	/// Model that ShowPage instantiates for the animal or avatar preview. Once it is parented under
	/// "horsepanel", the next ShowPage removes it when it clears that panel's children.
	/// </summary>
	public GameObject horse2;
	
	public VhorseStoreItemScreenHandler()
	{
	}
	

	public override string GetScreenName()
	{

		return "StoreItem";
	}
	
	/// <summary>
	/// Sets the item, resets the error and header text, shows the token and currency totals, then
	/// builds the page.
	/// </summary>
	public override void ShowData(object obj=null)
		
		
	{
		shopitem = null;
		ShopItem d = obj as ShopItem;
		if (d == null)
		{
		
			return;
		}

		shopitem = d;

		SetText("ErrorText",String.Empty);
		SetText("Header",String.Empty);

        SetText("ItemName",shopitem.Name);
		SetText("pagelbl",shopitem.Name);
        SetText("ItemDesc",shopitem.Description);
		
		// Both totals default to 0, so with no character or user loaded the labels show 0 instead
		// of keeping old values.
		int token= 0;
		long curr = 0;

		CurrencyService currSvc = gs.fact.GetInstance <CurrencyService> ();
		if (gs.ch != null)
		{
			// Reads the quantity of currency type 2, and only when a character is loaded.
			curr = currSvc.GetQuantity(gs, 2);
		}
		
		if ( gs.user != null)
		{
			token = gs.user.Tokens;
		}
		
		SetText("TokenText",token + string.Empty);
		SetText("MoneyText",StrUtils.PrintCommaValue(curr) + string.Empty);
		
		ShowPage(0);
    }
    /// <summary>
    /// Rebuilds every preview for shopitem: buy state, effect labels, item model or icon, and the
    /// animal or avatar model with its stat comparison. Containers are emptied first, so calling it
    /// again replaces the previews rather than adding to them.
    /// </summary>
    public override  void ShowPage(int startPos)
    {

        GameObject pageCont = GetPageCont();
		
        GameObjectUtils.DestroyAllChildren(pageCont);
        GameObject parent = GameObjectUtils.FindChild(gameObject, "bgFeatureditem1");
		GameObjectUtils.DestroyAllChildren(parent);   
		parent = GameObjectUtils.FindChild(gameObject, "horsepanel");
		GameObjectUtils.DestroyAllChildren(parent);   

        GameObject panel = GameObjectUtils.FindChild(((Component)transform).gameObject, "PageCont");
        UIFactory factory = new UIFactory();
        GameObject iobj = null;

        GameObject newSpriteObj = null;
		UISprite pnl = null;

		ItemType itemType = null;
		VhorseGameData d = gs.data as VhorseGameData;
		float x = 0;
		float y = 0;
		float wd = 50;
		float hgth = 50;

		// Holds one effect value per stat id: index k-1 holds stat k, for k from 1 to 6. For
		// example, an effect with EffectTypeId 6 and Value 3 sets effectscale[5] = 3, which is
		// later added to the speed bonus from GetStat(6).
		float[] effectscale = new float[6];
		
		GameObject parCont = GameObjectUtils.FindChild(gameObject, "PageCont");
		
		pnl = GameObjectUtils.GetComponentNamed<UISprite>(gameObject,"bgFeatureditem1");
		VhorseCharacter ch = gs.ch as VhorseCharacter;
		float w = ScreenInfo.width;
		float h = ScreenInfo.height;
		IShopService sh = gs.fact.GetInstance <IShopService> ();
		if (sh != null)
		{
			// Checks a purchase of quantity 1. A non-empty Msg hides the buy button and currency
			// icon and shows the message. If the service or its result is null, both stay in
			// whatever state they were in.
			Result r = sh.CanBuyItem(gs, shopitem.Id, 1);

			if (r != null)
			{				
				if (r.Msg != string.Empty)
				{
					SetText("OrbText",r.Msg);

					GameObject btnCont = GameObjectUtils.FindChild(gameObject, "BuyItem");
					btnCont.SetActive(false);

					btnCont = GameObjectUtils.FindChild(gameObject, "orbball");
					btnCont.SetActive(false);

				}
				else
				{
					SetText("OrbText","");

					GameObject btnCont = GameObjectUtils.FindChild(gameObject, "BuyItem");
					btnCont.SetActive(true);

					btnCont = GameObjectUtils.FindChild(gameObject, "orbball");
					btnCont.SetActive(true);
					SetText("BuyItem","Purchase Item for " + shopitem.CurrencyQuantity);
					// Currency type 1 shows orbs and the orb sprite, and any other type shows
					// coins. For example, CurrencyQuantity 250 with type 1 gives "250 Orbs".
					if (shopitem.CurrencyTypeId == 1)
					{
						SetText("PriceTxt",shopitem.CurrencyQuantity + " Orbs");
						UISprite spr = GameObjectUtils.GetComponentNamed <UISprite>(gameObject, "orbball");
						if (spr != null)
						{
							spr.spriteName = "gui_currency_orb_00";
						}
					}
					else
					{
						SetText("PriceTxt",shopitem.CurrencyQuantity + " Coins");
						UISprite spr = GameObjectUtils.GetComponentNamed <UISprite>(gameObject, "orbball");
						if (spr != null)
						{
							spr.spriteName = "gui_currency_coin_00";
						}
					}
				}
			}
		}
		// Resets the effect values and the four stat labels so nothing from the previously shown
		// item remains.
		for (int i = 0; i <= 5; i++)
		{
			effectscale[i] = 0f;
		}
		for (int i = 1; i <= 4; i++)
		{
			SetText("ItemStat" + i, string.Empty);
		}
		// Category 1 skips the item-type lookup, so itemType stays null and every later model and
		// attachment step is skipped.
		if (shopitem.ShopCategory != 1)
		{
			itemType = gs.data.Get<ItemType>(shopitem.EntityKey);
			if (itemType != null)
			{
				int ecount = 0;
				// Effects whose id has no AnimalStatType are skipped and not counted. Labels are
				// numbered by ecount, so ItemStat1 to ItemStat4 fill in order with no gaps, and
				// the loop stops at the fourth shown effect.
				foreach (ItemEffect effect in itemType.Effects)
				{
					AnimalStatType animType = ((GameData)d).Get<AnimalStatType>(effect.EffectTypeId);
					if (animType == null)
					{
						continue;
					}
					effectscale[effect.EffectTypeId - 1] = effect.Value;
					ecount++;
					SetText("ItemStat" + ecount,animType.Name + " +" + effect.Value);
					if (ecount >= 4)
					{
						break;
					}
				}
				// Tests the raw effect count, so an item whose effects were all skipped above
				// keeps blank labels instead of "Cosmetic Only".
				if (itemType.Effects.Count == 0)
				{
					SetText("ItemStat1","Cosmetic Only");
				}
			}
		}
		// These categories get a standalone model of the item, loaded from the equipment prefab
		// folder by NameId.
		if (shopitem.ShopCategory == 2 || shopitem.ShopCategory == 3 || shopitem.ShopCategory == 6)
		{
			if (itemType != null)
			{
				string path = gs.settings.GetAssetPath("equipmentprefabs") +itemType .NameId;

				UnityEngine.GameObject prefab = Resources.Load(path) as UnityEngine.GameObject;
				// Without a prefab at the equipment path for this item's NameId, iobj stays null
				// and the item gets no model.
				iobj = prefab != null ? (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab) : null;

				parent = GameObjectUtils.FindChild(gameObject, "bgFeatureditem1");

				if (iobj != null && parent != null)
				{
					if (itemType.ArtUrl != null)
					{
						// The material goes on a child named NameId + "_b" if one exists, and
						// otherwise on the prefab's root.
						GameObject	avobj= GameObjectUtils.FindChild(iobj, itemType.NameId  +"_b");
						if (avobj == null)
						{//int no childhren
							avobj = iobj;
						}
						if (avobj !=  null)
						{
							Renderer rend = avobj.GetComponent<Renderer>();
							if (rend != null)
							{
								// The material path depends on category: 3 adds
								// "AvatarMaterials/", 2 adds "EquipmentMaterials/", and 6 adds no
								// folder. For example, ArtUrl "x" in category 2 loads
								// "EquipmentMaterials/x_mat". If nothing loads, the prefab keeps
								// its own material.
								string matpath = itemType.ArtUrl;
								if (shopitem.ShopCategory == 3)
								{
									matpath = "AvatarMaterials/" + matpath;
								}
								
								if (shopitem.ShopCategory == 2)
								{
									matpath = "EquipmentMaterials/" +  matpath;
								}
								
								UnityEngine.Material mat =Resources.Load(matpath+ "_mat") as UnityEngine.Material;
								if (mat != null)
								{
									rend.material = mat;
								}
							}
						}
					}
					iobj.transform.parent = parent.transform;
					// Gives the whole item hierarchy the panel's layer.
					GameObjectUtils.SetLayerRecursive(iobj, parent.layer);
					float rot = 0;
					EquipSlot slot = gs.data.Get<EquipSlot> (itemType.FirstEquipSlotId);
					// The base pose depends on the slot. Slot 17 has its own pose. Category 2
					// separates slot 12 from its other slots. Other categories place the item at
					// the slot's PaperDollX and PaperDollY.
					if (itemType.FirstEquipSlotId == 17)
					{
						iobj.transform.localPosition = new UnityEngine.Vector3(-.3f,-.3f, -30	);
						rot = 45;
						iobj.transform.Rotate(0,90,rot);
						iobj.transform.localScale = new UnityEngine.Vector3(1.75f,1.75f,1.75f);
					}
					else
					{
						if (shopitem.ShopCategory == 2)
						{
							if (slot.Id == 12)
							{
								iobj.transform.localPosition = new UnityEngine.Vector3(-.25f,0f,-50);
								rot = 45;
								iobj.transform.Rotate(0,90,0f);
								iobj.transform.localScale = new UnityEngine.Vector3(.65f,.65f,.65f);
								
							}
							else
							{
								iobj.transform.localPosition = new UnityEngine.Vector3(0f,0f,-50);
								rot = 45;
								iobj.transform.Rotate(0,0,90);
								iobj.transform.localScale = new UnityEngine.Vector3(.65f,.65f,.65f);
							}
						}
						else
						{
							iobj.transform.localPosition = new UnityEngine.Vector3(slot.PaperDollX,slot.PaperDollY, -50	);
							rot = 45;
							iobj.transform.Rotate(0,15,0f);
							iobj.transform.localScale = new UnityEngine.Vector3(.75f,.75f,.75f);
						}
					}
					// These adjustments apply on top of the base pose, and Rotate adds to the
					// rotation already set. Slot 4 turns another 180 degrees, and two specific
					// NameIds get fixed scale or position overrides.
					if (itemType.FirstEquipSlotId == 4)
					{
						iobj.transform.Rotate(0f,180, 0);
						if (itemType.NameId == "e_shirt1")
						{
							iobj.transform.localScale = new UnityEngine.Vector3(.65f,.65f,.65f);
							iobj.transform.localPosition = new UnityEngine.Vector3(0f,-.75f,-50);
						}
					}
					if (itemType.NameId == "e_pants1")
					{
						iobj.transform.Rotate(0f,180, 0);
						iobj.transform.localPosition = new UnityEngine.Vector3(0f,-.6f,-50);
					}
				}
			}
		}
		// A category 1 icon is centred on the panel at 65% of its scale. For example, a panel
		// scale of 200 by 100 gives a 130 by 65 sprite.
		if (shopitem.ShopCategory == 1)
		{
			if (shopitem.IconUrl != string.Empty && shopitem.IconUrl != null && pnl != null)
			{
				x = pnl.transform.localPosition.x;
				y = pnl.transform.localPosition.y;
				wd = (pnl.transform.localScale.x * .65f) ;
				hgth =  (pnl.transform.localScale.y )* .65f ;
				
				newSpriteObj = factory.Create(gs, "Sprite", pageCont, "bgFeatureditem1",new Rect(x,y,wd,hgth),	string.Empty, string.Empty,
					                                        shopitem.IconUrl,new Color(),	UIWidget.Pivot.Center, 	string.Empty, string.Empty);
				
			}
			
			// Category 1 always gets this label, even when an icon was created above.
			SetText("lblpanel","No Preview Available");
		}
		else
		{
			SetText("lblpanel","");
		}
		// Loads the character's current riding animal to show its stats and a model with the item
		// applied.
		if (shopitem.ShopCategory == 2 || shopitem.ShopCategory == 3 || shopitem.ShopCategory == 6)
		{
			long animalid = ch.CurrentRidingAnimalId;
			IAnimalDataService dServ = gs.fact.GetInstance <IAnimalDataService> ();
			Animal animal = dServ.LoadSimple(gs, animalid);
			if (animal == null)
			{
				UnityEngine.Debug.Log("yeah is null");
			}
			if (animal != null)
			{
			
				// Each label shows "(base)+bonus" for stat ids 6 down to 1. Math.Round on a double
				// rounds halves to even, so a base of 10.5 with a bonus of 2.6 shows "(10)+3".
				SetText("statSpeed","(" + Math.Round (animal.GetStat(6).Base) + ")" +"+" + Math.Round(animal.GetStat(6).Bonus));
				SetText("statIntel","(" + Math.Round (animal.GetStat(5).Base) + ")" +"+" + Math.Round(animal.GetStat(5).Bonus));
				SetText("statMove","("+Math.Round (animal.GetStat(4).Base) + ")" +"+" + Math.Round(animal.GetStat(4).Bonus));
				SetText("statEnd","(" + Math.Round (animal.GetStat(3).Base) + ")" +"+" + Math.Round(animal.GetStat(3).Bonus));
				SetText("statStr","(" + Math.Round (animal.GetStat(2).Base) + ")" +"+" + Math.Round(animal.GetStat(2).Bonus));
				SetText("statAgi","(" + Math.Round (animal.GetStat(1).Base) + ")" +"+" + Math.Round(animal.GetStat(1).Bonus));
				SetText("AnimalName",animal.Name);
				
				
				
				// The previewed bonus is the animal's current bonus plus the item's effect for the
				// same stat. effectscale[k-1] pairs with GetStat(k).
				double speed = animal.GetStat(6).Bonus + effectscale[5];
				double intel= animal.GetStat(5).Bonus + effectscale[4];
				double move = animal.GetStat(4).Bonus + effectscale[3];
				double endur = animal.GetStat(3).Bonus + effectscale[2];;
				double str = animal.GetStat(2).Bonus + effectscale[1];
				double agil = animal.GetStat(1).Bonus + effectscale[0];
				
				
				
				SetText("bonusSpeed","" +Math.Round(speed));
				SetText("bonusIntel","" +Math.Round(intel));
				SetText("bonusMove","" +Math.Round(move));
				SetText("bonusEnd","" +Math.Round(endur));
				SetText("bonusStr","" +Math.Round(str));
				SetText("bonusAgi","" +Math.Round(agil));
				
				// Each bonus label turns red if the item would lower the bonus and gold if it
				// would raise it. If they are equal, the label keeps its existing color. For
				// example, a bonus of 4 plus an effect of 3 gives 7, which is gold.
				UnityEngine.Color gold = new UnityEngine.Color(0.97f,.79f,.4f);
				UILabel label = GameObjectUtils.GetComponentNamed <UILabel> (gameObject, "bonusSpeed");
				if (label != null)
				{
					
					if (speed < animal.GetStat(6).Bonus)
					{
						label.color = UnityEngine.Color.red;
					}
					
					if (speed > animal.GetStat(6).Bonus)
					{
						label.color = gold;
					}
				}
				label = GameObjectUtils.GetComponentNamed <UILabel> (gameObject, "bonusIntel");
				if (label != null)
				{
					
					if (intel < animal.GetStat(5).Bonus)
					{
						label.color = UnityEngine.Color.red;
					}
					
					if (intel > animal.GetStat(5).Bonus)
					{
						label.color = gold;
					}
				}
				
				
				label = GameObjectUtils.GetComponentNamed <UILabel> (gameObject, "bonusMove");
				if (label != null)
				{
					
					if (move < animal.GetStat(4).Bonus)
					{
						label.color = UnityEngine.Color.red;
					}
					
					if (move > animal.GetStat(4).Bonus)
					{
						label.color = gold;
					}
				}
				
				
				label = GameObjectUtils.GetComponentNamed <UILabel> (gameObject, "bonusEnd");
				if (label != null)
				{
					
					if (endur < animal.GetStat(3).Bonus)
					{
						label.color = UnityEngine.Color.red;
					}
					
					if (endur > animal.GetStat(3).Bonus)
					{
						label.color = gold;
					}
				}
				
				
				label = GameObjectUtils.GetComponentNamed <UILabel> (gameObject, "bonusStr");
				if (label != null)
				{
					
					if (str < animal.GetStat(2).Bonus)
					{
						label.color = UnityEngine.Color.red;
					}
					
					if (str > animal.GetStat(2).Bonus)
					{
						label.color = gold;
					}
				}
				
				
				label = GameObjectUtils.GetComponentNamed <UILabel> (gameObject, "bonusAgi");
				if (label != null)
				{
					
					if (agil < animal.GetStat(1).Bonus)
					{
						label.color = UnityEngine.Color.red;
					}
					
					if (agil > animal.GetStat(1).Bonus)
					{
						label.color = gold;
					}
				}
				float mscale =	1.0f;
				
				// The horse prefab is the default. Category 3 swaps in an avatar, Char1 or MChar1,
				// chosen by gender.
				string path = gs.settings.GetAssetPath("creatureprefabs") + "Horse1";
				
				
				bool isMale = false;
				System.Collections.Generic.IList <SkinType> skin = gs.ch.SkinTypes;
				
				// isMale is set if any skin type has slot "gender" and NameId "male".
				foreach (Domain.SkinType s in skin)
				{
					if (s.Slot == "gender" && s.NameId == "male")
					{
						isMale = true;
					}
				}
				
				if ( shopitem.ShopCategory == 3)
				{				
					if (!isMale)
					{
						path = gs.settings.GetAssetPath("creatureprefabs") + "Char1";
						
					}
					else
					{
						path = gs.settings.GetAssetPath("creatureprefabs") + "MChar1";					
					}
					
				}
				
				string path2 = gs.settings.GetAssetPath("equipmentprefabs");
				string tmppath = path;
				string animpath = "Anim_idle_001";
				
				
				UISprite img = null;
				float scl2 = 1.0f;
				scl2 = mscale * .5f;
				
				int tmpx = (int)System.Math.Round(  500.0f * mscale * .34f);
				int newx = tmpx * -1;
				int tmpy = (int)System.Math.Round(  500.0f * mscale * -.2f);
				y = 220;
				// The model is instantiated whether or not "horsepanel" exists, but it is only
				// parented and set up when the panel is found.
				horse2 = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(path));
				GameObject tmpobj = horse2;
				
				
				IAnimalService sv = gs.fact.GetInstance <IAnimalService> ();
				int lvl = sv.GetLevel(gs, animal);
				
				GameObject up = GameObjectUtils.FindChild(gameObject, "horsepanel");
				
				if (tmpobj != null && up != null)
				{
					
					tmpobj.transform.parent = up.transform;
					
					// Reuses or adds the VhorseWorldMonster component, wraps the animal in gen
					// data, and finalizes it along the avatar path for category 3 or the monster
					// path otherwise.
					VhorseWorldMonster m = tmpobj.GetComponent <VhorseWorldMonster> () ;
					if (m == null)
					{
						m = tmpobj.AddComponent <VhorseWorldMonster> ();
					}
					m.ShownInUI = true;
					VhorseMonsterGenData i = new VhorseMonsterGenData();
					i.Animal = animal;
					m.GenData = i;
					m.WorldObject = tmpobj;
					
					IMonsterGenService svc = gs.fact.GetInstance <IMonsterGenService> ();
					if (shopitem.ShopCategory == 3)
					{
						svc.FinalizeAvatar(gs, m);
					}
					else
					{
						svc.FinalizeMonster(gs, m);
					}
					
					Domain.Rpg.EquipSlot slot = null;
					//Avatars and items
					GameObject child = null;
					if (itemType != null)
					{
						slot = gs.data.Get<EquipSlot>(itemType.FirstEquipSlotId);
						
						if (slot != null)//Find Bone.. etc
						{
							child = null;
							// A static slot attaches a separate prefab. Male characters try NameId
							// + "_m" first and fall back to NameId. For example, NameId "e_x" for
							// a male tries ".../e_x_m" and then ".../e_x".
							if (slot.IsStatic)
							{
								
								string key = gs.settings.GetAssetPath("equipmentprefabs");							
								
								string replacename = itemType.NameId;
								if (isMale)
								{
									replacename = replacename + "_m";
								}
								string pp2 = key + replacename;
								
								
								GameObject tmpItem = Resources.Load(pp2) as GameObject;
								
								if (tmpItem == null)
								{
									pp2 = key + itemType.NameId;
									tmpItem = Resources.Load(pp2) as GameObject;
								}
								
								GameObject tmpChild = null;
								
								tmpChild = tmpItem != null ? (GameObject)UnityEngine.Object.Instantiate(tmpItem) : null;
								
								if (tmpChild != null && itemType .ArtUrl != null)
								{
									Renderer rend = tmpChild.GetComponent<Renderer>();
									if (rend != null)
									{
										string matpath = itemType.ArtUrl;
										if (shopitem.ShopCategory == 3)
										{
											matpath = "AvatarMaterials/" + matpath;
										}
										
										if (shopitem.ShopCategory == 2)
										{
											matpath = "EquipmentMaterials/" +  matpath;
										}
										
										UnityEngine.Material mat =Resources.Load(matpath+ "_mat") as UnityEngine.Material;
										if (mat != null)
										{
											rend.material = mat;
										}
									}
								}
								
								string name = slot.BoneName;
								GameObject bonex = GameObjectUtils.FindChild(tmpobj, slot.BoneName);
								if (tmpChild != null && bonex != null)
								{
								
									//remove static equipped items
									string childname = slot.Name + "_eq";
									// Before attaching the shop item, destroys any object named
									// "<slot name>_eq" already under the bone.
									GameObject oldObj = GameObjectUtils.FindChild(bonex, childname);
									if (oldObj)
									{
										GameObjectUtils.FullDestroy(oldObj);
									}
								
								
									tmpChild.transform.parent = bonex.transform;
									// Uses the slot's bone offset and uniform scale. The rotation
									// is replaced only when at least one slot angle is non-zero,
									// so otherwise the prefab's own rotation is kept.
									tmpChild.transform.localPosition = new UnityEngine.Vector3(slot.BonePosX, slot.BonePosY, slot.BonePosZ);
									
									if (slot.RotateX != 0 || slot.RotateY != 0 || slot.RotateZ != 0)
									{
										tmpChild.transform.localRotation = UnityEngine.Quaternion.Euler(slot.RotateX,slot.RotateY,slot.RotateZ);
									}
									tmpChild.transform.localScale = new UnityEngine.Vector3(slot.Scale, slot.Scale, slot.Scale);
									
									//separate mounts
																	
									if (itemType.Name == "Western Saddle")
									{
										// For this saddle, matched by item name, the saddle is
										// shifted down slightly and a stirrup prefab is attached
										// to "HorseSpine2". The stirrups are named "<slot
										// name>2_eq" and use the material NameId + "_stirrups_mat"
										// from EquipmentMaterials.
										GameObject goSpine2= GameObjectUtils.FindChild(tmpobj, "HorseSpine2");
								
										if (goSpine2 != null)
										{
											tmpChild.transform.localPosition = new UnityEngine.Vector3(0f,-.05f,0f);
									
									//stirrups
											UnityEngine.GameObject stir =  Resources.Load(path2 + "w_stirrups1") as UnityEngine.GameObject;
									
											UnityEngine.GameObject stirTmp = UnityEngine.Object.Instantiate(stir);
											stirTmp.transform.parent =  goSpine2.transform;
											stirTmp.transform.localPosition = new UnityEngine.Vector3(0f,0f,0f);
											stirTmp.transform.localPosition = new UnityEngine.Vector3(0f,-.05f,0f);
											stirTmp.transform.localScale = new UnityEngine.Vector3(1f,1f,1f);
											((UnityEngine.Object)stirTmp).name = slot.Name + "2_eq";	
									
									
											Renderer rend = stirTmp.GetComponent<Renderer>();
											if (rend != null)
											{
												string matpath = itemType.NameId+ "_stirrups_mat";
												
												UnityEngine.Material mat =Resources.Load("EquipmentMaterials/" + matpath) as UnityEngine.Material;
												if (mat != null)
												{
													rend.material = mat;
												}
											}
									
											GameObjectUtils.SetLayerRecursive(stirTmp, goSpine2.layer);
										}
								
									}
								}
								
							}
							else
							{
								
								// A non-static slot reuses a mesh already inside the model. Every
								// child whose name starts with the slot name is disabled, then the
								// child named by IconUrl is re-enabled.
								GameObjectUtils.DisableChildrenbyStartName(tmpobj, slot.Name);
								child = GameObjectUtils.FindChild(	tmpobj, itemType.IconUrl);
								if (child != null)
								{
									SkinnedMeshRenderer n = child.GetComponent<SkinnedMeshRenderer>();
									n.enabled = true;
									
									// For a non-male avatar, "Torso1" also turns the "Hands1" mesh
									// back on.
									if (itemType.IconUrl == "Torso1" && !isMale)
									{
										GameObject hands = GameObjectUtils.FindChild(	tmpobj, "Hands1");
										if (hands != null)
										{
											n = hands.GetComponent<SkinnedMeshRenderer>();
											n.enabled = true;
											
										}
									}
									
									Renderer rend = child.GetComponent<Renderer>();
									// The material name is ArtUrl when it is non-empty and NameId
									// otherwise. Males try the "_m" variant first. For example,
									// ArtUrl "a" for a male tries "AvatarMaterials/a_m_mat" and
									// then "AvatarMaterials/a_mat".
									string matpath = itemType.NameId;
									
									if (itemType.ArtUrl != string.Empty)
									{
										matpath = itemType.ArtUrl;
									}
									string inv = matpath;
									if (isMale)
									{
										matpath = matpath + "_m";
									}
									UnityEngine.Material mat =Resources.Load("AvatarMaterials/" + matpath+ "_mat") as UnityEngine.Material;
									if (mat == null)
									{
										mat = Resources.Load("AvatarMaterials/" + inv + "_mat") as UnityEngine.Material;
									}
									
									if (mat != null)
									{
										rend.material = mat;
									}
									else
									{
										UnityEngine.Debug.Log("null mat" + matpath);
									}
									
									
									// "Feet2" also swaps the visible leg mesh from Legs1 to Legs2.
									if (itemType.IconUrl == "Feet2" )
									{
										
										
										child = GameObjectUtils.FindChild(	tmpobj, "Legs2");
										 n = child.GetComponent<SkinnedMeshRenderer>();
										n.enabled = true;
										
										child = GameObjectUtils.FindChild(	tmpobj, "Legs1");
										if (child != null)
										{
											n = child.GetComponent<SkinnedMeshRenderer>();
											n.enabled = false;
										}
									}
									
									
								}
								
							}
						}
					}						

					
					
					// Avatars (category 3) face -145 degrees at scale 250, and horses face -90
					// degrees at scale 150.
					if (shopitem.ShopCategory == 3)
					{
						
						tmpobj.transform.Rotate(0f,-145,0);

						tmpobj.transform.localScale = new UnityEngine.Vector3(250f,250f,250f);
					}
					else
					{
						tmpobj.transform.Rotate(0,-90,0f);
						
						tmpobj.transform.localScale = new UnityEngine.Vector3(150f,150f,150f);
					}
					// This runs after every attachment, so items added to bones also take the
					// "horsepanel" layer.
					GameObjectUtils.SetLayerRecursive(tmpobj, up.layer);
					
					
					tmpobj.transform.localPosition = new UnityEngine.Vector3(0,0,-60);
					
					UnityEngine.Animation anim = GameObjectUtils.GetComponentNamed <UnityEngine.Animation>(tmpobj, string.Empty);
					
					
					if (anim != null)
					{
						// Avatars play the stand animation, and all other models play the idle
						// clip in animpath.
						if (shopitem.ShopCategory == 3)
						{
							anim.Play("Anim_stand_001");
						}
						else
						{
							anim.Play(animpath);
						}
					}
				}
				
			}
		}
	}
}

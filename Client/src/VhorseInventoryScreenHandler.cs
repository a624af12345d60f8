/*
 * Builds the inventory screen for the character's current riding animal: a posed 3D model of that
 * animal with its six stats, and up to twelve item models with click buttons per page. ShowData
 * reads an optional EquipSlot argument to choose between all items and equipped items and which
 * page to open, then calls ShowPage. ShowPage clears every container it fills, rebuilds the horse
 * model, loads the item list, skips the items on earlier pages, and places each remaining item in
 * the slot objects bgitem1 to bgitem12. The list shown stays in the inventory field between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services;
using Domain.Vhorse;

public class VhorseInventoryScreenHandler : PageScreenHandler 
{
		public GameObject[] removeButton;
		/// <summary>
		/// Not read in the code here.
		/// </summary>
		public string ItemSlot="None";
		/// <summary>
		/// When not 1, ShowPage reverses its copy of the shop items.
		/// </summary>
		public int shopCategory=0;
		/// <summary>
		/// Page index passed to ShowPage, taken from the SlotType of the EquipSlot given to
		/// ShowData.
		/// </summary>
		public int pg=0;
		public GameObject horse2;
		public GameObject pc;
		public GameObject horsepanel;
		public IList<Item> inventory;
		public Animal animal;
		/// <summary>
		/// Last EquipSlot passed to ShowData; kept after the call.
		/// </summary>
		public Domain.Rpg.EquipSlot objdata;
		public Item itemSelected=new Item();
		/// <summary>
		/// "All" (or null) lists the whole inventory and "equipped" lists only equipment; any other
		/// value leaves the previous list in place.
		/// </summary>
		public string showThis = "All";

		public VhorseInventoryScreenHandler() {}
		
		public override string GetScreenName() 
		{
			return "Inventory";
		}
		
		public override void ShowData(object obj = null) 
		{
				// An argument that is not an EquipSlot leaves showThis and pg as they were, so the
				// screen reopens on the same list and page.
				EquipSlot s = obj as EquipSlot;
				if (s!=null) {
					objdata=s;
					// Id -1 and Id 0 act as list selectors rather than real slot ids.
					if (s.Id==-1) {showThis = "equipped";}
					if (s.Id==0) {showThis = "All";}

					pg=s.SlotType;
				}
				base.ShowData(obj);
				SetText("ErrorText", string.Empty);
				SetText("Header", string.Empty);
				// ShowPage runs before the data check, so the page is drawn even when the game
				// data is not VhorseGameData.
				ShowPage(pg);
				VhorseGameData data = gs.data as VhorseGameData;
				if (data==null) {
					Debug.Log("null data");
					return;
				}
				
		}
		
		public override void ShowPage(int startPos) 
		{
				pc = GetPageCont();
				// Clears the page container, PageCont, horsepanel and bgitem0 to bgitem12 so a
				// redraw never stacks on an earlier one.
				GameObjectUtils.DestroyAllChildren(pc);
				GameObject cont = GameObjectUtils.FindChild (gameObject, "PageCont");
				if (cont==null) {return;}
				GameObjectUtils.DestroyAllChildren(cont);

				horsepanel = GameObjectUtils.FindChild (gameObject, "horsepanel");
				GameObjectUtils.DestroyAllChildren(horsepanel);
				
				for (int i=0;i<13;i++) {
					horsepanel = GameObjectUtils.FindChild (gameObject, "bgitem"+i);
					GameObjectUtils.DestroyAllChildren(horsepanel);
				}

				UIFactory fact = new UIFactory();
				GameObject o=null;
				List<ShopItem> items;
				items = new List<ShopItem>(gs.data.ShopItems);
				if (shopCategory!=1) {
					items.Reverse();
				}
				EquipSlot es = new EquipSlot();
				ItemType it = new ItemType();
				Item inv = new Item();
				int count = 0;
				UISprite sprite = null;
				float dataX=0;
				float dataY=0;
				float dataWidth=50;
				float dataHeight=50;
				string txt = string.Empty;
				string txt2 = string.Empty;
				GameObject o2 = null;
				GameObject sp = new GameObject();

				// Both paging arrows start hidden and are re-enabled by the item loop below.
				GameObject arrow = GameObjectUtils.FindChild (gameObject, "MoveInventoryRight");
				arrow.SetActive(false);
				GameObject larrow = GameObjectUtils.FindChild (gameObject, "MoveInventoryLeft");
				larrow.SetActive(false);

				string horseprefab = gs.settings.GetAssetPath("creatureprefabs")+"Horse1";
				string assetPath = gs.settings.GetAssetPath("equipmentprefabs");
				string animation = "Anim_idle_001";

				float scale = 1f;
				float trueScale = scale * 0.5f;
				// At scale 1 this gives a 170 horizontal and a -100 vertical spacing.
				int xSpace = (int)System.Math.Round((float)170 * scale);
				int xSpaceL = xSpace * -1;
				int ySpace = (int)System.Math.Round((float)-100 * scale);

				dataY = 220;

				VhorseCharacter ch = gs.ch as VhorseCharacter;
				long aid = ch.CurrentRidingAnimalId;
				
				IAnimalDataService aser = gs.fact.GetInstance<IAnimalDataService>();
				animal = aser.LoadSimple(gs, aid);


				horsepanel = GameObjectUtils.FindChild (gameObject, "horsepanel");
				GameObject Prefab = Resources.Load (horseprefab) as GameObject;
				horse2 = (GameObject)Instantiate (Prefab);
				
				IAnimalService aserv = gs.fact.GetInstance<IAnimalService>();
				int level = aserv.GetLevel(gs,animal);
				
				if (animal!=null) {
					// Stats 1 to 6 are shown as rounded base in brackets plus rounded bonus; base
					// 12.4 and bonus 3.6 display as "(12)+4".
					SetText("statSpeed", "("+System.Math.Round(animal.GetStat(6).Base)+")+"+System.Math.Round(animal.GetStat(6).Bonus));
					SetText("statIntel", "("+System.Math.Round(animal.GetStat(5).Base)+")+"+System.Math.Round(animal.GetStat(5).Bonus));
					SetText("statMove", "("+System.Math.Round(animal.GetStat(4).Base)+")+"+System.Math.Round(animal.GetStat(4).Bonus));
					SetText("statEnd", "("+System.Math.Round(animal.GetStat(3).Base)+")+"+System.Math.Round(animal.GetStat(3).Bonus));
					SetText("statStr", "("+System.Math.Round(animal.GetStat(2).Base)+")+"+System.Math.Round(animal.GetStat(2).Bonus));
					SetText("statAgi", "("+System.Math.Round(animal.GetStat(1).Base)+")+"+System.Math.Round(animal.GetStat(1).Bonus));
					SetText("AnimalName", animal.Name);
				}

				if (horse2!=null && horsepanel!=null) {
					// The model is parented to horsepanel so the next ShowPage clears it with the
					// panel's other children.
					horse2.transform.parent = horsepanel.transform;
					
					VhorseWorldMonster h2mon = horse2.GetComponent<VhorseWorldMonster>();
					if (h2mon==null) {
						h2mon = horse2.AddComponent<VhorseWorldMonster>();
					}
					// The animal goes in through VhorseMonsterGenData, and FinalizeMonster is
					// called only after GenData and WorldObject are set.
					h2mon.ShownInUI = true;
					VhorseMonsterGenData vmgd = new VhorseMonsterGenData();
					vmgd.Animal = animal;
					h2mon.GenData=vmgd;
					h2mon.WorldObject = horse2;
					
					IMonsterGenService monGenServ = gs.fact.GetInstance<IMonsterGenService>();
					monGenServ.FinalizeMonster(gs, h2mon);
					
					horse2.transform.Rotate (0, -120, 0);
					// The model takes horsepanel's layer, so it is drawn with the panel's layer
					// instead of its prefab's.
					GameObjectUtils.SetLayerRecursive(horse2,horsepanel.layer);
					
					horse2.transform.localScale = Vector3.one*120;
					horse2.transform.localPosition = new Vector3(0, 0, -80);
					Animation anim = GameObjectUtils.GetComponentNamed<Animation>(horse2,string.Empty);
					
					if (anim!=null) {
						anim.Play(animation);
					}
				}

				Domain.Rpg.Inventory charInv = ch.GetItems();
				if (showThis==null || showThis == "All" ) {
					inventory = charInv.GetAllInventory(gs, ch);
				}
				if (showThis=="equipped") {
					inventory = charInv.GetAllEquipment(gs, ch);
				}
				
				// Page n covers positive-quantity items 12n+1 to 12n+12; for page 1, startnum is
				// 12 and shownum is 24.
				int shownum = (startPos+1)*12;
				int startnum = shownum-12;
				
				int counter = 0;
				int col2=0;
				assetPath = gs.settings.GetAssetPath("equipmentprefabs");
				foreach (Item it2 in inventory) 
				{
					// Zero or negative quantities are skipped before counting, so they take no
					// page position.
					if (it2.Quantity<=0) {continue;}
					if (counter<startnum) {
						counter++;
						// Any item before this page shows the MoveInventoryRight arrow.
						arrow.SetActive(true);
						continue;
					}
					counter++;
					col2 ++;
					
					// col2 runs 1 to 12 on a page, so each item gets its own bgitem slot.
					GameObject dp = GameObjectUtils.FindChild (gameObject, "bgitem"+col2);
					dp.SetActive(true);

					it = gs.data.Get<ItemType>(it2.ItemTypeId);
					es = gs.data.Get<EquipSlot>(it2.EquipSlotId);

					// The item prefab is loaded by the item type's NameId under the equipment
					// prefab path.
					string dt = assetPath + it.NameId;
					GameObject Prefab2 = Resources.Load (dt) as GameObject;	
					o = (GameObject)Instantiate (Prefab2);

					if (o!=null && dp!=null) {
						if (it.ArtUrl!=null) {
							// The material goes on a child named NameId plus "_b" when one exists,
							// else on the model's root.
							GameObject o3 = GameObjectUtils.FindChild (o, it.NameId+"_b");	
							if (o3==null) {o3=o;}
				
							if (o3!=null) {
								Renderer r = o3.GetComponent<Renderer>();
								if (r!=null) {
									string path = it.ArtUrl;
									// Slot type 1 or 2 picks the material folder; ArtUrl "x1" on
									// slot type 2 loads "EquipmentMaterials/x1_mat", and a missing
									// material keeps the prefab's own.
									if (es.SlotType==1) {path = "AvatarMaterials/"+path;}
									if (es.SlotType==2) {path = "EquipmentMaterials/"+path;}
									
									Material m = Resources.Load(path+"_mat") as Material;
									if (m!=null) {
										r.material = m;
									}
								}
							}
						}

						o.transform.parent = dp.transform;
						GameObjectUtils.SetLayerRecursive(o,dp.layer);
						float rot = 0f;
						// Equip slot 17 uses the slot's paper-doll position, its ItemStatScaling
						// as a uniform scale, and a tilted rotation.
						if (it2.EquipSlotId==17) {
							o.transform.localPosition = new Vector3(es.PaperDollX, es.PaperDollY, -40f);
							o.transform.Rotate(0f, 90f, 45f);
							o.transform.localScale=new Vector3(es.ItemStatScaling, es.ItemStatScaling, es.ItemStatScaling);
						}
						else if (es.SlotType==1) {
							o.transform.localPosition = new Vector3(es.PaperDollX, es.PaperDollY, -50f);
							rot = 45f;
							o.transform.Rotate(0f, 15, 0f);
							o.transform.localScale=new Vector3(0.75f, 0.75f, 0.75f);
						}
						else {
							// Items whose slot type is neither 1 nor 17's special case sit near
							// the slot's centre at scale 0.9.
							o.transform.localPosition = new Vector3(-0.1f, -0.05f, -40f);
							o.transform.localScale=new Vector3(0.9f, 0.9f, 0.9f);
							o.transform.Rotate(0f, 90, 0);
						}
					}

					Vector3 scales = dp.transform.localScale;
					dataWidth=scales.x;
					scales = dp.transform.localScale;
					dataHeight=scales.y;
					Vector3 v2 = dp.transform.localPosition;
					dataX=v2.x;
					dataY = dp.transform.localPosition.y;
					// The click button copies the slot's local position and scale as its rect; its
					// name carries the item Id for VhorseInventoryButtonHandler.
					o2 = fact.Create(gs, "Button", pc, "ButtonViewItem"+it2.Id, 
					                 new Rect(dataX, dataY, dataWidth, dataHeight), 
					                 string.Empty, "VhorseInventoryButtonHandler", "gui_menu_grid_block_equip"); 

					// The MoveInventoryLeft arrow appears once the page's twelfth slot is filled,
					// and the loop ends there.
					if (counter >= shownum) {
						larrow.SetActive(true);
						break;
					}
				}
		}
}

/*
 * Handles clicks on the horse inventory screen and picks the action from the clicked button's
 * name. The actions are rotating the preview horse, reopening the Inventory screen with a
 * different slot filter, equipping or unequipping the selected item, and previewing an item on the
 * horse with its stat changes. Each action reads state kept on the parent
 * VhorseInventoryScreenHandler: the preview model horse2, its panel, the animal, the item list and
 * the selected item. Services come from the factory on the shared game state gs. A ButtonViewItem
 * click stores the chosen item in itemSelected, and a later EquipItem click acts on whatever item
 * is stored there. Unequipping, and previewing an item for a static slot, both destroy the horse
 * model and build it again from its prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Domain;
using UnityEngine;
using Domain.Rpg;
using Domain.Vhorse;
using Services;

public class VhorseInventoryButtonHandler : BaseBehaviour
{

    /// <summary>
    /// Spreads the turn over a fixed 0.2 seconds rather than snapping, so a button press turns the
    /// model smoothly. Several presses in quick succession start overlapping coroutines whose turns
    /// add up.
    /// </summary>
    private void StartRotate(GameObject go, float amount)
    {          
        StartCoroutine(RotateAmount(go, amount, .2f));
    }

    /// <summary>
    /// Turns the object about its Y axis by rotAmount degrees over time seconds, one slice per
    /// frame, in proportion to that frame's deltaTime. For example, 15 degrees over 0.2 s at 0.02 s
    /// per frame turns 1.5 degrees per frame for about ten frames.
    /// </summary>
    private IEnumerator RotateAmount(GameObject go, float rotAmount, float time)
    {
        // The time check also guards the division by time further down. A zero amount or a missing
        // object ends the coroutine before any frame is waited.
        if (go == null || rotAmount == 0 || time <= 0)
        {
            yield break;
        }

        float totalTime = 0;

        while (true)
        {
            // Any non-null value that is not a yield instruction makes Unity resume the coroutine
            // on the next frame, so the loop body runs once per frame.
            yield return 1;

            totalTime += Time.deltaTime;
            // The frame that pushes the total past time ends the loop before rotating. The summed
            // turn therefore matches rotAmount only to within one frame's slice.
            if (totalTime > time)
            {
                break;
            }

            // The object is re-read each frame. If it is destroyed mid-turn, for example when
            // horse2 is rebuilt, this access fails on that frame.
            go.transform.Rotate(0, rotAmount * Time.deltaTime / time, 0);
        }
    }

    /// <summary>
    /// Each button on the screen routes here with its object name in nm, and the name alone decides
    /// the branch. Names are matched with separate if blocks rather than else-if. Only the rotate
    /// branches return early; the others fall through to the ButtonViewItem prefix test at the end,
    /// which a name shorter than 14 characters can never pass.
    /// </summary>
    protected override void InnerOnClick(string nm)
    {
        // Without the factory, user and character there are no services or inventory to work with,
        // so every button is ignored.
        if (gs.fact == null || gs.user == null || gs.ch == null)
        {
            return;
        }

        VhorseCharacter ch = gs.ch as VhorseCharacter;

        if (ch == null)
        {
            return;
        }


        // Every branch below relies on this parent handler for its shared state.
        VhorseInventoryScreenHandler hd = GameObjectUtils.FindInParents<VhorseInventoryScreenHandler>(gameObject);
        IScreenService ss = gs.fact.GetInstance<IScreenService>();

        // Rotation comes before the game data and inventory checks, so the preview still turns
        // when those are missing.
        if (nm == "RotateHorseRight")
        {
            GameObject go = hd.horse2;

            StartRotate(go, 15);
            return;
        }

        if (nm == "RotateHorseLeft")
        {
            GameObject go = hd.horse2;

            StartRotate(go, -15);
            return;
        }

        // Data is only needed from here on: for slot lookups during equip and for stat types in
        // the preview.
        VhorseGameData data = gs.data as VhorseGameData;

        if (data == null)
        {
            return;
        }


        Inventory inv = ch.GetItems();

        if (inv == null)
        {
            return;
        }


        // The slot filter is changed by reopening the Inventory screen. The top screen is removed
        // first and the new one is shown with an EquipSlot argument built from the current one,
        // keeping the same Id.
        if (nm == "MoveInventoryRight")
        {
            EquipSlot slot = new EquipSlot();
            slot.Id = hd.objdata.Id;
            // Right steps the slot type down by one and left steps it up. For example, a current
            // SlotType of 2 reopens with 1 here and with 3 from MoveInventoryLeft. No range is
            // enforced on the result.
            slot.SlotType = hd.objdata.SlotType - 1;

            ss.RemoveTopScreen(gs, false, null);
            ss.ShowScreen(gs, "Inventory", true, slot);
        }

        if (nm == "MoveInventoryLeft")
        {
            EquipSlot slot = new EquipSlot();
            slot.Id = hd.objdata.Id;
            slot.SlotType = hd.objdata.SlotType + 1;

            ss.RemoveTopScreen(gs, false, null);
            ss.ShowScreen(gs, "Inventory", true, slot);
        }

        // AllInv and EquippedItems differ only in the Id passed with SlotType 0: 0 for AllInv and
        // -1 for EquippedItems.
        if (nm == "AllInv")
        {
            EquipSlot slot = new EquipSlot();
            slot.Id = 0;
            slot.SlotType = 0;

            ss.RemoveTopScreen(gs, false, null);
            ss.ShowScreen(gs, "Inventory", true, slot);
        }

        if (nm == "EquippedItems")
        {
            EquipSlot slot = new EquipSlot();
            slot.Id = -1;
            slot.SlotType = 0;

            ss.RemoveTopScreen(gs, false, null);
            ss.ShowScreen(gs, "Inventory", true, slot);
        }

        if (nm == "EquipItem")
        {
            // EquipItem toggles the state of the last item picked through a ButtonViewItem button.
            // Nothing happens unless that item has an Id, a positive EquipSlotId and a slot that
            // exists in the game data.
            if (hd.itemSelected.Id != null)
            {
                Item i = hd.itemSelected;

                Command cmd = null;
                Command unequipCmd = null;


                if (i.EquipSlotId > 0)
                {
                    EquipSlot slot = data.Get<EquipSlot>(i.EquipSlotId);

                    if (slot != null)
                    {
                        // The lookup is by the selected item's own Id. A non-null result means
                        // this item is already worn, so the click unequips it; otherwise it equips
                        // it.
                        Item equipped =
                            inv.GetEquipById(gs, ch, i.Id);

                        if (equipped != null)
                        {
                            // The server is told through an UnequipItem command carrying the item
                            // id, and the local inventory is then updated to match without waiting
                            // for a reply.
                            ClientCommandService svc = gs.fact.GetInstance<ClientCommandService>();

                            unequipCmd = new Command();
                            unequipCmd.Name = "UnequipItem";
                            unequipCmd.SetVar("itemid", equipped.Id);

                            svc.GetData(gs, unequipCmd, false);

                            // The lookup was made by i.Id, so this test matches whenever an
                            // equipped item was found. The button label is then reset so the next
                            // click equips again.
                            if (equipped.Id == i.Id)
                            {
                                ss.SetText(gs, "Inventory", "EquipItem", "Equip Item");
                            }

                            // The item is taken off the character and added back to the inventory
                            // as a free item.
                            inv.UnequipItem(gs, ch, i.Id, true);
                            inv.AddItem(gs, ch, i, true, true);

                            // The model is rebuilt rather than having one piece detached, so every
                            // equipment object hung on it goes with the destroyed instance.
                            GameObjectUtils.FullDestroy(hd.horse2);

                            string equipurl = gs.settings.GetAssetPath("creatureprefabs") + "Horse1";
                            GameObject parent = hd.horsepanel;
                            GameObject go = Resources.Load(equipurl) as GameObject;
                            // The fresh instance is parented to the horse panel. Its monster
                            // component is then set up from the parent handler's animal so it
                            // takes on that animal's look when FinalizeMonster runs.
                            hd.horse2 = (GameObject)Instantiate(go);
                            hd.horse2.transform.parent = parent.transform;

                            VhorseWorldMonster vh = hd.horse2.GetComponent<VhorseWorldMonster>();

                            if (vh == null)
                            {
                                vh = hd.horse2.AddComponent<VhorseWorldMonster>();
                            }

                            vh.ShownInUI = true;
                            VhorseMonsterGenData gen = new VhorseMonsterGenData();
                            gen.Animal = hd.animal;

                            vh.GenData = gen;
                            vh.WorldObject = hd.horse2;

                            IMonsterGenService mg = gs.fact.GetInstance<IMonsterGenService>();
                            mg.FinalizeMonster(gs, vh);

                            // The scale, local position and -120 degree turn are the same values
                            // the static-slot preview uses when it rebuilds the model, so both
                            // rebuilds leave the horse in the same place and pose.
                            hd.horse2.transform.localScale = Vector3.one * 120;

                            Animation an = GameObjectUtils.GetComponentNamed<Animation>(hd.horse2, string.Empty);

                            if (an != null)
                                an.Play("Anim_idle_001");

                            // Every child takes the panel's layer, so the whole model is drawn
                            // wherever the panel is drawn.
                            GameObjectUtils.SetLayerRecursive(hd.horse2, parent.layer);
                            hd.horse2.transform.localPosition = new Vector3(0, 0, -80);
                            hd.horse2.transform.Rotate(0, -120, 0);
                        }
                        else
                        {
                            // The equip path updates the local inventory first and then sends the
                            // server an EquipItem command with the item, slot, item type and key.
                            // The slot id serves as the key.
                            inv.EquipItem(gs, ch, i.Id, i.EquipSlotId, true);

                            ClientCommandService svc = gs.fact.GetInstance<ClientCommandService>();

                            cmd = new Command();
                            cmd.Name = "EquipItem";
                            cmd.SetVar("itemid", i.Id);
                            cmd.SetVar("slotid", slot.Id.ToString());
                            cmd.SetVar("itemtypeid", i.ItemTypeId.ToString());
                            cmd.SetVar("key", slot.Id.ToString());

                            svc.GetData(gs, cmd, false);

                            // The label flips so that a second click on the same selection takes
                            // the unequip path.
                            ss.SetText(gs, "Inventory", "EquipItem", "Unequip Item");

                            ITutorialService ts =
                                gs.fact.GetInstance<ITutorialService>();

                            // The step advances, with a chime, only when a tutorial is waiting on
                            // a command and accepts this EquipItem command.
                            if (ts.HaveTutorialCommand(gs))
                            {
                                if (ts.CanPerformTutorialCommand(gs, cmd))
                                {
                                    ts.FinishCurrentTutorialStep(gs);
                                    IAudioService audio = gs.fact.GetInstance<IAudioService>();
                                    audio.PlaySound(gs, "chime", 1, 1);
                                }
                            }
                        }
                    }
                }
            }
        }


        // Names shorter than 14 characters leave cmpStr empty, which keeps Substring from running
        // past the end. "ButtonViewItem" is exactly 14 characters long.
        string cmpStr = string.Empty;
        if (nm.Length > 13)
            cmpStr = nm.Substring(0, 14);

        if (cmpStr == "ButtonViewItem")
        {
            // What follows the prefix is the item id. For example, "ButtonViewItem42" yields "42".
            String itemId = nm.Remove(0, 14);
            Item item = new Item();

            // The loop resets every other item's grid sprite to the unselected look and picks out
            // the clicked item. The clicked button is highlighted further down.
            if (itemId != string.Empty)
            {
                //clear all previous selections
                foreach (Item iv in hd.inventory)
                {
                    if (iv.Id != itemId)
                    {
                        UISprite bu =
                            GameObjectUtils.GetComponentNamed<UISprite>(hd.pc, "ButtonViewItem" + iv.Id);

                        if (bu != null)
                        {
                            bu.spriteName = "gui_menu_grid_block_equip";
                        }
                    }
                    else
                    {
                        item = iv;
                    }
                }


                // If no inventory entry had the clicked id, item is still the placeholder made
                // above, and the click ends when its Id is null.
                if (item.Id == null)
                    return;

                hd.itemSelected = item;
                // The selection is stored before the item type is checked, so EquipItem can act on
                // it even when the preview below is skipped.
                ItemType itemType = gs.data.Get<ItemType>(item.ItemTypeId);

                if (itemType != null)
                {
                    EquipSlot slot = gs.data.Get<EquipSlot>(item.EquipSlotId);

                    // Male is set when any skin type sits in the gender slot with NameId "male".
                    // It chooses the _m variants of materials and prefabs below.
                    bool male = false;

                    IList<SkinType> types = gs.ch.SkinTypes;

                    foreach (SkinType stype in types)
                    {
                        if (stype.Slot == "gender" && stype.NameId == "male")
                        {
                            male = true;
                        }
                    }

                    // The model preview needs both a slot and a live preview model. The highlight
                    // and stat panel that follow do not.
                    if (slot != null && hd.horse2 != null)
                    {
                        // Non-static slots are shown by switching meshes already inside the avatar
                        // child. Static slots are shown by attaching a separate prefab to a bone.
                        if (!slot.IsStatic)
                        {
                           GameObject item3d2 = GameObjectUtils.FindChild(hd.horse2, "avatar");

                            if (item3d2 != null)
                            {
                                // Children whose names start with the slot name are hidden first,
                                // so only the chosen mesh for that slot is visible afterwards.
                                GameObjectUtils.DisableChildrenbyStartName(item3d2, slot.Name);

                                // The mesh to show is found by the item type's IconUrl used as a
                                // child name.
                                GameObject bodyPart = GameObjectUtils.FindChild(item3d2, itemType.IconUrl);

                                if (bodyPart != null)
                                {
                                    SkinnedMeshRenderer rend = bodyPart.GetComponent<SkinnedMeshRenderer>();
                                    rend.enabled = true;

                                    Renderer armRenderer = bodyPart.GetComponent<Renderer>();
                                    string matName = itemType.NameId;

                                    // ArtUrl, when set, overrides NameId as the material base
                                    // name. The male variant is tried first, with the plain name
                                    // as fallback. For example, base A for a male horse tries
                                    // AvatarMaterials/A_m_mat, then AvatarMaterials/A_mat.
                                    if (itemType.ArtUrl != string.Empty)
                                        matName = itemType.ArtUrl;

                                    string matNameBack = matName;
                                    if (male)
                                        matName += "_m";

                                    Material mat = Resources.Load("AvatarMaterials/" + matName + "_mat") as Material;
                                    if (mat == null)
                                    {
                                        mat = Resources.Load("AvatarMaterials/" + matNameBack + "_mat") as Material;
                                    }
                                    if (mat != null)
                                    {
                                        armRenderer.material = mat;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The model is rebuilt from its prefab here too, so items attached by
                            // earlier previews are dropped before the new one goes on.
                            GameObjectUtils.FullDestroy(hd.horse2);

                            string equipurl = gs.settings.GetAssetPath("creatureprefabs") + "Horse1";
                            GameObject parent = hd.horsepanel;
                            GameObject go = Resources.Load(equipurl) as GameObject;
                            hd.horse2 = (GameObject)Instantiate(go);
                            hd.horse2.transform.parent = parent.transform;

                            VhorseWorldMonster vh = hd.horse2.GetComponent<VhorseWorldMonster>();

                            if (vh == null)
                            {
                                vh = hd.horse2.AddComponent<VhorseWorldMonster>();
                            }

                            vh.ShownInUI = true;
                            VhorseMonsterGenData gen = new VhorseMonsterGenData();
                            gen.Animal = hd.animal;

                            vh.GenData = gen;
                            vh.WorldObject = hd.horse2;

                            IMonsterGenService mg = gs.fact.GetInstance<IMonsterGenService>();
                            mg.FinalizeMonster(gs, vh);

                            hd.horse2.transform.localScale = Vector3.one * 120;

                            Animation an = GameObjectUtils.GetComponentNamed<Animation>(hd.horse2, string.Empty);

                            // The button label reads Unequip only when the item worn in this slot
                            // is the one being previewed; in every other case it reads Equip.
                            Item equipped =
                                inv.GetEquipBySlot(gs, ch, slot.Id);

                            ss.SetText(gs, "Inventory", "EquipItem", "Equip Item");

                            if (equipped != null)
                            {
                                if (equipped.Id == item.Id)
                                {
                                    ss.SetText(gs, "Inventory", "EquipItem", "Unequip Item");
                                }
                            }

                            // For SlotType 1 a male horse tries NameId plus "_m" first, then the
                            // plain NameId. No other slot type uses the suffix.
                            string url = gs.settings.GetAssetPath("equipmentprefabs");
                            string url2 = itemType.NameId;

                            if (male && slot.SlotType == 1)
                                url2 = url2 + "_m";

                            string urlBody = url + url2;

                            GameObject go1 = Resources.Load(urlBody) as GameObject;

                            if (go1 == null)
                            {
                                urlBody = url + itemType.NameId;
                                go1 = Resources.Load(urlBody) as GameObject;
                            }

                            // When neither prefab loads, the click ends here. That also skips the
                            // grid highlight, the stat panel, and the animation, layer and
                            // placement of the rebuilt model.
                            if (go1 == null)
                            {
                                return;
                            }


                            // The material is set on the loaded prefab before it is instantiated
                            // below, so the copy carries it. SlotType 1 looks under
                            // AvatarMaterials with the male suffix, SlotType 2 under
                            // EquipmentMaterials, and any other type uses ArtUrl unchanged as the
                            // path. AvatarMaterials with the plain ArtUrl is the final fallback.
                            if (itemType.ArtUrl != null)
                            {
                                Renderer rend = go1.GetComponent<Renderer>();

                                if (rend != null)
                                {
                                    string artMatUrl = itemType.ArtUrl;

                                    if (slot.SlotType == 1)
                                    {
                                        if (male)
                                            artMatUrl += "_m";

                                        artMatUrl = "AvatarMaterials/" + artMatUrl;
                                    }

                                    if (slot.SlotType == 2)
                                    {
                                        artMatUrl = "EquipmentMaterials/" + artMatUrl;
                                    }

                                    Material mat = Resources.Load(artMatUrl + "_mat") as Material;
                                    if (mat == null)
                                    {
                                        mat = Resources.Load("AvatarMaterials/" + itemType.ArtUrl + "_mat") as Material;
                                    }

                                    if (mat != null)
                                    {
                                        rend.material = mat;
                                    }
                                }
                            }

                            GameObject item3d = null;

                            GameObject item3d2 = GameObjectUtils.FindChild(hd.horse2, "avatar");

                            item3d = (GameObject)Instantiate(go1);

                            GameObject bonePart = null;

                            // Static type 2 slots take their bone from anywhere in the horse
                            // hierarchy. Other types look only inside the avatar child.
                            if (slot.SlotType == 2)
                            {
                                bonePart = GameObjectUtils.FindChild(hd.horse2, slot.BoneName);
                            }
                            else if (item3d2 != null)
                            {
                                bonePart = GameObjectUtils.FindChild(item3d2, slot.BoneName);
                            }




                            if (bonePart != null)
                            {
                                //the eq tag allows us to destroy ALL equipment without knowing what they are at the moment
                                string itemName = slot.Name + "_eq";

                                // An object already attached under this name on the bone is
                                // destroyed first, so repeated previews for one slot do not stack.
                                GameObject fd = GameObjectUtils.FindChild(bonePart, itemName);

                                if (fd)
                                {
                                    GameObjectUtils.FullDestroy(fd);
                                }

                                item3d.name = itemName;
                                item3d.transform.parent = bonePart.transform;
                                item3d.transform.localPosition = new Vector3(slot.BonePosX, slot.BonePosY, slot.BonePosZ);

                                // The slot's rotation is applied only when some component is
                                // non-zero. Otherwise the instance keeps the rotation it was
                                // instantiated with.
                                if (slot.RotateX != 0 || slot.RotateY != 0 || slot.RotateZ != 0)
                                {
                                    item3d.transform.localRotation =
                                        Quaternion.Euler(slot.RotateX, slot.RotateY, slot.RotateZ);
                                }

                                item3d.transform.localScale = new Vector3(slot.Scale, slot.Scale, slot.Scale);

                                GameObjectUtils.SetLayerRecursive(item3d, bonePart.layer);

                                //special case: saddles
                                if (itemType.Name == "English Saddle")
                                {
                                    // The English saddle gets a separate stirrup object on the
                                    // left toe bone, using fixed local offsets and rotation.
                                    GameObject saddlePart = GameObjectUtils.FindChild(hd.horse2, "Bip001 L Toe0");

                                    if (saddlePart != null)
                                    {
                                        GameObject go11 = Resources.Load(url + "saddle1_stirrups") as GameObject;
                                        GameObject go1c = (GameObject)Instantiate(go11);

                                        go1c.transform.parent = saddlePart.transform;
                                        go1c.transform.localPosition = new Vector3(.52f, .79f, .42f);
                                        go1c.transform.localRotation = Quaternion.Euler(-95, 15, 0);

                                        go1c.transform.localScale = new Vector3(1, 1, 1);

                                        GameObjectUtils.SetLayerRecursive(go1c, saddlePart.layer);
                                    }
                                }

                                // The Western saddle is moved down on its bone. Its stirrups go on
                                // the spine bone with a material named from the item type plus
                                // "_stirrups".
                                if (itemType.Name == "Western Saddle")
                                {
                                    GameObject saddlePart = GameObjectUtils.FindChild(hd.horse2, "HorseSpine2");

                                    if (saddlePart != null)
                                    {
                                        item3d.transform.localPosition = new Vector3(0, -.05f, 0);

                                        GameObject go11 = Resources.Load(url + "w_stirrups1") as GameObject;
                                        GameObject go1c = (GameObject)Instantiate(go11);

                                        go1c.transform.parent = saddlePart.transform;
                                        
                                        go1c.transform.localPosition = new Vector3(0, 0, 0);
                                        go1c.transform.localPosition = new Vector3(0, -.05f, 0);

                                        go1c.transform.localScale = new Vector3(1, 1, 1);
                                        // The name keeps the _eq ending, and the "2" keeps it from
                                        // clashing with the saddle's own name.
                                        go1c.name = slot.Name + "2_eq";

                                        Renderer rend = go1c.GetComponent<Renderer>();

                                        if (rend != null)
                                        {
                                            string matName = itemType.NameId;
                                            
                                            Material mat =
                                                Resources.Load("EquipmentMaterials/" + matName + "_stirrups_mat") as Material;

                                            if (mat != null)
                                            {
                                                rend.material = mat;
                                            }
                                        }

                                        GameObjectUtils.SetLayerRecursive(go1c, saddlePart.layer);
                                    }
                                }

                                //special case: unicorn
                                if (slot.Id == 19)
                                {
                                    // If more than one skin type has the haircolor slot, the last
                                    // one in the list wins.
                                    SkinType skinType = null;

                                    IList<SkinType> types2 = gs.ch.SkinTypes;

                                    foreach (SkinType stype in types2)
                                    {
                                        if (stype.Slot == "haircolor")
                                        {
                                            skinType = stype;
                                        }
                                    }

                                    if (skinType != null)
                                    {
                                        //set hair color of horn
                                        Renderer hornMat = item3d.GetComponent<Renderer>();

                                        // Every material except the first is recoloured to the
                                        // hair colour and switched to the Specular shader, with
                                        // the same colour as its specular colour. The first
                                        // material is left as it came.
                                        Color color = new Color(skinType.color_r, skinType.color_g, skinType.color_b, 0);

                                        for (int i = 0; i < hornMat.materials.Length; i++)
                                        {
                                            if (i != 0)
                                            {
                                                hornMat.materials[i].color = color;
                                                hornMat.materials[i].shader = Shader.Find("Specular");
                                                hornMat.materials[i].SetColor("_SpecColor", color);
                                            }
                                        }
                                    }
                                }
                            }

                            // The animation component was taken from the rebuilt model before
                            // equipment was attached, so it is the horse's own.
                            if (an != null)
                            {
                                an.Play("Anim_idle_001");
                            }


                            GameObjectUtils.SetLayerRecursive(hd.horse2, parent.layer);
                            hd.horse2.transform.localPosition = new Vector3(0, 0, -80);
                            hd.horse2.transform.Rotate(0, -120, 0);
                        }

                        // The clicked button gets the selected sprite, matching the reset the loop
                        // above gave every other item.
                        UISprite bu =
                            GameObjectUtils.GetComponentNamed<UISprite>(hd.pc, nm);

                        if (bu != null)
                        {
                            bu.spriteName = "gui_menu_grid_block_select";
                        }

                        Animal a = hd.animal;

                        if (a != null)
                        {
                            // Gains are indexed by stat id minus one for stats 1 to 6, and any
                            // stat the item has no effect on stays 0. Only effects whose stat type
                            // exists in the data are counted.
                            float[] itemStatGain = new float[6];
                            int si = 0;

                            // The four effect lines and the description are blanked first, so text
                            // from a previously viewed item with more effects does not linger.
                            ss.SetText(gs, "Inventory", "ItemStat1", string.Empty);
                            ss.SetText(gs, "Inventory", "ItemStat2", string.Empty);
                            ss.SetText(gs, "Inventory", "ItemStat3", string.Empty);
                            ss.SetText(gs, "Inventory", "ItemStat4", string.Empty);
                            ss.SetText(gs, "Inventory", "ItemDesc", string.Empty);

                            foreach (ItemEffect eff in item.Effects)
                            {
                                AnimalStatType effectType =
                                    data.Get<AnimalStatType>(eff.EffectTypeId);

                                if (effectType != null)
                                {
                                    // Each effect lands at index EffectTypeId - 1, and the bonus sums
                                    // below read index N-1 for stat N (agility, stat 1, reads
                                    // index 0). An effect type id above 6, or below 1,
                                    // would throw here because the array holds 6 entries.
                                    itemStatGain[eff.EffectTypeId - 1] = eff.Value;
                                    // si numbers the visible lines from 1. The loop stops after
                                    // four shown effects, because only ItemStat1 to ItemStat4
                                    // exist.
                                    si++;

                                    ss.SetText(gs, "Inventory", "ItemStat" + si, effectType.Name + " +" + eff.Value);

                                    if (si >= 4)
                                        break;
                                }
                            }

                            // The Cosmetic Only test reads the item type's effect list, while the
                            // lines above come from the item's own effects.
                            if (itemType.Effects.Count == 0)
                            {
                                ss.SetText(gs, "Inventory", "ItemStat1", "Cosmetic Only");
                            }

                            ss.SetText(gs, "Inventory", "ItemName", item.Name);
                            ss.SetText(gs, "Inventory", "ItemDesc", itemType.Description);

                            // Each stat shows as "(base)+bonus", both rounded. Math.Round rounds
                            // halves to even, so a base of 12.5 with a bonus of 3.6 shows
                            // "(12)+4".
                            ss.SetText(gs, "Inventory", "statSpeed", "(" + Math.Round(a.GetStat(6).Base) + ")+" + Math.Round(a.GetStat(6).Bonus));
                            ss.SetText(gs, "Inventory", "statIntel", "(" + Math.Round(a.GetStat(5).Base) + ")+" + Math.Round(a.GetStat(5).Bonus));
                            ss.SetText(gs, "Inventory", "statMove", "(" + Math.Round(a.GetStat(4).Base) + ")+" + Math.Round(a.GetStat(4).Bonus));
                            ss.SetText(gs, "Inventory", "statEnd", "(" + Math.Round(a.GetStat(3).Base) + ")+" + Math.Round(a.GetStat(3).Bonus));
                            ss.SetText(gs, "Inventory", "statStr", "(" + Math.Round(a.GetStat(2).Base) + ")+" + Math.Round(a.GetStat(2).Bonus));
                            ss.SetText(gs, "Inventory", "statAgi", "(" + Math.Round(a.GetStat(1).Base) + ")+" + Math.Round(a.GetStat(1).Bonus));
                            ss.SetText(gs, "Inventory", "AnimalName", a.Name);

                            // The preview bonus is the animal's current bonus plus this item's
                            // gain for the same stat. For example, a bonus of 2 with an item
                            // effect of 3 shows 5.
                            double statSpeed = a.GetStat(6).Bonus + itemStatGain[5];
                            double statIntel = a.GetStat(5).Bonus + itemStatGain[4];
                            double statMove = a.GetStat(4).Bonus + itemStatGain[3];
                            double statEnd = a.GetStat(3).Bonus + itemStatGain[2];
                            double statStr = a.GetStat(2).Bonus + itemStatGain[1];
                            double statAgi = a.GetStat(1).Bonus + itemStatGain[0];

                            ss.SetText(gs, "Inventory", "bonusSpeed", string.Empty + Math.Round(statSpeed));
                            ss.SetText(gs, "Inventory", "bonusIntel", string.Empty + Math.Round(statIntel));
                            ss.SetText(gs, "Inventory", "bonusMove", string.Empty + Math.Round(statMove));
                            ss.SetText(gs, "Inventory", "bonusEnd", string.Empty + Math.Round(statEnd));
                            ss.SetText(gs, "Inventory", "bonusStr", string.Empty + Math.Round(statStr));
                            ss.SetText(gs, "Inventory", "bonusAgi", string.Empty + Math.Round(statAgi));

                            // Each label turns red when the item would lower its stat and gold
                            // when it would raise it. When the value is unchanged the label keeps
                            // whatever colour an earlier selection left on it.
                            Color gold = new Color(.97f, .79f, .40f);

                            UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(gameObject, "bonusSpeed");

                            if (label != null)
                            {
                                if (statSpeed < a.GetStat(6).Bonus)
                                {
                                    label.color = Color.red;
                                }

                                if (statSpeed > a.GetStat(6).Bonus)
                                {
                                    label.color = gold;
                                }
                            }

                            label = GameObjectUtils.GetComponentNamed<UILabel>(gameObject, "bonusIntel");

                            if (label != null)
                            {
                                if (statIntel < a.GetStat(5).Bonus)
                                {
                                    label.color = Color.red;
                                }

                                if (statIntel > a.GetStat(5).Bonus)
                                {
                                    label.color = gold;
                                }
                            }

                            label = GameObjectUtils.GetComponentNamed<UILabel>(gameObject, "bonusMove");

                            if (label != null)
                            {
                                if (statMove < a.GetStat(4).Bonus)
                                {
                                    label.color = Color.red;
                                }

                                if (statMove > a.GetStat(4).Bonus)
                                {
                                    label.color = gold;
                                }
                            }

                            label = GameObjectUtils.GetComponentNamed<UILabel>(gameObject, "bonusEnd");

                            if (label != null)
                            {
                                if (statEnd < a.GetStat(3).Bonus)
                                {
                                    label.color = Color.red;
                                }

                                if (statEnd > a.GetStat(3).Bonus)
                                {
                                    label.color = gold;
                                }
                            }

                            label = GameObjectUtils.GetComponentNamed<UILabel>(gameObject, "bonusStr");

                            if (label != null)
                            {
                                if (statStr < a.GetStat(2).Bonus)
                                {
                                    label.color = Color.red;
                                }

                                if (statStr > a.GetStat(2).Bonus)
                                {
                                    label.color = gold;
                                }
                            }

                            label = GameObjectUtils.GetComponentNamed<UILabel>(gameObject, "bonusAgi");

                            if (label != null)
                            {
                                if (statAgi < a.GetStat(1).Bonus)
                                {
                                    label.color = Color.red;
                                }

                                if (statAgi > a.GetStat(1).Bonus)
                                {
                                    label.color = gold;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

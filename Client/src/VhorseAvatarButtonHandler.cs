/*
 * Drives the avatar editor's buttons. Clicks arrive through InnerOnClick with the button's name.
 * The two rotate buttons spin the displayed avatar over a short coroutine. Buttons named
 * "ButtonViewItem" plus a skin id swap that skin into the character's list and send a
 * ChangeSkinType command. They then restyle the live model held by the parent
 * VhorseAvatarScreenHandler, and a gender change rebuilds that model. The parent screen must
 * already have built its page, because the handler reads the screen's human2 model and its pc
 * button container.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;
using Services.Rpg;
using Services.Vhorse;

public class VhorseAvatarButtonHandler : BaseBehaviour
{
    /// <summary>
    /// Starts a 0.2 second rotation coroutine on this behaviour; several clicks in a row run side
    /// by side and their turns add up.
    /// </summary>
    private void StartRotate(GameObject go, float amount)
    {
        StartCoroutine(RotateAmount(go, amount, 0.2f));
    }
    
    /// <summary>
    /// Spreads rotAmount degrees about the Y axis over roughly `time` seconds, one slice per frame.
    /// For example, with 15 degrees over 0.2 s, a 0.02 s frame turns 15 * 0.02 / 0.2 = 1.5 degrees.
    /// The frame that pushes totalTime past `time` is not applied, so the total turn ends slightly
    /// under rotAmount.
    /// </summary>
    private IEnumerator RotateAmount(GameObject go, float rotAmount, float time)
    {
        // A missing object, a zero angle or a non-positive duration ends the coroutine at once,
        // which also keeps the division by time valid.
        if (go == null || rotAmount == 0 || time <= 0)
        {
            yield break;
        }
        float totalTime = 0.0f;
        while (true)
        {
            // Waits one frame before each step, so Time.deltaTime is the length of the frame just
            // finished.
            yield return 1;
            totalTime += Time.deltaTime;
            if (totalTime > time)
            {
                break;
            }
            go.transform.Rotate(0.0f, rotAmount * Time.deltaTime / time, 0.0f);
        }       
        yield break;
    }

    protected override void InnerOnClick(string nm)
    {

        // Nothing happens without the factory, a logged-in user and a character, and the character
        // must be a VhorseCharacter.
        if (gs.fact == null || gs.user == null || gs.ch == null)
        {
            return;
        }
        VhorseCharacter vhc = gs.ch as VhorseCharacter;
        if (vhc == null)
        {
            return;
        }
        // The screen handler is found by walking up from this button, so the button has to be
        // created under the avatar screen's hierarchy.
        VhorseAvatarScreenHandler vas = GameObjectUtils.FindInParents<VhorseAvatarScreenHandler>(gameObject);
        IScreenService ss = (IScreenService)gs.fact.GetInstance(typeof(IScreenService));

        // Rotation needs only the avatar model and is handled before the game data check below.
        if (nm == "RotateHorseRight")
        {
            GameObject go = vas.human2;
            StartRotate(go,15.0F);
            return;
        }

        if (nm == "RotateHorseLeft")
        {
            GameObject go = vas.human2;
            StartRotate(go, -15.0F);
            return;
        }

        VhorseGameData vgd = gs.data as VhorseGameData;
        if (vgd == null)
        {
            return;
        }

        String prefix = String.Empty;
        // "ButtonViewItem" is 14 characters long. A name such as "ButtonViewItem7" passes the
        // prefix test, and Remove(0, 14) leaves "7" for int.Parse. If nothing follows the prefix,
        // or the rest is not a number, int.Parse throws.
        if (nm.Length > 13)
        {
            prefix = nm.Substring(0, 14);
            if (prefix == "ButtonViewItem")
            {
                int nextskintype = int.Parse(nm.Remove(0, 14));
                SkinType Stype1 = new SkinType();
                // Only positive ids take effect.
                if (nextskintype > 0)
                {
                    // Marks the clicked button as selected; sprite names are looked up under the
                    // screen's pc container.
                    UISprite sprite2 = GameObjectUtils.GetComponentNamed<UISprite>(vas.pc, "ButtonViewItem" + nextskintype);
                    if (sprite2 != null)
                    {
                        sprite2.spriteName = "gui_menu_grid_block_select";
                    }
                    //select new skin
                    SkinType skin3 = gs.data.Get<SkinType>(nextskintype);
                    // The id is resolved against game data; an unknown id changes nothing beyond
                    // the highlight above.
                    if (skin3 != null)
                    {
                        SkinType skin4 = new SkinType();
                        IList<SkinType> sklist = gs.ch.SkinTypes;
                        // Finds the character's current skin in the same slot; if several share
                        // it, the last one found wins.
                        foreach (SkinType current in sklist)
                        {
                            if (current.Slot == skin3.Slot)
                            {
                                skin4 = current;
                            }
                        }
                        if (skin4 != null)
                        {
                            // Takes out the old entry of that slot and appends the new skin, so
                            // each slot keeps one entry in the character's list.
                            gs.ch.SkinTypes.Remove(skin4);
                        }
                        gs.ch.SkinTypes.Add(skin3);

                        vas.skinSelected = skin3;
                        {
                            // Sends the change to the server; the local model below is updated
                            // without waiting for a reply.
                            ClientCommandService odds = gs.fact.GetInstance<ClientCommandService>();
                            Command comm = new Command();
                            comm.Name = "ChangeSkinType";
                            comm.SetVar("skinid", nextskintype.ToString());
                            odds.GetData(gs, comm, false);
                        }


                        {
                            GameObject head = GameObjectUtils.FindChild(vas.human2, "head1");
                            // The skin's own colour components drive skin tint, hair colour and
                            // the model rebuild's later steps.
                            Color c = new Color(skin3.color_r, skin3.color_g, skin3.color_b);
                            // Skin colour is applied by tinting the material of the "head1" child.
                            if (skin3.Slot == "skin" && head != null)
                            {
                                Renderer renSkin = head.GetComponent<Renderer>();
                                renSkin.material.color = c;
                            }
                            // A gender change destroys the current model and builds a new one the
                            // same way VhorseAvatarScreenHandler.ShowPage does. "male" loads
                            // MChar1 and any other NameId loads Char1. The new object is then
                            // stored back in vas.human2.
                            if (skin3.Slot == "gender")
                            {
                                GameObjectUtils.FullDestroy(vas.human2);
                                string charPath = string.Empty;
                                if (skin3.NameId == "male")
                                {
                                    charPath = gs.settings.GetAssetPath("creatureprefabs") + "MChar1";
                                }
                                else
                                {
                                    charPath = gs.settings.GetAssetPath("creatureprefabs") + "Char1";
                                }
                                GameObject go = vas.horsepanel;
                                GameObject prefabObject = Resources.Load(charPath) as GameObject;
                                vas.human2 = Instantiate(prefabObject);
                                vas.human2.name = "avatar";
                                vas.human2.transform.parent = go.transform;
                                VhorseWorldMonster vwm = vas.human2.GetComponent<VhorseWorldMonster>();
                                if (vwm == null)
                                {
                                    vwm = vas.human2.AddComponent<VhorseWorldMonster>();
                                }
                                vwm.ShownInUI = true;
                                VhorseMonsterGenData vmgen = new VhorseMonsterGenData();
                                vwm.GenData = vmgen;
                                vwm.WorldObject = vas.human2;
                                IMonsterGenService mgs = (IMonsterGenService)gs.fact.GetInstance(typeof(IMonsterGenService));
                                mgs.FinalizeAvatar(gs, vwm);
                                // Turns the model to face the camera, moves it onto the panel's
                                // layer, scales it up by 300 and places it at z = -80 inside the
                                // panel, then starts the standing animation.
                                vas.human2.transform.Rotate(0f, 180f, 0f);
                                GameObjectUtils.SetLayerRecursive(vas.human2, go.layer);
                                vas.human2.transform.localScale = Vector3.one * 300f;
                                vas.human2.transform.localPosition = new Vector3(0, 0, -80f);
                                Animation animation1 = GameObjectUtils.GetComponentNamed<Animation>(vas.human2, "");
                                if (animation1 != null)
                                {
                                    animation1.Play("Anim_stand_001");
                                }
                            }
                            // Hair colour is applied to the "Hat_eq" child's materials.
                            GameObject haircolor = GameObjectUtils.FindChild(vas.human2, "Hat_eq");
                            if (skin3.Slot == "haircolor" && haircolor != null)
                            {
                                Renderer renHat = haircolor.GetComponent<Renderer>();
                                Material[] materials1 = new Material[renHat.materials.Length];
                                Inventory inv1 = vhc.GetItems();
                                // Looks up the item equipped in equip slot 19. While one is there,
                                // material 0 keeps its look and only the remaining materials are
                                // recoloured with the Specular shader.
                                Item hat = inv1.GetEquipBySlot(gs, vhc, 19);
                                for (int x = 0; x < renHat.materials.Length; x++)
                                {
                                    if (hat != null && x == 0)
                                    {
                                    }
                                    else
                                    {
                                        renHat.materials[x].color = c;
                                        renHat.materials[x].shader = Shader.Find("Specular");
                                        renHat.materials[x].SetColor("_SpecColor", c);
                                    }

                                }


                            }
                            GameObject eye = GameObjectUtils.FindChild(vas.human2, "left_eye");
                            if (skin3.Slot == "eye" && eye != null)
                            {
                                Renderer renEye = eye.GetComponent<Renderer>();
                                // Eye styles are materials loaded from Resources by the skin's
                                // NameId; if none is found, the eyes keep their current materials.
                                Material styleMat = Resources.Load("AvatarMaterials/" + skin3.NameId) as Material;
                                Material[] materials1 = renEye.materials;
                                if (styleMat != null)
                                {
                                    materials1[0] = styleMat;
                                }
                                // Renderer.materials returns a copy of the array, so the edited
                                // array has to be assigned back for the change to show. The same
                                // steps then repeat for "right_eye".
                                renEye.materials = materials1;
                                eye = GameObjectUtils.FindChild(vas.human2, "right_eye");

                                renEye = eye.GetComponent<Renderer>();
                                materials1 = renEye.materials;
                                if (styleMat != null)
                                {
                                    materials1[0] = styleMat;
                                }
                                renEye.materials = materials1;
                            }
                            if (skin3.Slot == "head")
                            {
                                // Hides every child whose name starts with "head", then re-enables
                                // the one named by the skin's NameId.
                                GameObjectUtils.DisableChildrenbyStartName(vas.human2, "head");
                                GameObject newhead = GameObjectUtils.FindChild(vas.human2, skin3.NameId);
                                if (newhead != null)
                                {
                                    SkinnedMeshRenderer renHead1 =
                                        newhead.GetComponent<SkinnedMeshRenderer>();
                                    renHead1.enabled = true;
                                    renHead1.name = skin3.NameId;
                                }
                                // After a head change, the clicked button is set to the standard
                                // sprite rather than the selected one set above.
                                UISprite sprite3 = GameObjectUtils.GetComponentNamed<UISprite>(vas.pc, nm);
                                if (sprite3 != null)
                                {
                                    sprite3.spriteName = "gui_menu_grid_block_std";
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Builds the "PickSkin" avatar screen. ShowData chooses the equipped or all view and calls
 * ShowPage. ShowPage clears the page containers and reads the character's current skin in each
 * slot. It places one colour-swatch button per eye, skin and haircolor skin type on matching
 * placeholder objects, then instantiates and poses a male or female avatar model in the
 * "horsepanel". Each swatch is named "ButtonViewItem" plus the skin id and wired to
 * VhorseAvatarButtonHandler. That handler later reads human2, pc and horsepanel from this object
 * to restyle or replace the model.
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

public class VhorseAvatarScreenHandler : PageScreenHandler
{
    public GameObject[] removeButton;
    public int shopCategory;
    public int pg;
    /// <summary>
    /// The avatar model on display; VhorseAvatarButtonHandler replaces it when the gender changes.
    /// </summary>
    public GameObject human2;
    /// <summary>
    /// Container for the swatch buttons, set on each ShowPage and searched by the button handler to
    /// change button sprites.
    /// </summary>
    public GameObject pc;
    public IList<Item> inventory;
    /// <summary>
    /// Parent panel of the avatar model, found by name in ShowPage.
    /// </summary>
    public GameObject horsepanel;
    public Animal animal;

    public String ItemSlot = "None";
    /// <summary>
    /// Last skin picked; the button handler writes it on each selection.
    /// </summary>
    public SkinType skinSelected = new SkinType();
    public string showThis = "All";

    public override string GetScreenName()
    {

        return "PickSkin";
    }


    /// <summary>
    /// An EquipSlot with Id -1 switches the view to "equipped" and Id 0 to "All"; any other
    /// argument keeps the previous view.
    /// </summary>
    public override void ShowData(System.Object obj = null)
    {
        EquipSlot eq = obj as EquipSlot;
        if (eq != null)
        {
            if (eq.Id == -1)
            {
                showThis = "equipped";
            }
            if (eq.Id == 0)
            {
                showThis = "All";
            }
        }

        base.ShowData(obj);

        SetText("ErrorText", string.Empty);
        SetText("Header", string.Empty);

        // Rebuilds the page from the stored page index pg.
        ShowPage(pg);

        VhorseGameData vgd = gs.data as VhorseGameData;
        if (vgd != null)
        {
        }
        else
        {
            Debug.Log("null data");
        }
    }

    public override void ShowPage(int startPos)
    {
        // Clears every container the page fills before it is rebuilt: the page container, the
        // "PageCont" child, the avatar panel and the twelve "bgitem0" to "bgitem11" slots. A
        // missing "PageCont" stops the rebuild here.
        pc = GetPageCont();
        GameObjectUtils.DestroyAllChildren(pc);

        GameObject tO = GameObjectUtils.FindChild(gameObject, "PageCont");
        if (tO == null)
        {
            return;
        }
        GameObjectUtils.DestroyAllChildren(tO);

        GameObject mo = GameObjectUtils.FindChild(gameObject, "horsepanel");
        GameObjectUtils.DestroyAllChildren(mo);

        for (int y = 0; y < 12; y++)
        {
            tO = GameObjectUtils.FindChild(gameObject, "bgitem" + y);
            GameObjectUtils.DestroyAllChildren(tO);
        }

        UIFactory m_factory = new UIFactory();
        GameObject p1 = null;

        List<ShopItem> shopItems = new List<ShopItem>(gs.data.ShopItems);
        EquipSlot slot1 = new EquipSlot();
        ItemType itemType1 = new ItemType();
        Item item2 = new Item();

        int num = 0;

        UISprite sTexture = null;
        float xpos = 0f;
        float ypos = 0f;

        float xsize = 50f;
        float ysize = 50f;
        string price2 = string.Empty;
        string abc = string.Empty;
        GameObject go = null;
        GameObject ob1 = new GameObject();
        float tSize = 1f;

        string itemPath = gs.settings.GetAssetPath("equipmentprefabs");

        string tAnimation = "Anim_stand_001";

        float t1 = 1f;
        t1 = tSize * 0.5f;
        int tempi = (int)Math.Round(170f * tSize);
        int i = tempi * -1;
        int temp = (int)Math.Round(-100f * tSize);

        ypos = 220f;

        VhorseCharacter vc = gs.ch as VhorseCharacter;
        long currentHorseId = vc.CurrentRidingAnimalId;



        IList<SkinType> sklist = gs.ch.SkinTypes;
        string currentEye = String.Empty;
        string currentSkin = String.Empty;
        string currentGender = String.Empty;
        string currentHead = String.Empty;
        string currentHairColor = String.Empty;

        // Records the NameId the character currently uses in each slot. A slot with no entry stays
        // empty, and a later entry in the same slot overwrites an earlier one.
        foreach (SkinType current in sklist)
        {
            if (current.Slot == "eye")
            {
                currentEye = current.NameId;
            }
            if (current.Slot == "skin")
            {
                currentSkin = current.NameId;
            }
            if (current.Slot == "gender")
            {
                currentGender = current.NameId;
            }
            if (current.Slot == "head")
            {
                currentHead = current.NameId;
            }
            if (current.Slot == "haircolor")
            {
                currentHairColor = current.NameId;
            }
        }

        {
            List<SkinType> stlit1 = new List<SkinType>(gs.data.SkinTypes);
            {
                int count1 = 0;
                int count2 = 0;
                int count3 = 0;
                UISprite sprite3;
                UIButton button2;
                GameObject ob2;
                SpriteRenderer ss1 = GetComponent<SpriteRenderer>();
                {
                    string asset1 = string.Empty;
                    // Any gender other than "male", including none, shows the Char1 model.
                    if (currentGender == "male")
                    {
                        asset1 = gs.settings.GetAssetPath("creatureprefabs") + "MChar1";
                    }
                    else
                    {
                        asset1 = gs.settings.GetAssetPath("creatureprefabs") + "Char1";
                    }
                    horsepanel = GameObjectUtils.FindChild(gameObject, "horsepanel");
                    GameObject prefabObject = Resources.Load(asset1) as GameObject;
                    // The model is instantiated before the swatch loop but parented and posed only
                    // after it.
                    human2 = Instantiate(prefabObject);
                    // Each of the three swatch slots has its own counter that numbers scene
                    // placeholders from 1. For example, the third "eye" skin type met goes to the
                    // object named "eye_3". The placeholder is made active, and its local scale
                    // and position become the button's size and place.
                    foreach (SkinType current in stlit1)
                    {
                        if (current.Slot == "eye")
                        {
                            count1++;
                            ob2 = GameObjectUtils.FindChild(gameObject, "eye_" + count1);
                            ob2.SetActive(true);
                            Color tempcolor= new Color(current.color_r, current.color_g, current.color_b);
                            xsize = ob2.transform.localScale.x;
                            ysize = ob2.transform.localScale.y;
                            xpos = ob2.transform.localPosition.x;
                            ypos = ob2.transform.localPosition.y;
                            if (currentEye != current.NameId)
                            {

                                // A swatch for the skin in use gets the select sprite and the
                                // others get the equip sprite. The button's name carries the skin
                                // id that VhorseAvatarButtonHandler parses back out.
                                p1 = m_factory.Create(gs, "Button", pc, "ButtonViewItem" + current.Id, new Rect(xpos, ypos, xsize, ysize), string.Empty, "VhorseAvatarButtonHandler", "gui_menu_grid_block_equip", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

                            }
                            else {
                                p1 = m_factory.Create(gs, "Button", pc, "ButtonViewItem" + current.Id, new Rect(xpos, ypos, xsize, ysize), string.Empty, "VhorseAvatarButtonHandler", "gui_menu_grid_block_select", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

                            }
                            button2 = GameObjectUtils.GetComponentNamed<UIButton>(p1, "ButtonViewItem" + current.Id);
                            sprite3 = GameObjectUtils.GetComponentNamed<UISprite>(p1, "ButtonViewItem" + current.Id);
                            // Tints both the button's default colour and its sprite with the
                            // skin's colour, so each swatch shows the colour it applies.
                            button2.defaultColor=tempcolor;
                            sprite3.color=tempcolor;

                        }

                        if (current.Slot == "skin")
                        {
                            count2++;
                            ob2 = GameObjectUtils.FindChild(gameObject, "skin_" + count2);
                            ob2.SetActive(true);
                            Color tempcolor = new Color(current.color_r, current.color_g, current.color_b);
                            xsize = ob2.transform.localScale.x;
                            ysize = ob2.transform.localScale.y;
                            xpos = ob2.transform.localPosition.x;
                            ypos = ob2.transform.localPosition.y;
                            if (currentSkin != current.NameId)
                            {
                                p1 = m_factory.Create(gs, "Button", pc, "ButtonViewItem" + current.Id, new Rect(xpos, ypos, xsize, ysize), string.Empty, "VhorseAvatarButtonHandler", "gui_menu_grid_block_equip", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

                            }
                            else {
                                p1 = m_factory.Create(gs, "Button", pc, "ButtonViewItem" + current.Id, new Rect(xpos, ypos, xsize, ysize), string.Empty, "VhorseAvatarButtonHandler", "gui_menu_grid_block_select", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

                            }
                            button2 = GameObjectUtils.GetComponentNamed<UIButton>(p1, "ButtonViewItem" + current.Id);
                            sprite3 = GameObjectUtils.GetComponentNamed<UISprite>(p1, "ButtonViewItem" + current.Id);
                            button2.defaultColor = tempcolor;
                            sprite3.color = tempcolor;
                        }

                        if (current.Slot == "haircolor")
                        {
                            count3++;
                            ob2 = GameObjectUtils.FindChild(gameObject, "haircolor_" + count3);
                            ob2.SetActive(true);
                            Color tempcolor = new Color(current.color_r, current.color_g, current.color_b);
                            xsize = ob2.transform.localScale.x;
                            ysize = ob2.transform.localScale.y;
                            xpos = ob2.transform.localPosition.x;
                            ypos = ob2.transform.localPosition.y;
                            if (currentHairColor != current.NameId)
                            {
                                p1 = m_factory.Create(gs, "Button", pc, "ButtonViewItem" + current.Id, new Rect(xpos, ypos, xsize, ysize), string.Empty, "VhorseAvatarButtonHandler", "gui_menu_grid_block_equip", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

                            }
                            else {
                                p1 = m_factory.Create(gs, "Button", pc, "ButtonViewItem" + current.Id, new Rect(xpos, ypos, xsize, ysize), string.Empty, "VhorseAvatarButtonHandler", "gui_menu_grid_block_select", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

                            }
                            button2 = GameObjectUtils.GetComponentNamed<UIButton>(p1, "ButtonViewItem" + current.Id);
                            sprite3 = GameObjectUtils.GetComponentNamed<UISprite>(p1, "ButtonViewItem" + current.Id);
                            button2.defaultColor = tempcolor;
                            sprite3.color = tempcolor;
                        }
                        // Head types get no swatch here; only an existing button for the head in
                        // use is set to the standard sprite.
                        if (current.Slot == "head")
                        {
                            if (currentHead == current.NameId)
                            {
                                UISprite sprite5 = GameObjectUtils.GetComponentNamed<UISprite>(gameObject, "ButtonViewItem" + current.Id);
                                if (sprite5 != null)
                                {
                                    sprite5.spriteName = "gui_menu_grid_block_std";
                                }
                            }
                        }
                    }

                    // Posing only happens when both the model and the panel exist.
                    if (human2 != null && horsepanel != null)
                    {
                        human2.transform.parent = horsepanel.transform;

                        // Reuses an existing VhorseWorldMonster component or adds one, marks it as
                        // shown in UI and lets the monster generation service finish the avatar.
                        VhorseWorldMonster vwm = human2.GetComponent<VhorseWorldMonster>();
                        if (vwm == null)
                        {
                            vwm = human2.AddComponent<VhorseWorldMonster>();
                        }
                        vwm.ShownInUI = true;
                        VhorseMonsterGenData vmgen = new VhorseMonsterGenData();
                        vwm.WorldObject = human2;
                        IMonsterGenService mgs = (IMonsterGenService)gs.fact.GetInstance(typeof(IMonsterGenService));
                        mgs.FinalizeAvatar(gs, vwm);
                        // Faces the model to the camera, puts it on the panel's layer, scales it
                        // by 300, sets it at z = -80 and plays the standing animation. These are
                        // the same values the button handler uses when it rebuilds the model.
                        human2.transform.Rotate(0f, 180f, 0f);
                        GameObjectUtils.SetLayerRecursive(human2, horsepanel.layer);
                        human2.transform.localScale = Vector3.one * 300f;
                        human2.transform.localPosition = new Vector3(0, 0, -80f);
                        Animation animation1 = GameObjectUtils.GetComponentNamed<Animation>(human2, "");
                        if (animation1 != null)
                        {
                            animation1.Play("Anim_stand_001");
                        }
                    }
                }

            }
        }
    }
}

/*
 * Shows a floating label above a monster with its name, its faction and its current and maximum
 * health and mana. Create builds the label as a "HealthBar" child of the monster's GameObject,
 * adds the component and binds the monster. If that child already exists, Create reuses its
 * component and only rebinds the monster. Each LateUpdate blanks the label when the player is
 * beyond MaxShowDistance, and otherwise turns it toward the main camera. It rewrites the text only
 * when one of four cached stats has changed, and SetHealthBarText writes the same string into
 * every mesh in textMeshes.
 */
using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services.Rpg;
using UnityEngine;

public class MonsterHealthBar : BaseBehaviour
{
    public const float MaxShowDistance = 30f;

    GameObject cam;
    GameObject me;

    IWorldMonster monster;
    /// <summary>
    /// The cached stats start at -100, so the first comparison normally counts as a change and
    /// draws the label.
    /// </summary>
    long oldCurrHealth = -100L;
    long oldMaxHealth = -100L;
    long oldCurrMana = -100L;
    long oldMaxMana = -100L;

    /// <summary>
    /// Holds the dark backing mesh and the gray main mesh, which always show the same text.
    /// </summary>
    public IList<TextMesh> textMeshes = new List<TextMesh>();

    void LateUpdate()
    {
        if (cam == null)
        {
            cam = GameObjectUtils.FindSingleton("MainCamera");
        }
        if (cam == null) return;

        GameObject player = PlayerObject.Get();
        if (player == null) return;

        me = gameObject.transform.gameObject;
        if (me == null) return;

        float dist = Vector3.Distance(player.transform.position, me.transform.position);

        bool show = dist <= MaxShowDistance;

        // Blanking the text out of range also resets the cached stats, so coming back
        // into range redraws the label.
        if (!show)
        {
            SetHealthBarText(string.Empty);
            // Resetting one cached value is enough, because the change check ORs all four
            // comparisons.
            oldCurrHealth = -100L;
            return;
        }

        me.transform.LookAt(cam.transform.localPosition);

        string txt = string.Empty;
        if (monster != null && monster.DataObject != null)
        {
            long health = monster.DataObject.GetStat(1, 1);
            long maxHealth = monster.DataObject.GetStat(1, 2);
            long mana = monster.DataObject.GetStat(2, 1);
            long maxMana = monster.DataObject.GetStat(2, 2);
            bool update = (oldCurrHealth != health || oldMaxHealth != maxHealth || oldCurrMana != mana || oldMaxMana != maxMana);
            if (update)
            {
                oldCurrHealth = health;
                oldMaxHealth = maxHealth;
                oldCurrMana = mana;
                oldMaxMana = maxMana;
                // At zero health the label is blanked, and it stays blank until one of the cached
                // stats changes again.
                if (health <= 0)
                {
                    SetHealthBarText(string.Empty);
                    return;
                }
                // Example text: "Wolf\n<Beasts>\n40/50 HP -- 0/0 MN"; the faction line is added
                // only when the faction resolves.
                txt = monster.GetName(gs) + "\n";
                if (monster.DataObject != null && gs.world != null)
                {
                    Faction f = gs.world.GetFaction(monster.DataObject.FactionId);
                    if (f != null)
                    {
                        txt += "<" + f.Name + ">\n";
                    }
                }
                txt += health + "/" + maxHealth + " HP -- " + mana + "/" + maxMana + " MN";

                SetHealthBarText(txt);
            }
        }
    }

    public static MonsterHealthBar Create(GameState gs, IWorldMonster wm)
    {
        if (gs == null || wm == null) return null;
        // For this GamePrefix setting no label is built and callers get null.
        if (gs.settings.Find("GamePrefix") == "Vhorse") return null;

        GameObject parentGo = wm.WorldObject as GameObject;
        if (parentGo == null) return null;

        MonsterHealthBar b = null;
        IList<TextMesh> textMeshes = new List<TextMesh>();


        GameObject go = GameObjectUtils.FindChild(parentGo, "HealthBar");

        if (go == null)
        {
            go = new GameObject();
            go.name = "HealthBar";
            go.transform.parent = parentGo.transform;
            go.transform.localPosition = Vector3.zero;

            //create health text
            for (int i = 0; i < 4; i++)
            {
                // Each dark copy sits a small diagonal step off the main text and gets a lower
                // render-queue offset, so the gray text draws after it. The break leaves the loop
                // after the first copy is created, so later indices run only when creation returns
                // null.
                GameObject htGo = GameObjectUtils.CreateTextMesh(gs, go, "HealthText" + i, 12, "DefaultTextMeshFont");
                if (htGo != null)
                {
                    float newScale = 0.042f;
                    float defScale = 2f;
                    BoxCollider bc = htGo.GetComponent<BoxCollider>();
                    if (bc != null)
                    {
                        Bounds b1 = bc.bounds;

                        Vector3 ex = b1.extents;
                        // Extents are half the collider height, so defScale is a quarter of it.
                        // Example: a height of 4 gives defScale 1, a scale of (-0.042, 0.042,
                        // 0.042) and a label height of 1.3 above the parent.
                        defScale = ex.y / 2f;
                    }
                    TextMesh tm = htGo.GetComponent<TextMesh>();
                    if (tm != null)
                    {
                        float dark = 0f;
                        tm.color = new Color(dark, dark, dark, 1);
                        textMeshes.Add(tm);
                    }
                    // The negative x scale mirrors the text, pairing with the LookAt in
                    // LateUpdate, which points the label's forward axis at the camera.
                    htGo.transform.localScale = new Vector3(defScale * -newScale, defScale * newScale, defScale * newScale);
                    htGo.transform.parent = go.transform;
                    float delta = 0.05f;
                    // The low bit of i picks the x side and i/2 picks the y side, so i=0 sits at
                    // (-0.05, -0.05).
                    float x = ((i % 2) != 0) ? delta : -delta;
                    float y = ((i / 2) != 0) ? delta : -delta;
                    htGo.transform.localPosition = new Vector3(x, (defScale * 1.3f) + y, 0f);

                    SetRenderDepth(htGo, i);
                    break;
                }
            }

            //create health text
            GameObject hashtGo = GameObjectUtils.CreateTextMesh(gs, go, "HealthText", 12, "DefaultTextMeshFont");
            if (hashtGo != null)
            {
                float newScale = 0.042f;
                float defScale = 2f;
                BoxCollider bc = hashtGo.GetComponent<BoxCollider>();
                if (bc != null)
                {
                    Bounds b1 = bc.bounds;

                    Vector3 ex = b1.extents;
                    defScale = ex.y / 2f;
                }
                TextMesh tm = hashtGo.GetComponent<TextMesh>();
                if (tm != null)
                {
                    textMeshes.Add(tm);
                    tm.color = Color.gray;
                }
                hashtGo.transform.localScale = new Vector3(defScale * -newScale, defScale * newScale, defScale * newScale);
                hashtGo.transform.parent = go.transform;
                hashtGo.transform.localPosition = new Vector3(0, defScale * 1.3f, 0);
            }

            if (hashtGo != null)
            {
                // The component is added only when the main text mesh exists; otherwise b stays
                // null and Create returns null.
                b = go.AddComponent<MonsterHealthBar>();
                b.textMeshes = textMeshes;
                b.SetHealthBarText(string.Empty);
            }

            // An offset of 6 is above the 0 to 3 that the dark copies can get, so the main text is
            // queued after them.
            SetRenderDepth(hashtGo, 6);
        }
        else
        {
            //get monster health bar
            b = go.GetComponent<MonsterHealthBar>();
        }

        if (b != null)
        {
            // Both new and reused bars are bound here, so calling Create again retargets an
            // existing label.
            b.monster = wm;
        }

        return b;
    }

    void SetHealthBarText(string txt)
    {
        if (textMeshes == null) return;
        for (int i = 0; i < textMeshes.Count; i++)
        {
            textMeshes[i].text = txt;
        }
    }

    static void SetRenderDepth(GameObject go, int depth)
    {
        if (go == null || go.GetComponent<Renderer>() == null) return;
        // Renderer.material gives this renderer its own material instance, so the renderQueue
        // change does not touch the shared asset.
        Material mat = go.GetComponent<Renderer>().material;
        if (mat == null) return;
        mat.renderQueue = mat.renderQueue + depth;
        go.GetComponent<Renderer>().material = mat;
    }
}

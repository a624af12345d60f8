/*
 * Builds the quests screen. The base class makes the root with the fixed header "Quests" and the
 * caller's size, then a close button and a VhorseQuestsScreenHandler are attached and one empty
 * red error label is placed. Missing game state, an empty name, a failed root or a missing panel
 * all return null.
 */
using UnityEngine;
using Domain;

public class VhorseUIGenQuests : BaseUIGen
{
    public VhorseUIGenQuests()
    {
    }

    public override GameObject CreateUI(GameState gs, string name, string header,
    float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
    {
        if (gs == null || string.IsNullOrEmpty(name))
        {
            return null;
        }

        GameObject uiRoot = base.CreateUI(gs, name, "Quests", width, height, layerName, headerPivot);

        if (uiRoot == null)
        {
            return null;
        }

        GameObject panel = UITools.GetPanel(uiRoot);

        if (panel == null)
        {
            return null;
        }

        UIFactory factory = new UIFactory();
        GameObject newObj = null;

        AddCloseButton(gs, uiRoot, string.Empty);

        // All logic goes here
        uiRoot.AddComponent<VhorseQuestsScreenHandler>();

        float ty = 520;
        float height_ = BaseUIGen.DefaultScreenHeight;
        float offset_ = height_ - 100;

        // Here ty is used as the label width (520). The label sits 300 below the centre.
        newObj = factory.Create(gs, "Label", uiRoot, "ErrorText", new Rect(0f, -300f, ty, 30),
        string.Empty, string.Empty, string.Empty, Color.red, UIWidget.Pivot.Center, string.Empty, string.Empty);
        if (newObj == null)
        {
            return uiRoot;
        }

        return uiRoot;
    }
}

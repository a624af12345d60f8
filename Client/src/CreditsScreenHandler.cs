/*
 * Builds the credits once from the CreditsText setting, turning each line that starts with TITLE
 * or NAME into a gold label stacked down the Panel child. Other lines, such as blank ones, are not
 * drawn but add half a row of extra space, so blank lines in the text separate groups of entries.
 */
using System;
using Domain;
using UnityEngine;

/// <summary>
/// Credits screen handler.
/// </summary>
public class CreditsScreenHandler: ScreenHandler
{
    /// <summary>
    /// Set on the first call that has settings, so later calls never add a second set of labels.
    /// </summary>
    private bool haveSetup = false;

    /// <summary>
    /// Return the screen name of this screen.
    /// </summary>
    public override string GetScreenName()
    {
        return "Credits";
    }

    public override void ShowData(object obj = null)
    {
        if (gs.settings == null)
        {
            return;
        }

        if (haveSetup)
        {
            return;
        }
        haveSetup = true;
        string creditsText = gs.settings.Find("CreditsText");

        string[] lines = creditsText.Split('\n');

        float x = 0;
        // Rows start at y 90 and step down by 40; for example, TITLE, NAME, a blank line and NAME
        // land at 90, 50 and -10.
        float y = 90;
        float w = 450;
        float h = 30;
        float spacer = h + 10;

        UIFactory fact = new UIFactory();
        for (int i = 0; i < lines.Length; ++i)
        {
            string credit = lines[i];
            bool isTitle = false;

            if (credit.IndexOf("NAME ") == 0) 
            {
                // Replace removes every NAME followed by a space in the line, not only the prefix.
                credit = credit.Replace("NAME ", "");
            }
            else if (credit.IndexOf("TITLE ") == 0)
            {
                credit = credit.Replace("TITLE ", "");
                isTitle = true;
            }
            else
            {
                y -= spacer/2;
                continue;
            }

            GameObject mainObj = GameObjectUtils.FindChild(GetParent(), "Panel");
            if (mainObj == null)
            {
                return;
            }

            // Labels are named by the line's index in the text, so skipped lines leave gaps in the
            // numbering but every name stays unique.
            GameObject cl = fact.Create(gs, "Label", mainObj, "Line" + i, new Rect(x, y, w, h), credit, "", "", Color.white, UIWidget.Pivot.Center, "", "Arial");
            UILabel lbl = GameObjectUtils.GetComponentNamed<UILabel>(cl, "Line" + i);
            if (lbl != null)
            {
                if (isTitle)
                {
                    lbl.color = new Color(1f, .9f, .4f, 1f);
                }
                else
                {
                    lbl.color = new Color(.9f, .8f, .3f, 1f); // Using different shades of gold for credits
                }
                lbl.multiLine = true;
                lbl.maxLineCount = 25;
                lbl.shrinkToFit = false;
                if (!isTitle)
                {
                    // Titles keep full scale and a brighter gold, while names are shrunk to 0.8.
                    lbl.OverrideScale = .8f;
                }
                lbl.MakePixelPerfect();
                lbl.effectColor = new Color(.4f, .2f, .1f, 1);
            }

            y -= spacer;
        }
    }
}

/*
 * Handles clicks inside a UIList by the clicked control's name, using the enclosing list's name
 * (without "ListRoot") as the prefix. The top and bottom buttons page by NumRows - 1, so one row
 * stays on screen across the jump; with 5 rows, start 4 becomes 8 or 0, and SetStartPos clamps the
 * result. A click on a label named prefix + "Text" + i selects or toggles that visible row.
 */
using System;
using UnityEngine;
using Domain;
using Services;

public class UIListButtonHandler : BaseBehaviour {
    protected override void InnerOnClick(string nm) {
        var parent = GameObjectUtils.FindInParents<UIList>(gameObject);
        if (parent == null) {
            return;
        }
        var prefix = parent.name.Replace("ListRoot", string.Empty);
        if (nm == (prefix + "TopButton")) {
            parent.SetStartPos(parent.GetStartPos() - parent.NumRows + 1);
        } else if (nm == (prefix + "BottomButton")) {
            parent.SetStartPos(parent.GetStartPos() + parent.NumRows - 1);
        }
        for (int i = 0; i < parent.NumRows; i++) {
            if (nm == (prefix + "Text" + i)) {
                parent.SetSelectedPos(i);
                break;
            }
        }
    }
}

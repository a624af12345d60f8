/*
 * Builds and drives a scrolling, single-selection text list for the UI. ListElement.Create turns
 * named domain objects into display rows, with an optional default row first. UIList keeps the
 * list, the first visible index (StartPos) and an absolute selected index (SelectedPos), and
 * writes rows into labels named prefix + "Text" + i, where the prefix is the object's name without
 * "ListRoot". A highlight object named prefix + "SelectedBG" follows the selected row. Static
 * helpers fill a list by its "ListRoot" child name and read the selection back as an int, long,
 * string or element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Domain;
using Services;

public class ListElement {
    public object Data;
    public string Text;
    public bool IsDefaultValue = false;

    public ListElement() {
    }

    /// <summary>
    /// Returns an empty list for null or empty input, even when a default value is given. Otherwise
    /// the rows are ordered with ListUtils.OrderOn on "Name", and a non-empty defaultValue becomes
    /// row 0 with null Data. Any item without a name is shown as "Unnamed #" followed by its Id.
    /// </summary>
    public static IList<ListElement> Create<T>(IList<T> input, string defaultValue) where T : IName {
        if (input == null || input.Count < 1) {
            return new List<ListElement>();
        }
        var sorted = ListUtils.OrderOn(input, "Name");
        if (sorted == null || sorted.Count < 1) {
            return new List<ListElement>();
        }
        var list = new List<ListElement>();
        if (!String.IsNullOrEmpty(defaultValue)) {
            var le = new ListElement();
            le.Text = defaultValue;
            le.IsDefaultValue = true;
            list.Add(le);
        }
        foreach (var d in sorted) {
            var le = new ListElement();
            le.Data = d;
            le.Text = d.Name;
            if (String.IsNullOrEmpty(le.Text)) {
                le.Text = "Unnamed #" + DomainUtils.GetObjectValue(d, "Id");
            }
            list.Add(le);
        }
        return list;
    }
}

public class UIList : BaseBehaviour {
    public int NumRows = 5;
    /// <summary>
    /// Absolute index into list, not a visible row; -1 means nothing is selected.
    /// </summary>
    protected int SelectedPos = -1;
    protected IList<ListElement> list;
    /// <summary>
    /// Index of the list element shown in row 0.
    /// </summary>
    protected int StartPos;

    private GameObject selectedBG;

    private string _prefix;

    /// <summary>
    /// Scrolls to the top and clears the selection before redrawing, so a new list never keeps an
    /// old selection.
    /// </summary>
    public void Reset() {
        StartPos = 0;
        SelectedPos = -1;
        ShowList();
    }

    public void SetStartPos(int pos) {
        if (list == null) {
            StartPos = 0;
            return;
        }
        // Keeps the last page full. With 12 elements and 5 rows, the largest start is 7. A list
        // shorter than NumRows gives a negative bound, which the next check raises to 0.
        if (pos >= (list.Count - NumRows)) {
            pos = list.Count - NumRows;
        }
        if (pos < 0) {
            pos = 0;
        }
        StartPos = pos;
        ShowList();
    }

    /// <summary>
    /// Computed once and cached, so renaming the GameObject later does not change the label names
    /// used.
    /// </summary>
    public string GetPrefix() {
        if (string.IsNullOrEmpty(this._prefix)) {
            this._prefix = name.Replace("ListRoot", string.Empty);
        }
        return this._prefix;
    }

    public int GetStartPos() {
        return StartPos;
    }

    public void SetList(IList<ListElement> listIn) {
        list = listIn;
        Reset();
    }

    /// <summary>
    /// Every row label is blanked first, so rows past the end of a short list show nothing instead
    /// of stale text.
    /// </summary>
    protected void ShowList() {
        if (StartPos < 0) {
            StartPos = 0;
        }
        var prefix = GetPrefix();
        for (int i = 0; i < NumRows; i++) {
            var t = GameObjectUtils.GetComponentNamed<UILabel>(gameObject, prefix + "Text" + i);
            if (t != null) {
                t.text = string.Empty;
            }
        }
        if (list == null) {
            return;
        }
        // Row i shows element StartPos + i. With StartPos 7 and 12 elements, rows 0 to 4 show
        // elements 7 to 11.
        for (int i = 0; (i < NumRows) && ((i + StartPos) < list.Count); i++) {
            var le = list[i + StartPos];
            var t = GameObjectUtils.GetComponentNamed<UILabel>(gameObject, prefix + "Text" + i);
            if (t != null) {
                t.text = le.Text + string.Empty;
            }
        }
        ShowSelected();
    }

    private void ShowSelected() {
        var prefix = GetPrefix();

        if (selectedBG == null) {
            selectedBG = GameObjectUtils.FindChild(gameObject, prefix + "SelectedBG");
        }
        if (selectedBG != null) {
            // The highlight is hidden when the selection scrolls off the visible page. When
            // visible, it takes the y and z of that row's label and keeps its own x.
            if ((SelectedPos >= StartPos) && (SelectedPos < (StartPos + NumRows)) && (SelectedPos < list.Count)) {
                var n = SelectedPos - StartPos;
                var text = GameObjectUtils.FindChild(gameObject, prefix + "Text" + n);
                if (text != null) {
                    var textPos = text.transform.localPosition;
                    selectedBG.SetActive(true);
                    var localPos = selectedBG.transform.localPosition;
                    selectedBG.transform.localPosition = new Vector3(localPos.x, textPos.y, textPos.z);
                }
            } else {
                selectedBG.SetActive(false);
            }
        }
    }

    /// <summary>
    /// id is a visible row, converted to an absolute index. Choosing the already-selected row, or a
    /// row past the end, clears the selection, so a second click on a row deselects it.
    /// </summary>
    public void SetSelectedPos(int id) {
        var i = id + StartPos;
        if ((i == SelectedPos) || (list == null) || (i >= list.Count)) {
            SelectedPos = -1;
        } else {
            SelectedPos = i;
        }
        ShowSelected();
    }

    public ListElement GetSelected() {
        if ((list == null) || (list.Count < 1) || (SelectedPos < 0) || (SelectedPos >= list.Count)) {
            return null;
        }
        return list[SelectedPos];
    }

    /// <summary>
    /// Exits silently when parent, list or the prefix + "ListRoot" child is missing. When a default
    /// value is present, row 0 is preselected; after SetList's reset, that row is the default
    /// element.
    /// </summary>
    public static void SetupUIList<T>(GameObject parent, string prefix, IList<T> list, string defaultValue = "") where T : IName {
        if ((parent == null) || (list == null)) {
            return;
        }
        if (prefix == null) {
            prefix = string.Empty;
        }
        IList<ListElement> niceList = ListElement.Create(list, defaultValue);
        if (niceList == null) {
            niceList = new List<ListElement>();
        }
        var uiListGo = GameObjectUtils.FindChild(parent, prefix + "ListRoot");
        if (uiListGo == null) {
            return;
        }
        var uiList = GameObjectUtils.GetComponentNamed<UIList>(uiListGo, string.Empty);
        if (uiList != null) {
            uiList.SetList(niceList);
            if (!String.IsNullOrEmpty(defaultValue)) {
                uiList.SetSelectedPos(0);
            }
        }
    }

    public static int GetSelectedInt(GameState gs, string parentName, string listName) {
        var le = GetSelectedElement(gs, parentName, listName);
        if (le == null) {
            return 0;
        }
        var id = le.Data as IId;
        if (id == null) {
            return 0;
        }
        return id.Id;
    }

    /// <summary>
    /// Prefers a long Id and falls back to an int Id. Returns 0 when nothing is selected, or when
    /// the default row (null Data) is selected.
    /// </summary>
    public static long GetSelectedLong(GameState gs, string parentName, string listName) {
        var le = GetSelectedElement(gs, parentName, listName);
        if (le == null) {
            return 0;
        }
        var id = le.Data as ILongId;
        if (id == null) {
            var id2 = le.Data as IId;
            if (id2 == null) {
                return 0;
            }
            return id2.Id;
        }
        return id.Id;
    }

    /// <summary>
    /// Returns the selected element's "Id" value as text, or an empty string when there is no
    /// selection or no Id.
    /// </summary>
    public static string GetSelectedString(GameState gs, string parentName, string listName) {
        var le = GetSelectedElement(gs, parentName, listName);
        if ((le == null) || (le.Data == null)) {
            return string.Empty;
        }
        var id = DomainUtils.GetObjectValue(le.Data, "Id");
        if (id != null) {
            return id.ToString();
        }
        return string.Empty;
    }

    public static ListElement GetSelectedElement(GameState gs, string parentName, string listName) {
        if ((gs == null) || string.IsNullOrEmpty(parentName) || string.IsNullOrEmpty(listName)) {
            return null;
        }
        // The parent is looked up as "UIRoot" + parentName first, then as parentName itself. The
        // list component is the one on the child named listName + "ListRoot".
        var parent = GameObjectUtils.FindSingleton("UIRoot" + parentName);
        if (parent == null) {
            parent = GameObjectUtils.FindSingleton(parentName);
            if (parent == null) {
                return null;
            }
        }
        var ui = GameObjectUtils.GetComponentNamed<UIList>(parent, listName + "ListRoot");
        if (ui == null) {
            return null;
        }
        var d = ui.GetSelected();
        if (d == null) {
            return null;
        }
        return d;
    }
}

/*
 * Provides static helpers for NGUI screens. They load atlases and fonts through Resources, set
 * layers and active state on child objects, and find components in the scene. Other helpers parse
 * colors, locate panels, clear generated panel children and add children to widgets. Most helpers
 * look objects up by name through GameObjectUtils and return quietly on a missing name or object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using Domain;
using UnityEngine;
using Services;

public static class UITools {
    /// <summary>
    /// A light red, used as the error color.
    /// </summary>
    public static Color ErrorColor = new Color(1.0f, 0.5f, 0.5f, 1.0f);

    private static Dictionary<string, GameObject> _resourceCache = new Dictionary<string, GameObject>();

    private static T FindResource<T>(GameState gs, string name) where T : UnityEngine.MonoBehaviour {
        if (String.IsNullOrEmpty(name)) {
            return null;
        }
        if (_resourceCache == null) {
            _resourceCache = new Dictionary<string, GameObject>();
        }
        // The key combines the resource name and the component type, lowercased, so "Menu" loaded
        // as a UIFont is stored under "menuuifont".
        var key = (name + typeof(T).Name).ToLower();
        if (_resourceCache.ContainsKey(key)) {
            _resourceCache[key].GetComponent<T>();
        }
        // The prefab is loaded from a Resources folder and stored in the cache before its
        // component of type T is returned; a null result means the resource is missing or is not a
        // GameObject.
        var go = Resources.Load(name) as GameObject;
        if (go == null) {
            return null;
        }
        _resourceCache[key] = go;
        return go.GetComponent<T>();
    }

    public static UIAtlas FindAtlas(GameState gs, string name) {
        return FindResource<UIAtlas>(gs, name);
    }

    public static UIFont FindFont(GameState gs, string name) {
        return FindResource<UIFont>(gs, name);
    }

    /// <summary>
    /// Recurses through the whole hierarchy, so every descendant gets the same layer as the root.
    /// </summary>
    public static void SetLayerAllChildren(GameObject go, string layer) {
        if (go == null) {
            return;
        }
        go.layer = LayerMask.NameToLayer(layer);
        foreach (Transform t in go.transform) {
            SetLayerAllChildren(t.gameObject, layer);
        }
    }

    public static List<T> FindInScene<T>() where T : Component {
        var things = Resources.FindObjectsOfTypeAll(typeof(T)) as T[];
        var list = new List<T>();
        foreach(var thing in things) {
            //inactive or not placed in scene
            if (thing.gameObject.hideFlags != 0) {
                continue;
            }
            list.Add(thing);
        }
        return list;
    }

    /// <summary>
    /// Finds a singleton by name, then toggles the child named name under it through
    /// NGUITools.SetActive.
    /// </summary>
    public static void SetActive(string parentName, string name, bool val) {
        if (string.IsNullOrEmpty(parentName)) {
            return;
        }
        var parent = GameObjectUtils.FindSingleton(parentName);
        if (parent == null) {
            return;
        }
        SetActive(parent, name, val);
    }

    public static void SetActive(GameObject parent, string name, bool val) {
        if ((parent == null) || string.IsNullOrEmpty(name)) {
            return;
        }
        var go = GameObjectUtils.FindChild(parent, name);
        if (go == null) {
            return;
        }
        NGUITools.SetActive(go, val);
    }

    /// <summary>
    /// Only "background" and "header" (any case) are protected; an empty or null name counts as
    /// clearable.
    /// </summary>
    public static bool IsClearName(string name) {
        if (string.IsNullOrEmpty(name)) {
            return true;
        }
        if ((name.ToLower() == "background") || (name.ToLower() == "header")) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Expects four space-separated invariant-culture floats in red, green, blue, alpha order, each
    /// between 0 and 1. "1 0.5 0.5 1" yields the same color as ErrorColor. Parts after the fourth
    /// are ignored, and any shorter, unparsable or out-of-range input gives white.
    /// </summary>
    public static Color CreateColorFromRGBAString(string color) {
        if (string.IsNullOrEmpty(color)) {
            return Color.white;
        }
        var data = color.Split(' ');
        if ((data == null) || (data.Length < 4)) {
            return Color.white;
        }
        var newData = new float[4];
        for (int i = 0; i < 4; i++) {
            // -1 is preset; an unparsable part is rejected and gives white.
            newData[i] = -1.0f;
            if (!Single.TryParse(data[i], NumberStyles.Float, CultureInfo.InvariantCulture, out newData[i])) {
                return Color.white;
            }
            if (newData[i] < 0.0f || (newData[i] > 1.0f)) {
                return Color.white;
            }
        }
        return new Color { r = newData[0], g = newData[1], b = newData[2], a = newData[3] };
    }

    public static GameObject GetPanel(string name) {
        return GetPanel(GameObjectUtils.FindSingleton("UIRoot" + name));
    }

    /// <summary>
    /// GetComponentInChildren also checks go itself, so a panel on the root is returned before one
    /// deeper down.
    /// </summary>
    public static GameObject GetPanel(this GameObject go) {
        if (go == null) {
            return null;
        }
        var ui = go.GetComponentInChildren<UIPanel>() as UIPanel;
        if (ui == null) {
            return null;
        }
        return ui.transform.gameObject;
    }

    public static void ClearAllChildren(GameObject go) {
        if (go == null) {
            return;
        }
        var thisIsPanel = false;
        var ui = go.GetComponent<UIPanel>();
        if (ui != null) {
            thisIsPanel = true;
        }
        if (thisIsPanel) {
            var widgets = go.GetComponents(typeof(UIWidget));
            if (widgets != null) {
                for (int i = 0; i < widgets.Length; i++) {
                    var widget = widgets[i] as UIWidget;
                    if (widget == null) {
                        continue;
                    }
                    if (IsClearName(widget.name)) {
                        widget.transform.parent = null;
                    }
                }
            }
        }
        // Children to remove are gathered first and detached afterwards, so removing them does not
        // shift the indexes of the loop still walking childCount. A child is kept if either its
        // own name or its widget's name is "background" or "header".
        if (thisIsPanel) {
            var goodChildren = new List<GameObject>();
            for (int z = 0; z < go.transform.childCount; z++) {
                var testGood = true;
                var testChild = go.transform.GetChild(z).gameObject;
                if (!IsClearName(testChild.name)) {
                    testGood = false;
                }
                if (testGood) {
                    var widget = testChild.GetComponent<UIWidget>();
                    if (widget != null) {
                        if (!IsClearName(widget.name)) {
                            testGood = false;
                        }
                    }
                }
                if (testGood) {
                    goodChildren.Add(testChild);
                }
            }
            foreach (var c in goodChildren) {
                // Detaching takes the child out of the hierarchy at once, while Destroy only
                // completes later in the frame. That is why the recursion below visits only the
                // kept children.
                c.transform.parent = null;
                GameObject.Destroy(c);
            }
        }
        // Runs on non-panel objects as well, so panels nested anywhere below go are cleared.
        for (int i = 0; i < go.transform.childCount; i++) {
            var child = go.transform.GetChild(i).gameObject;
            ClearAllChildren(child);
        }
    }

    public static GameObject AddChildToComponent(MonoBehaviour widget, string name = "NewChild") {
        if ((widget == null) || (widget.gameObject == null)) {
            return null;
        }
        if (String.IsNullOrEmpty(name)) {
            name = "NewChild";
        }
        // Parenting happens before the local position, rotation and scale are reset, so those
        // values are relative to the widget. The layer is copied so the new child renders with the
        // widget's camera.
        var go = new GameObject();
        go.name = "GameObject";
        go.transform.parent = widget.transform;
        go.name = name;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.layer = widget.gameObject.layer;
        return go;
    }

    /// <summary>
    /// Sets the texture of a UITexture on the named child, finding the parent as "UIRoot" +
    /// parentName first and then parentName.
    /// </summary>
    public static void SetTexture(string parentName, string childName, Texture2D newTexture) {
        if (string.IsNullOrEmpty(parentName) || string.IsNullOrEmpty(childName)) {
            return;
        }
        var parent = GameObjectUtils.FindSingleton("UIRoot" + parentName);
        if (parent == null) {
            parent = GameObjectUtils.FindSingleton(parentName);
        }
        if (parent == null) {
            return;
        }
        var child = GameObjectUtils.FindChild(parent, childName);
        if (child == null) {
            return;
        }
        var uiTexture = child.GetComponent<UITexture>();
        if (uiTexture == null) {
            return;
        }
        uiTexture.mainTexture = newTexture;
    }
}

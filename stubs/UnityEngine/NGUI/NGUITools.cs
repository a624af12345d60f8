// Stands in for NGUITools: NGUI's helpers for adding child objects and widgets, widget colliders, depths, (de)activating UI trees and finding the camera of a layer.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// The first active camera of the scene that draws the layer, or null.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in (Camera[])EngineLoop.FindSceneObjects(typeof(Camera), false, null))
		{
			if (cam.enabled && (cam.cullingMask & mask) != 0)
			{
				return cam;
			}
		}
		return null;
	}

	/// <summary>
	/// A new child at the parent's origin, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// A new child named after the component type (without a "UI" prefix) carrying that component.
	/// </summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject child = AddChild(parent);
		string name = typeof(T).Name;
		if (name.StartsWith("UI"))
		{
			name = name.Substring(2);
		}
		child.name = name;
		return child.AddComponent<T>();
	}

	/// <summary>
	/// A new widget child, 100x100 pixels, drawn above the widgets already under the object.
	/// </summary>
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T widget = AddChild<T>(go);
		widget.depth = depth;
		Transform t = widget.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = new Vector3(100f, 100f, 1f);
		widget.gameObject.layer = go.layer;
		return widget;
	}

	/// <summary>
	/// One more than the highest depth of the active widgets under the object (0 with none).
	/// </summary>
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
		{
			depth = Mathf.Max(depth, w.depth);
		}
		return depth + 1;
	}

	/// <summary>
	/// Gives the object a box collider around its widgets, so it can be clicked.
	/// </summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null)
		{
			return null;
		}
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = go.AddComponent<BoxCollider>();
		}
		Bounds? bounds = null;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
		{
			Transform wt = w.transform;
			Vector2 offset = w.PivotOffset;
			Vector3 lo = go.transform.InverseTransformPoint(wt.TransformPoint(new Vector3(offset.x - 0.5f, offset.y - 0.5f, 0f)));
			Vector3 hi = go.transform.InverseTransformPoint(wt.TransformPoint(new Vector3(offset.x + 0.5f, offset.y + 0.5f, 0f)));
			Bounds b = bounds ?? new Bounds(lo, Vector3.zero);
			b.Encapsulate(lo);
			b.Encapsulate(hi);
			bounds = b;
		}
		Bounds result = bounds ?? new Bounds(Vector3.zero, Vector3.zero);
		box.center = new Vector3(result.center.x, result.center.y, 0f);
		box.size = new Vector3(result.size.x, result.size.y, 0f);
		return box;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Deactivates the object, or activates it and, when all its children are off, them too
	/// (NGUI's rule for trees switched off before Unity 4).
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			go.SetActive(false);
		}
	}

	private static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Activate(t.GetChild(i));
		}
	}
}

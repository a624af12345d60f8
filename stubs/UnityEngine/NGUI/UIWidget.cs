// Stands in for NGUI's UIWidget: the base of labels, sprites and textures, with colour, depth and pivot (its local scale is its size in pixels).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	public Color color = Color.white;

	public int depth;

	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Snaps position and size to whole pixels, as NGUI's base widget does.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), pos.z);
		Vector3 scale = t.localScale;
		t.localScale = new Vector3(Mathf.RoundToInt(scale.x), Mathf.RoundToInt(scale.y), 1f);
	}

	/// <summary>
	/// The widget's rectangle in its own local space before scaling, from its pivot.
	/// </summary>
	internal Vector2 PivotOffset
	{
		get
		{
			int col = (int)pivot % 3;
			int row = (int)pivot / 3;
			return new Vector2(col == 0 ? 0.5f : (col == 1 ? 0f : -0.5f), row == 0 ? -0.5f : (row == 1 ? 0f : 0.5f));
		}
	}
}

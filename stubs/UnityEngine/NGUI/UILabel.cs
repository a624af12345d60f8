// Stands in for NGUI's UILabel (as customised by the project: OverrideScale, TextPivot): a text widget that holds its text and look.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline
	}

	private string _text = string.Empty;

	public UIFont font;

	public Effect effectStyle = Effect.None;

	public Color effectColor = Color.black;

	public Vector2 effectDistance = Vector2.zero;

	public int lineWidth;

	public int maxLineCount;

	public bool multiLine = true;

	public bool shrinkToFit;

	public bool supportEncoding = true;

	public bool password;

	/// <summary>
	/// Scale of the text against the font size (project addition).
	/// </summary>
	public double OverrideScale = 1.0;

	/// <summary>
	/// Alignment of the text inside the label (project addition).
	/// </summary>
	public Pivot TextPivot = Pivot.Center;

	public string text
	{
		get { return _text; }
		set { _text = value ?? string.Empty; }
	}
}

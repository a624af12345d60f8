// Stands in for NGUI's UIInput (InitialText is the project's name for the prompt text): a text field whose typed text is shown by its label; with nothing typed the label shows the prompt.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	private string _text = string.Empty;
	private string _initialText;

	public UILabel label;

	public bool isPassword;

	public Color activeColor = Color.white;

	/// <summary>
	/// The prompt shown while nothing is typed; by default the label's first text.
	/// </summary>
	public string InitialText
	{
		get
		{
			if (_initialText == null)
			{
				_initialText = label != null ? label.text : string.Empty;
			}
			return _initialText;
		}
		set { _initialText = value; }
	}

	public string text
	{
		get { return _text; }
		set
		{
			string prompt = InitialText;
			_text = value ?? string.Empty;
			if (label != null)
			{
				label.supportEncoding = false;
				label.password = isPassword;
				label.text = _text.Length == 0 ? prompt : _text;
				if (_text.Length > 0)
				{
					label.color = activeColor;
				}
			}
		}
	}

	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value)
			{
				UICamera.selectedObject = gameObject;
			}
			else if (selected)
			{
				UICamera.selectedObject = null;
			}
		}
	}
}

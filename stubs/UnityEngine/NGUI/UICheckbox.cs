// Stands in for NGUI's UICheckbox: a box that is checked or not, shown by its check sprite; a click flips it.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	private bool _checked = true;
	private bool _started;

	public UISprite checkSprite;

	public bool startsChecked = true;

	/// <summary>
	/// Before the checkbox starts, setting it sets the state it starts with, as in NGUI.
	/// </summary>
	public bool isChecked
	{
		get { return _started ? _checked : startsChecked; }
		set { Set(value); }
	}

	private void Start()
	{
		_started = true;
		_checked = startsChecked;
		ShowState();
	}

	private void Set(bool state)
	{
		if (!_started)
		{
			startsChecked = state;
		}
		else
		{
			_checked = state;
		}
		ShowState();
	}

	private void ShowState()
	{
		if (checkSprite != null)
		{
			checkSprite.alpha = isChecked ? 1f : 0f;
		}
	}

	private void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}
}

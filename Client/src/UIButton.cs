/*
 * Ties a button's enabled state to the enabled flag of its Collider. Hover and press reach the
 * base class only while that flag is on, and toggling it tweens the target between defaultColor
 * and disabledColor.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
    public Color disabledColor = Color.grey;

	protected override void OnEnable ()
	{
		if (isEnabled)
                  {
                      base.OnEnable();
                  }
                  else
                  {
			UpdateColor(false, true);
		}

              }


	public override void OnHover (bool isOver) { if (isEnabled) base.OnHover(isOver); }
	public override void OnPress (bool isPressed) { if (isEnabled) base.OnPress(isPressed); }

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			// A missing collider counts as disabled, and the setter then does nothing.
			return col && col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col == null) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget != null)
		{
			if (!mStarted)
			{
                Init();
                mStarted = true;
			}

			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);

			// Immediate mode snaps the tween to its end color and stops it, so OnEnable shows the
			// disabled tint without the 0.15 s fade.
			if (immediate && tc != null)
			{
				tc.color = c;
				tc.enabled = false;
			}
		}
	}
}

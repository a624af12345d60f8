// Stands in for NGUI's UIButtonColor: tints its target (a widget, renderer or light) on hover and press; the project's UIButton derives from it.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;

	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);

	public Color pressed = Color.grey;

	public float duration = 0.2f;

	protected Color mColor;

	protected bool mStarted;

	protected bool mHighlighted;

	public Color defaultColor
	{
		get
		{
			Start();
			return mColor;
		}
		set { mColor = value; }
	}

	private void Start()
	{
		if (!mStarted)
		{
			Init();
			mStarted = true;
		}
	}

	protected virtual void OnEnable()
	{
		if (mStarted && mHighlighted)
		{
			OnHover(false);
		}
	}

	private void OnDisable()
	{
		if (mStarted && tweenTarget != null)
		{
			TweenColor tc = tweenTarget.GetComponent<TweenColor>();
			if (tc != null)
			{
				tc.color = mColor;
				tc.enabled = false;
			}
		}
	}

	/// <summary>
	/// Takes the target's present colour as the default; a target with nothing to tint turns the
	/// script off, as in NGUI.
	/// </summary>
	protected void Init()
	{
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null)
		{
			mColor = widget.color;
			return;
		}
		Renderer ren = tweenTarget.GetComponent<Renderer>();
		if (ren != null)
		{
			mColor = ren.material.color;
			return;
		}
		Light light = tweenTarget.GetComponent<Light>();
		if (light != null)
		{
			mColor = light.color;
			return;
		}
		enabled = false;
	}

	public virtual void OnPress(bool isPressed)
	{
		if (enabled)
		{
			Start();
			TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : mColor));
		}
	}

	public virtual void OnHover(bool isOver)
	{
		if (enabled)
		{
			Start();
			TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
			mHighlighted = isOver;
		}
	}
}

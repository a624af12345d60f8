// Stands in for NGUI's tweens (UITweener, TweenAlpha, TweenColor): a value moves from one end to the other over the duration in game time, then onFinished is called and the tween turns itself off.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public OnFinished onFinished;

	public float duration = 1f;

	private float _factor;
	private bool _begun;

	/// <summary>
	/// Gets or adds the tween of that kind on the object and starts it over the given duration.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp._begun = false;
		comp._factor = 0f;
		comp.duration = duration;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}

	private void Update()
	{
		if (!_begun)
		{
			_begun = true;
		}
		_factor += duration > 0f ? Time.deltaTime / duration : 1f;
		if (_factor >= 1f)
		{
			_factor = 1f;
			Sample(1f);
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (_factor >= 1f)
			{
				enabled = false;
			}
		}
		else
		{
			Sample(_factor);
		}
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;

	public float to = 1f;

	protected override void Sample(float factor)
	{
		float a = Mathf.Lerp(from, to, factor);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = a;
			return;
		}
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = a;
		}
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;

	public Color to = Color.white;

	/// <summary>
	/// The colour of the widget, renderer material or light on this object.
	/// </summary>
	public Color color
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				return widget.color;
			}
			Light light = GetComponent<Light>();
			if (light != null)
			{
				return light.color;
			}
			Renderer ren = GetComponent<Renderer>();
			return ren != null ? ren.material.color : Color.black;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.color = value;
			}
			Light light = GetComponent<Light>();
			if (light != null)
			{
				light.color = value;
			}
			Renderer ren = GetComponent<Renderer>();
			if (ren != null)
			{
				ren.material.color = value;
			}
		}
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f);
			comp.enabled = false;
		}
		return comp;
	}

	protected override void Sample(float factor)
	{
		color = Color.Lerp(from, to, factor);
	}
}

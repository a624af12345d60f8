// Stands in for NGUI's smaller button scripts: UIButtonScale (press scale), UIButtonOffset (press offset), UIButtonSound (click sound; no audio here) and UIImageButton (swaps the sprite on hover and press).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
}

public class UIButtonOffset : MonoBehaviour
{
}

public class UIButtonSound : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;

	public string normalSprite;

	public string hoverSprite;

	public string pressedSprite;

	private void OnEnable()
	{
		SetSprite(normalSprite);
	}

	private void OnHover(bool isOver)
	{
		SetSprite(isOver ? hoverSprite : normalSprite);
	}

	private void OnPress(bool pressed)
	{
		SetSprite(pressed ? pressedSprite : normalSprite);
	}

	private void SetSprite(string name)
	{
		if (target != null && !string.IsNullOrEmpty(name))
		{
			target.spriteName = name;
		}
	}
}

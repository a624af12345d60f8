// Stands in for NGUI's UISprite, UIAtlas and UIFont: a sprite widget names an image of an atlas; atlases and fonts are prefabs loaded from Resources (blank when the art is missing).
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled
	}

	public UIAtlas atlas;

	public string spriteName = string.Empty;

	public Type type = Type.Simple;
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		foreach (Sprite s in spriteList)
		{
			if (s.name == name)
			{
				return s;
			}
		}
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	/// <summary>
	/// Pixel height of the font's characters; 0 for a blank font.
	/// </summary>
	public int size;
}

/*
 * Reports Screen width and height, refreshing static copies on each read; assignments are ignored.
 */
using UnityEngine;

public class ScreenInfo
{
	private static int _width;
	private static int _height;

	public static int width
	{
		get { _width = Screen.width; return _width; }
		set { }
	}

	public static int height
	{
		get { _height = Screen.height; return _height; }
		set { }
	}
}

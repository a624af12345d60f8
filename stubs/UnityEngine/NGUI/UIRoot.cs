// Stands in for NGUI's UIRoot (with the project's startHeight): the top of a UI tree and how it scales to the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize
	}

	public Scaling scalingStyle = Scaling.FixedSize;

	public int manualHeight = 720;

	public int minimumHeight = 320;

	public int maximumHeight = 1536;

	public int startHeight = 720;
}

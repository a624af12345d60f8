/*
 * Puts the loading bar 93% of half the screen height below center.
 */
using UnityEngine;

public class RpgUIGenLoading : BaseUIGenLoading
{
	public RpgUIGenLoading() : base()
	{
	}

	public override float GetLoadingBarYPos()
	{
		return -BaseUIGen.DefaultScreenHeight/2 * 0.93f;
	}
}

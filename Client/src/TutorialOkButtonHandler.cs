/*
 * A button with no click behaviour.
 */
using UnityEngine;
using Services;

public class TutorialOkButtonHandler : BaseBehaviour
{
	public TutorialOkButtonHandler () : base()
	{
	}

	protected override void InnerOnClick(string nm)
	{
	}
}

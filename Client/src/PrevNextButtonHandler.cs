/*
 * Routes a paging button click to the nearest PageScreenHandler above it, choosing by whether the
 * button name contains "Next" or "Prev".
 */
using System;
using UnityEngine;

public class PrevNextButtonHandler : BaseBehaviour
{
	public PrevNextButtonHandler () : base()
	{
	}

	protected override void InnerOnClick(string nm)
	{
		PageScreenHandler th = GameObjectUtils.FindInParents<PageScreenHandler>(this.gameObject);

		if (th == null)
			return;
		// "Next" is tested first, so a name containing both words moves forward.
		if (nm.IndexOf("Next") >= 0)
			th.NextPage();
		else if (nm.IndexOf("Prev") >= 0)
			th.PrevPage();
	}
}

/*
 * Asks the nearest PageScreenHandler above the button to refresh, passing true to CheckRefresh.
 */
using UnityEngine;

public class RefreshScreenButtonHandler : BaseBehaviour
{
	public RefreshScreenButtonHandler()
	{
	}

	protected override void InnerOnClick(string nm)
	{
		if (gs.fact == null)
			return;
		PageScreenHandler th = GameObjectUtils.FindInParents<PageScreenHandler>(gameObject);
		if (th == null)
			return;
		th.CheckRefresh(true);
	}
}

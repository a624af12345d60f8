/*
 * Moves the nearest enclosing PageScreenHandler back or forward one page, choosing the direction
 * by whether this object's name contains Prev or Next.
 */
using UnityEngine;

public class ButtonPageHandler : BaseBehaviour
{
    protected override void InnerOnClick(string nm)
    {
        // Reads the object's name rather than the nm argument, and Prev wins when both words
        // appear.
        bool fwd = false;
        if (name != null && name.IndexOf("Prev") >= 0)
        {
            fwd = false;
        }
        else if (name.IndexOf("Next") >= 0)
        {
            fwd = true;
        }
        else
        {
            return;
        }

        GameObject parent = transform.gameObject;
        // Climbs from this object towards the root and stops at the first handler found.
        while (parent != null)
        {
            PageScreenHandler ph = GameObjectUtils.GetComponentNamed<PageScreenHandler>(parent, "");
            if (ph != null)
            {
                if (!fwd)
                {
                    // With StartPos 6 and six per page, Prev requests 0 and Next requests 12;
                    // range limits are left to ShowPage.
                    ph.ShowPage(ph.StartPos - ph.NumPerPage);
                }
                else
                {
                    ph.ShowPage(ph.StartPos + ph.NumPerPage);
                }

                break;
            }

            if (parent.transform.parent != null)
            {
                parent = parent.transform.parent.gameObject;
            }
            else
            {
                parent = null;
            }
        }
    }
}

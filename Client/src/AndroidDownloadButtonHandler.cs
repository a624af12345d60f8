/*
 * On click, opens the store link from the AndroidStoreUrl setting, and does nothing when settings
 * or the link are missing.
 */
using Domain;
using UnityEngine;

public class AndroidDownloadButtonHandler : BaseBehaviour
{
    protected override void InnerOnClick(string nm)
    {
        if (gs.settings != null)
        {
            string link = gs.settings.Find("AndroidStoreUrl");
            if (!string.IsNullOrEmpty(link))
            {
                URLUtils.OpenURL(gs, link, true);
            }
        }
    }
}

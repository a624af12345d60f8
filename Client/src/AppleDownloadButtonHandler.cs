/*
 * On click, opens the store link from the AppStoreUrl setting, and does nothing when settings or
 * the link are missing.
 */
using Domain;
using UnityEngine;

public class AppleDownloadButtonHandler : BaseBehaviour
{
    protected override void InnerOnClick(string nm)
    {
        if (gs.settings != null)
        {
            string link = gs.settings.Find("AppStoreUrl");
            if (!string.IsNullOrEmpty(link))
            {
                URLUtils.OpenURL(gs, link, true);
            }
        }
    }
}

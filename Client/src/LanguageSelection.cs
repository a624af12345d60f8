/*
 * Fills the sibling popup list with the names of the localization language assets. It marks the
 * current language as selected. Each popup choice is routed back into Localization.currentLanguage
 * through the message name it registers.
 */
using UnityEngine;

[RequireComponent(typeof(UIPopupList)), AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{

	UIPopupList mList;

	void Start()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();
		mList.eventReceiver = gameObject;
		mList.functionName = "OnLanguageSelection";
	}

	void UpdateList()
	{
		if (Localization.instance != null && Localization.instance.languages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
                TextAsset ta = Localization.instance.languages[i];
				// Null entries in the languages array are skipped, so a popup index need not match
				// an array index.
				if (ta != null) mList.items.Add(ta.name);
			}
			mList.selection = Localization.instance.currentLanguage;
		}
	}

	void OnLanguageSelection (string language) { if (Localization.instance != null) Localization.instance.currentLanguage = language; }
}

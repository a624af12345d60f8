/*
 * Shows the privacy policy one section per page, loading the sections lazily from
 * Common.PrivacyPolicy.SplitText and prefixing each with its page number out of the total.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Services;
using Domain;

public class PrivacyPolicyScreenHandler : PageScreenHandler
{
	/// <summary>
	/// Cached sections; null or empty until loaded, and then kept for the life of the handler.
	/// </summary>
	IList<string> policy;

	public PrivacyPolicyScreenHandler () : base()
	{
	}

	public override string GetScreenName()
	{
		return "PrivacyPolicy";
	}

	public override void ShowData(object obj = null)
	{
		if (policy == null)
			policy = Common.PrivacyPolicy.SplitText();
		if (policy == null || policy.Count < 1)
			return;
		MaxNum = policy.Count;
		NumPerPage = 1;
		ShowPage(0);
	}

	public override void ShowPage(int page)
	{
		// ShowPage may be reached without ShowData, so it loads the text and sets the paging
		// fields itself.
		if (policy == null || policy.Count < 1)
		{
			policy = Common.PrivacyPolicy.SplitText();
			if (policy == null || policy.Count < 1)
				return;
			MaxNum = policy.Count;
			NumPerPage = 1;
		}
		if (policy == null || policy.Count < 1)
			return;
		if (page < 0)
			page = 0;
		// Out-of-range pages are clamped: with 5 sections, page 9 shows section 5 as "5/5".
		if (page >= policy.Count)
			page = policy.Count-1;
		StartPos = page;
		string txt = (page + 1) + "/" + policy.Count + "\n\n" + policy[page];
		SetText("PrivacyPolicyText", txt);
		ShowPrevNextButtons();
	}

}

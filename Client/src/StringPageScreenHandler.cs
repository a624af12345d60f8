/*
 * Pages through one string from a subclass, split into paragraphs on blank lines, showing one
 * paragraph per page. Each paragraph's line breaks become spaces, and it is rewrapped at
 * GetLineWidth before going into the text field.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Services;
using Common;

public abstract class StringPageScreenHandler : PageScreenHandler
{
	protected StringPageScreenHandler()
	{
	}
	protected abstract string GetDataString();

	protected virtual string GetTextFieldName()
	{
		return "TextField";
	}

	public override void ShowData(object dat = null)
	{
		ShowPage(0);
	}

	protected virtual int GetLineWidth()
	{
		return 20;
	}

	public override void ShowPage(int startPos)
	{
		// The field and paging state are reset first, so any early return leaves an empty page
		// counted as zero items.
		SetText(GetTextFieldName(), string.Empty);
		this.MaxNum = 0;
		this.NumPerPage = 1;
		ShowPrevNextButtons();
	
		if (this.gs == null)
			return;
	
		string str = GetDataString();
		if (str == null)
			return;
	
		// "a\r\nb\r\n\r\nc" becomes "a\nb\n\nc", which splits into the pages "a\nb" and "c".
		str = str.Replace("\r", string.Empty);
		List<string> splitList = StrUtils.SplitOnString(str, "\n\n");
		IList<string> list = new List<string>(splitList);
		this.MaxNum = list.Count;
		if (this.MaxNum < 1)
			return;
	
		if (startPos < 0)
			startPos = 0;
		if (startPos >= list.Count)
			startPos = list.Count - 1;
	
		string text = list[startPos];
		text = text.Replace("\n", " ");
		// The paragraph is rewrapped with GetLineWidth (20 by default), passing space and newline
		// as the two characters.
		text = StrUtils.InsertCharAtIntervals(text, GetLineWidth(), ' ', '\n');
		SetText(GetTextFieldName(), text);
		UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(GetParent(), GetTextFieldName());
		if (label != null)
		{
			label.multiLine = true;
			label.maxLineCount = 10;
			label.shrinkToFit = true;
			label.MakePixelPerfect();
		}

		this.StartPos = startPos;
		ShowPrevNextButtons();
	}
}

/*
 * Adapts the RPG screen service to add the chat log as a non-screen UI element and to keep message
 * boxes out of the ad screens.
 */
using Domain;
using System;
using System.Collections.Generic;
public class VhorseUnityScreenService : RpgUnityScreenService
{
	public VhorseUnityScreenService():base()
	{
	}


	public override IList<string> GetNonScreenUIList(GameState gs)
	{
		IList<string> s = base.GetNonScreenUIList(gs);
		// A null base list becomes a list holding only "ChatLog".
		if (s == null)
		{
			s = new System.Collections.Generic.List<string>();
		}
		s.Add("ChatLog");
		return s;
	}


	public override bool IsAdScreen(GameState gs, string name)
	{
		if (String.IsNullOrEmpty(name))
		{
			return false;
		}

		// "UIRoot" is removed wherever it appears, so "MessageBoxUIRoot" is checked as
		// "MessageBox" and is never an ad screen.
		name = name.Replace("UIRoot", String.Empty);

		if (!base.IsAdScreen(gs, name))
		{
			return false;
		}

		if (name == "MessageBox")
		{
			return false;
		}
		return true;
	}
}

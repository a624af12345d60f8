/*
 * Contract for UI screens addressed by name, with a top screen that can be removed on its own.
 * Callers show and remove screens and read or write named text fields, check boxes, child objects
 * and numbers on them.
 */
using System.Collections.Generic;

namespace Domain
{
	public interface IScreenService
	{
		/// <summary>
		/// Optional parameters default to a non-instant change with no data, so callers can pass
		/// just the screen name.
		/// </summary>
		void ShowScreen(GameState gs, string screenName, bool instant = false, object data = null);
		void ShowScreenData(GameState gs, string screenName, object data);
		void RemoveScreen(GameState gs, string screenName, bool instant = false);
		void RemoveTopScreen(GameState gs, bool instant = false, object data = null);
		void RemoveAllScreens(GameState gs, bool instant = false, bool popupsOnly = false, string reason = "");
		object GetScreen(GameState gs, string screenName);
		IList<object> GetShownScreens(GameState gs);
		bool IsOpen(GameState gs, string screenName);
		bool IsNoUserScreen(GameState gs, string screenName);
		void SetText(GameState gs, string screenName, string fieldName, string text, params string[] args);
		string GetText(GameState gs, string screenName, string fieldName);
		bool IsChecked(GameState gs, string screenName, string checkBoxName);
		void SetChecked(GameState gs, string screenName, string checkBoxName, bool value);
		void SetChildActive(GameState gs, string screenName, string childName, bool active);
		/// <summary>
		/// GetInt and GetLong read a named field back as a number.
		/// </summary>
		int GetInt(GameState gs, string screenName, string fieldName);
		long GetLong(GameState gs, string screenName, string fieldName);
	}
}

using System;
using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// Shows and removes screens by name. Screens shown are kept on a stack with the top last;
	/// the screens of GetNonScreenUIList (HUD and the like) are shown and hidden by name but never
	/// go on the stack, so removing all screens leaves them alone. The host says how a screen
	/// object is found, named, shown, hidden, faded and given its data.
	/// Screens are built visible: a screen asked for before it existed (the UI factory asks for
	/// each screen before it builds it) is hidden when the next screen is shown, unless it is
	/// shown itself or is non-screen UI.
	/// </summary>
	public abstract class ScreenService<T> : IScreenService where T : class
	{
		/// <summary>
		/// Seconds a screen takes to fade in or out when it is not shown or removed instantly.
		/// </summary>
		public static float FadeTime = 0.25f;

		private Dictionary<string, T> _screens = new Dictionary<string, T>();
		private List<ScreenStackItem<T>> _stack = new List<ScreenStackItem<T>>();
		private List<string> _shownNonScreens = new List<string>();
		private List<string> _notYetHidden = new List<string>();

		/// <summary>
		/// The screen last handed data; "popups" are the screens stacked above it.
		/// </summary>
		private T _dataScreen;

		private bool _localized = false;

		/// <summary>
		/// Screens last removed with a fade-out, which may still be fading.
		/// </summary>
		private List<T> _fadingOut = new List<T>();

		#region Host methods

		public abstract IList<string> GetNonScreenUIList(GameState gs);
		public abstract IList<string> GetNeverRemoveList(GameState gs);
		public abstract bool IsAdScreen(GameState gs, string name);
		public abstract void LocalizeUI(GameState gs);
		public abstract void OnRemoveAllScreens(GameState gs);

		public abstract void SetText(GameState gs, string screenName, string fieldName, string text, params string[] args);
		public abstract string GetText(GameState gs, string screenName, string fieldName);
		public abstract bool IsChecked(GameState gs, string screenName, string checkBoxName);
		public abstract void SetChecked(GameState gs, string screenName, string checkBoxName, bool value);
		public abstract void SetChildActive(GameState gs, string screenName, string childName, bool active);
		public abstract bool GetBool(GameState gs, string screenName, string fieldName);
		public abstract int GetInt(GameState gs, string screenName, string fieldName);
		public abstract long GetLong(GameState gs, string screenName, string fieldName);
		public abstract float GetFloat(GameState gs, string screenName, string fieldName);
		public abstract double GetDouble(GameState gs, string screenName, string fieldName);

		protected abstract void InnerShowScreenData(GameState gs, T screen, object data);
		protected abstract void SetShowing(GameState gs, T screen, bool val);
		protected abstract T FindObjectByName(GameState gs, string name);
		protected abstract string GetObjectName(GameState gs, T screen);
		protected abstract void FadeOut(GameState gs, T screen);
		protected abstract void FadeIn(GameState gs, T screen);

		#endregion

		/// <summary>
		/// The screen object of that name, or null. Found objects are kept by name; one whose object
		/// has gone (it no longer has a name) is looked up again.
		/// </summary>
		public virtual object GetScreen(GameState gs, string screenName)
		{
			return FindScreen(gs, screenName);
		}

		protected T FindScreen(GameState gs, string screenName)
		{
			if (string.IsNullOrEmpty(screenName))
			{
				return null;
			}

			T screen;
			if (_screens.TryGetValue(screenName, out screen) && !string.IsNullOrEmpty(GetObjectName(gs, screen)))
			{
				return screen;
			}

			_screens.Remove(screenName);
			screen = FindObjectByName(gs, screenName);
			if (screen == null || string.IsNullOrEmpty(GetObjectName(gs, screen)))
			{
				if (!_notYetHidden.Contains(screenName))
				{
					_notYetHidden.Add(screenName);
				}
				return null;
			}
			_screens[screenName] = screen;
			return screen;
		}

		/// <summary>
		/// Shows the screen and hands it the data. A screen not yet on the stack goes on top; one
		/// already there keeps its place. Screens of the non-screen UI list are shown without going
		/// on the stack. The UI texts are translated the first time any screen is shown.
		/// </summary>
		public virtual void ShowScreen(GameState gs, string screenName, bool instant = false, object data = null)
		{
			T screen = FindScreen(gs, screenName);
			if (screen == null)
			{
				return;
			}

			if (!_localized)
			{
				_localized = true;
				LocalizeUI(gs);
			}
			HideScreensNotShown(gs, screenName);

			if (IsNonScreenUI(gs, screenName))
			{
				if (!_shownNonScreens.Contains(screenName))
				{
					_shownNonScreens.Add(screenName);
				}
			}
			else if (FindStackIndex(screen) < 0)
			{
				ScreenStackItem<T> item = new ScreenStackItem<T>();
				item.Name = screenName;
				item.Screen = screen;
				_stack.Add(item);
			}

			Show(gs, screen, instant);
			ShowData(gs, screen, data);
		}

		/// <summary>
		/// Hands the data to the screen without showing it or changing the stack.
		/// </summary>
		public virtual void ShowScreenData(GameState gs, string screenName, object data)
		{
			T screen = FindScreen(gs, screenName);
			if (screen == null)
			{
				return;
			}
			ShowData(gs, screen, data);
		}

		/// <summary>
		/// Hides the screen and takes it off the stack (or off the shown non-screen UI).
		/// </summary>
		public virtual void RemoveScreen(GameState gs, string screenName, bool instant = false)
		{
			T screen = FindScreen(gs, screenName);
			if (screen == null)
			{
				return;
			}

			_shownNonScreens.Remove(screenName);
			int index = FindStackIndex(screen);
			while (index >= 0)
			{
				_stack.RemoveAt(index);
				index = FindStackIndex(screen);
			}

			Hide(gs, screen, instant);
		}

		/// <summary>
		/// Removes the screen on top of the stack. Data, when given, is handed to the screen that is
		/// then on top, so it can show itself again (for example on the page it was at).
		/// </summary>
		public virtual void RemoveTopScreen(GameState gs, bool instant = false, object data = null)
		{
			if (_stack.Count < 1)
			{
				return;
			}

			ScreenStackItem<T> top = _stack[_stack.Count - 1];
			_stack.RemoveAt(_stack.Count - 1);
			Hide(gs, top.Screen, instant);

			if (data != null && _stack.Count > 0)
			{
				ShowData(gs, _stack[_stack.Count - 1].Screen, data);
			}
		}

		/// <summary>
		/// Removes every screen on the stack except those of GetNeverRemoveList, then tells the host.
		/// With popupsOnly, only the screens stacked above the screen last handed data are removed,
		/// so a screen that rebuilds its page keeps itself and drops what was opened over it. The
		/// reason names the caller, for debugging.
		/// </summary>
		public virtual void RemoveAllScreens(GameState gs, bool instant = false, bool popupsOnly = false, string reason = "")
		{
			if (popupsOnly)
			{
				int dataIndex = _dataScreen == null ? -1 : FindStackIndex(_dataScreen);
				if (dataIndex < 0)
				{
					return;
				}
				while (_stack.Count > dataIndex + 1)
				{
					ScreenStackItem<T> popup = _stack[_stack.Count - 1];
					_stack.RemoveAt(_stack.Count - 1);
					Hide(gs, popup.Screen, instant);
				}
				return;
			}

			IList<string> neverRemove = GetNeverRemoveList(gs);
			for (int i = _stack.Count - 1; i >= 0; i--)
			{
				ScreenStackItem<T> item = _stack[i];
				if (neverRemove != null && neverRemove.Contains(item.Name))
				{
					continue;
				}
				_stack.RemoveAt(i);
				Hide(gs, item.Screen, instant);
			}

			OnRemoveAllScreens(gs);
		}

		/// <summary>
		/// The stacked screens as ScreenStackItem&lt;T&gt;, the top last. The list is a copy.
		/// </summary>
		public virtual IList<object> GetShownScreens(GameState gs)
		{
			List<object> list = new List<object>();
			foreach (ScreenStackItem<T> item in _stack)
			{
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// True while the screen is on the stack, or is non-screen UI shown by this service.
		/// </summary>
		public virtual bool IsOpen(GameState gs, string screenName)
		{
			if (string.IsNullOrEmpty(screenName))
			{
				return false;
			}
			if (_shownNonScreens.Contains(screenName))
			{
				return true;
			}
			foreach (ScreenStackItem<T> item in _stack)
			{
				if (item.Name == screenName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Screens that need no signed-in user: signing in or up, waiting, messages and the
		/// game's information pages.
		/// </summary>
		public virtual bool IsNoUserScreen(GameState gs, string screenName)
		{
			if (string.IsNullOrEmpty(screenName))
			{
				return false;
			}
			foreach (string name in NoUserScreens)
			{
				if (name == screenName)
				{
					return true;
				}
			}
			return false;
		}

		private static readonly string[] NoUserScreens = new string[] { "Login", "SignUp", "Loading", "Message", "MessageBox", "PrivacyPolicy", "Help", "Credits" };

		/// <summary>
		/// Hides the screens asked for before they existed, except the one about to be shown, those
		/// on the stack and non-screen UI. Names with no screen are forgotten.
		/// </summary>
		private void HideScreensNotShown(GameState gs, string showing)
		{
			List<string> names = new List<string>(_notYetHidden);
			_notYetHidden.Clear();
			foreach (string name in names)
			{
				if (name == showing || IsNonScreenUI(gs, name))
				{
					continue;
				}
				T screen = FindScreen(gs, name);
				if (screen != null && FindStackIndex(screen) < 0)
				{
					SetShowing(gs, screen, false);
				}
			}
			_notYetHidden.Clear();
		}

		private bool IsNonScreenUI(GameState gs, string screenName)
		{
			IList<string> names = GetNonScreenUIList(gs);
			return names != null && names.Contains(screenName);
		}

		private int FindStackIndex(T screen)
		{
			for (int i = 0; i < _stack.Count; i++)
			{
				if (ReferenceEquals(_stack[i].Screen, screen))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// A screen shown again while it may still be fading out is faded in, which ends the
		/// fade-out, so that it does not hide itself when that fade-out would have finished.
		/// </summary>
		private void Show(GameState gs, T screen, bool instant)
		{
			bool fading = _fadingOut.Remove(screen);
			if (instant && !fading)
			{
				SetShowing(gs, screen, true);
			}
			else
			{
				FadeIn(gs, screen);
			}
		}

		private void Hide(GameState gs, T screen, bool instant)
		{
			_fadingOut.Remove(screen);
			if (instant)
			{
				SetShowing(gs, screen, false);
			}
			else
			{
				_fadingOut.Add(screen);
				FadeOut(gs, screen);
			}
		}

		private void ShowData(GameState gs, T screen, object data)
		{
			_dataScreen = screen;
			InnerShowScreenData(gs, screen, data);
		}
	}
}

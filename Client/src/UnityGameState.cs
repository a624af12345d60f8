/*
 * Holds the client-side game state for the Unity runtime. SetInitObject stores the scene object
 * that carries InitProject and registers named event handlers for logs, errors, overlay messages,
 * achievements, HUD updates, screen reloads and zone exits. StartCoroutine and the component
 * helpers work only after SetInitObject, because they go through that object. Each handler reads
 * values from the event data and passes them to services or to components on the scene, and every
 * handler returns null.
 */
using UnityEngine;
using System.Collections;
using System;
using Domain;
using System.Collections.Generic;
using Domain.Rpg;
using Services;
using Common;

public class UnityGameState:GameState {
	public Vector3 zoneSize = new Vector3(1, 1, 1);

	GameObject initObject;
	InitProject initComponent;
	bool _ShowTotalLog;
	bool _ShowedTotalLog;
	int _logTimes;
	string _totalLog = string.Empty;
	bool _showedTotalLog;

	HUDScreenHandler hudHandler;

	string[] bannedLogCommands = new string[]{"AddCurrency", "UpdateCharacter",
		"AddToInventory", "RemoveFromInventory", "SellFromInventory",
			"EquipItem", "UnequipItem", "UnequipSlot"};

	public UnityGameState() {
		// A Unity client instance is never the server.
		IsServer = false;
	}

	public GameObject GetInitObject() {
		return initObject;
	}

	public void SetInitObject(GameObject go) {
		// A null object is ignored, which leaves any earlier object and its handlers in place.
		if (go == null) {
			return;
		}

		initObject = go;
		initComponent = go.GetComponent<InitProject>();
		
		AddEvent("Log", OnLog);
		AddEvent("ShowError", ShowError);
		AddEvent("Message", ShowMessage);
		AddEvent("AchievementPopup", ShowAchievementPopup);
		AddEvent("HUD", UpdateHUD);
		AddEvent("ReloadScreen", ReloadScreen);
		AddEvent("ExitZone", OnExitZone);
	}

	/// <summary>
	/// Returns the existing component rather than adding a second one, and returns null before
	/// SetInitObject.
	/// </summary>
	public T AddComponent<T>() where T : MonoBehaviour {
		if (initObject == null) {
			return null;
		}

		T comp = initObject.GetComponent<T>();

		if (comp != null) {
			return comp;
		}

		return initObject.AddComponent<T>();
	}

	public T GetComponent<T>() where T : MonoBehaviour {
		if (initObject != null) {
			return initObject.GetComponent<T>();
		}
		
		return null;
	}

	IEnumerator ShowTotalLog() {
		if (!_ShowTotalLog) {
			yield break;
		}

		while(true) {
			if (!string.IsNullOrEmpty(_totalLog)) {
				_logTimes++;
			}

			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Each log line is appended with a newline while _ShowTotalLog is set. The first append starts
	/// the ShowTotalLog coroutine once through InitProject.
	/// </summary>
	void AddToTotalLog(string txt) {
		if (string.IsNullOrEmpty(txt) || !_ShowTotalLog) {
			return;
		}

		if (_totalLog == null) {
			_totalLog = string.Empty;
		}

		_totalLog += txt + "\n";

		if (_logTimes < 1 && initComponent != null) {
			_logTimes++;

			if (_ShowTotalLog && !_showedTotalLog) {
				_showedTotalLog = true;

				initComponent.StartCoroutine(ShowTotalLog());
			}
		}
	}

	public override IEventData Dispatch(string name, IEventData data = null) {
		return base.Dispatch(name, data);
	}

	IEventData OnLog(GameState gs, IEventData data) {
		if (data == null) {
			return null;
		}

		string txt = data.Get<string>("text");
		
		if (string.IsNullOrEmpty(txt)) {
			return null;
		}

		AddToTotalLog(txt);
		
		// Nothing is printed when settings are missing or Env is "Live".
		if (settings == null || settings.Find("Env") == "Live") {
			return null;
		}


		// Lines containing "Send To Ser" or "Got Result" are never printed, whether or not they
		// name a banned command.
		if (txt.IndexOf("Send To Ser") >= 0 || txt.IndexOf("Got Result") >= 0) {
			for (int i = 0; i < bannedLogCommands.Length; i++) {
				if (txt.IndexOf(bannedLogCommands[i]) >= 0) {
					return null;
				}
			}

			return null;
		}

		Debug.Log(txt);

		return null;
	}

	IEventData ShowError(GameState gs, IEventData data) {
		if (data == null) {
			return null;
		}

		string txt = data.Get<string>("text");
		
		if (string.IsNullOrEmpty(txt)) {
			return null;
		}

		AddToTotalLog(txt);

		// If a tutorial is running, an error marks it completed, drops the current game and hides
		// tutorial arrows and messages before the screens change.
		ITutorialService ts = fact.GetInstance<ITutorialService>();

		CharacterTutorial ct = ts.GetCurrentTutorial(this);

		if (ct != null) {
			ct.Completed = true;

			game = null;

			IGameService gserv = fact.GetInstance<IGameService>();

			gserv.ShowGame(this, null);

			ts.HideAllArrows(this);
			ts.HideMessage(this);
		}

		IScreenService ss = fact.GetInstance<IScreenService>();

		// All screens are removed first, then the Login screen is shown with the error text.
		ss.RemoveAllScreens(this, true, false, "Error");

		ss.ShowScreen(this, "Login", true, txt);

		return null;
	}

	IEventData ShowMessage(GameState gs, IEventData data) {
		if (data == null) {
			return null;
		}

		string txt = data.Get<string>("text");

		if (string.IsNullOrEmpty(txt)) {
			return null;
		}

		// The message is dropped if there is no init object or OverlayMessageQueue on it.
		if (initObject != null) {
			OverlayMessageQueue queue = initObject.GetComponent<OverlayMessageQueue>();

			if (queue != null) {
				queue.AddMessage(gs, txt, string.Empty);
			}
		}

		return null;
	}

	IEventData ShowAchievementPopup(GameState gs, IEventData data) {
		if (data == null) {
			return null;
		}

		AchievementType achi = data.Get<AchievementType>("achievement");

		if (achi == null) {
			return null;
		}

		if (initObject == null) {
			return null;
		}

		AchievementMessageQueue queue = initObject.GetComponent<AchievementMessageQueue>();

		if (queue == null) {
			return null;
		}

		queue.ShowAchievement(achi);

		return null;
	}

	/// <summary>
	/// This does nothing until SetInitObject finds an InitProject component, so coroutines started
	/// earlier never run.
	/// </summary>
	public void StartCoroutine(IEnumerator obj) {
		if (initComponent != null && obj != null) {
			initComponent.StartCoroutine(obj);
		}
	}

	IEventData UpdateHUD(GameState gs, IEventData data) {
		// The HUD handler is looked up lazily and cached, and the lookup is retried on each event
		// until one is found.
		if (hudHandler == null) {
			GameObject hud = GameObjectUtils.FindSingleton("UIRootHUD");

			hudHandler = GameObjectUtils.GetComponentNamed<HUDScreenHandler>(hud, string.Empty);
		}

		if (hudHandler == null) {
			return null;
		}

		string name = null;
		object val = null;

		if (data != null) {
			Dictionary<string, object> dataDict = data.GetData();

			if (dataDict == null || dataDict.Keys == null || dataDict.Keys.Count < 1) {
				return null;
			}

			// Only the first key is used. For example, {"Gold": 5} calls UpdateHUD("Gold", 5).
			// Null data sends an empty name and a null value.
			foreach (var strKey in dataDict.Keys) {
				name = strKey;
				val = dataDict[strKey];
				break;
			}
		}

		string useName = string.Empty;

		if (name != null) {
			useName = name.ToString();
		}

		hudHandler.UpdateHUD(useName, val);

		return null;
	}

	IEventData ReloadScreen(GameState gs, IEventData data) {
		if (data == null) {
			return null;
		}

		string screen = data.Get<string>("screen");

		if (string.IsNullOrEmpty(screen)) {
			return null;
		}

		IScreenService ss = fact.GetInstance<IScreenService>();

		IList<object> shownScreens = ss.GetShownScreens(this);

		// This finds the first shown screen object named "UIRoot" plus the screen name, such as
		// "UIRootInventory". It stamps the refresh time and redraws that screen from its StartPos.
		foreach (var screenObj in shownScreens) {
			ScreenStackItem<GameObject> item = screenObj as ScreenStackItem<GameObject>;

			if (item == null) {
				continue;
			}

			GameObject tmp = item.Screen;

			if (tmp == null || tmp.name != "UIRoot" + screen) {
				continue;
			}

			PageScreenHandler psh = GameObjectUtils.GetComponentNamed<PageScreenHandler>(tmp, string.Empty);

			if (psh == null) {
				continue;
			}

			psh.LastRefreshTime = DateTime.UtcNow;

			psh.ShowPage(psh.StartPos);

			break;
		}

		return null;
	}

	IEventData OnExitZone(GameState gs, IEventData data) {
		// Data must be non-null to trigger the exit, though its contents are not read.
		if (data == null) {
			return null;
		}

		IZoneService zserv = fact.GetInstance<IZoneService>();

		if (zserv != null) {
			zserv.ExitZone(this);
		}

		return null;  
	}

	IEventData OnNewVersion(GameState gs, IEventData data) {
		Caching.ClearCache();

		return null;
	}

	public override bool IsMobile() {
		return false;
	}

	/// <summary>
	/// The script is passed to Application.ExternalEval.
	/// </summary>
	public override void Eval(string script) {
		Application.ExternalEval(script);
	}
	
	public override bool HasLocalFileStorage() {
		return true;
	}
}

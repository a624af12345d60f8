/*
 * Queues overlay text messages and shows them one at a time for DelaySeconds each. On first use,
 * SetupMessageQueue builds one main text mesh and four black copies around it in MessageCont.
 * SetText writes the same text to all five meshes. _currMessage marks a message as on screen, and
 * while it is set, new messages wait in the queue. When a message's time is up, the
 * ShowMessageReal coroutine clears the text and _currMessage, then pulls the next queued message.
 */
using UnityEngine;
using System;
using Domain;
using System.Collections;
using System.Collections.Generic;
using Common;

public class OverlayMessageQueue:BaseBehaviour {
	public static int LettersPerLine = 24;
	public static float FontScale = 20;
	public static float DelaySeconds = 3;

	bool _haveSetup;
	IList<string> queue = new List<string>();
	GameObject _messageCont;
	string _currMessage = string.Empty;

	void Start() {

	}

	/// <summary>
	/// The literal text "ClearMessages" works as a command that empties the queue and blanks the
	/// display, and is never shown.
	/// </summary>
	public virtual void AddMessage(GameState gs, string txt, string type = "") {
		if (gs.fact == null) {
			return;
		}

		if (txt == "ClearMessages") {
			ClearMessages();

			return;
		}

		// Setup runs before the empty-text check, so even an empty message builds the meshes on
		// first use.
		SetupMessageQueue();

		if (string.IsNullOrEmpty(txt)) {
			return;
		}

		queue.Add(txt);

		// This returns at once if a message is already showing, and the queued text is picked up
		// when that message finishes.
		ShowNextMessage();
	}

	void SetupMessageQueue() {
		if (_haveSetup) {
			return;
		}
		
		// The flag is set first, so later calls skip setup even if MessageCont or the meshes were
		// not found.
		_haveSetup = true;

		queue = new List<string>();

		_messageCont = GameObject.Find("MessageCont");
		string font = "Arial";
		float fontScale = FontScale;

		GameObject gmain = GameObjectUtils.CreateTextMesh(gs, _messageCont, "MessageText", fontScale, font);
		TextMesh tmain = null;

		// The main mesh and every copy are lifted by a fifth of the default screen height.
		float yOffset = BaseUIGen.DefaultScreenHeight * 0.2f;

		if (gmain != null) {
			tmain = gmain.GetComponent<TextMesh>();

			Vector3 pos = gmain.transform.localPosition;

			gmain.transform.localPosition = new Vector3(pos.x, pos.y + yOffset, pos.z);
		}

		float mainZOffset = 0;
		float mainSize = 0.5f;

		if (tmain != null) {
			mainZOffset = tmain.offsetZ;
			tmain.characterSize = mainSize;
		}

		for (int i = 0; i < 4; i++) {
			GameObject glower = GameObjectUtils.CreateTextMesh(gs, _messageCont, "MessageText" + (i+1), fontScale, font);

			if (glower == null) {
				continue;
			}

			TextMesh tlower = glower.GetComponent<TextMesh>();

			if (tlower == null) {
				continue;
			}

			tlower.color = Color.black;
			tlower.characterSize = mainSize;

			Vector3 lowerpos = glower.transform.localPosition;
			float lowerOffsetAmount = 2.5f;

			// For i = 0..3 the (x, y) offsets are (-2.5,-2.5), (-2.5,+2.5), (+2.5,-2.5) and
			// (+2.5,+2.5), one copy at each corner around the main text.
			float xOffset = lowerOffsetAmount * ((2 * (i / 2)) - 1);
			float lowerYOffset = lowerOffsetAmount * ((2 * (i % 2)) - 1) + yOffset;
			float zOffset = 0.5f;

			// Each copy's offsetZ is the main mesh's offsetZ plus 0.5.
			tlower.offsetZ = mainZOffset + zOffset;
			glower.transform.localPosition = new Vector3(lowerpos.x + xOffset, lowerpos.y + lowerYOffset, lowerpos.z);
		}

		Camera tmpMessageCamera = GameObjectUtils.GetComponentNamed<Camera>(GameObject.Find("MessageCamera"), string.Empty);

		if (tmpMessageCamera != null) {
			tmpMessageCamera.depth = 1000;
			tmpMessageCamera.allowHDR = false;
			tmpMessageCamera.allowMSAA = false;
		}
	}

	public virtual void ClearMessages() {
		queue = new List<string>();
		_currMessage = string.Empty;

		SetText(string.Empty);
	}

	void SetText(string txt) {
		SetupMessageQueue();

		if (!string.IsNullOrEmpty(txt)) {
			txt = StrUtils.InsertCharAtIntervals(txt, LettersPerLine, ' ', '\n');
		}

		GameObjectUtils.SetMeshText(gs, _messageCont, "MessageText", txt);

		for (int i = 1; i <= 4; i++) {
			GameObjectUtils.SetMeshText(gs, _messageCont, "MessageText" + i, txt);
		}
	}

	void ShowNextMessage() {
		if (!string.IsNullOrEmpty(_currMessage)) {
			return;
		}

		if (queue.Count < 1) {
			return;
		}

		// _currMessage is set before the entry is removed. An empty entry leaves it empty, so the
		// recursive call moves on to the next entry.
		string txt = queue[0];

		_currMessage = txt;

		queue.RemoveAt(0);

		if (string.IsNullOrEmpty(txt)) {
			ShowNextMessage();

			return;
		}

		StartCoroutine(ShowMessageReal(txt));
	}

	IEnumerator ShowMessageReal(string msg) {
		if (string.IsNullOrEmpty(msg)) {
			ShowNextMessage();

			yield break;
		}

		SetText(msg);
		
		yield return new WaitForSeconds(DelaySeconds);

		SetText(string.Empty);

		// _currMessage is cleared only after the text is blanked, so ShowNextMessage can start the
		// next message.
		_currMessage = string.Empty;

		ShowNextMessage();
		
		yield break;
	}
}

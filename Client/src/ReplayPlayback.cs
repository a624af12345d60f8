/*
 * Plays back a replay by asking IGameUIHandler.ShowNextMove for one move at a time, spaced by a
 * delay. The delay doubles for each replay click, up to four times. When no moves remain,
 * OnFinishReplay saves a game that is not over, unless it is an AI or campaign game. SetupReplay
 * runs a coroutine on the UnityGameState one frame later. That coroutine saves a finished game and
 * asks the handler to prepare the replay data.
 */
using UnityEngine;
using System;
using Domain;

public class ReplayPlayback:BaseBehaviour {
	static bool SettingUpReplay;

	IGameUIHandler handler;
	DateTime LastUpdateTime = DateTime.UtcNow;

	protected float DelayTime = 0.2f;

	void Update() {
		if (gs.fact == null) {
			return;
		}

		if (handler == null) {
			handler = gs.fact.GetInstance<IGameUIHandler>();
			
			if (handler == null) {
				return;
			}
		}

		float updateDelay = DelayTime;

		// With the base delay of 0.2 s, two clicks give 0.8 s, and four or more give the cap of
		// 3.2 s.
		for (int i = 0; i < handler.ClickedReplayTimes && i < 4; i++) {
			updateDelay *= 2;
		}

		DateTime now = DateTime.UtcNow;

		TimeSpan diff = (now - LastUpdateTime);

		if (diff.TotalSeconds < updateDelay) {
			return;
		}

		if (handler.ShowNextMove(gs, gs.game)) {
			// The timestamp advances only when a move was shown, so a false result is retried on
			// the next frame.
			LastUpdateTime = DateTime.UtcNow;

			if (handler.MovesBeingShown == null || handler.MovesBeingShown.Count < 1) {
				OnFinishReplay();
			}
		}
	}

	void OnFinishReplay() {
		if (gs.fact != null && gs.game != null) {
			if (!gs.game.GameIsOver && gs.game.GameType != GameRequestType.Ai && gs.game.GameType != GameRequestType.Campaign) {
				IGameService gserv = gs.fact.GetInstance<IGameService>();
			
				gserv.SaveGame(gs, gs.game, true);
			}
		}
	}

	public static void SetupReplay(GameState gs) {
		if (gs == null || gs.fact == null) {
			return;
		}

		if (SettingUpReplay) {
			return;
		}

		UnityGameState ugs = gs as UnityGameState;

		if (ugs != null) {
			ugs.StartCoroutine(SetupReplayData(gs));
		}
	}

	static System.Collections.IEnumerator SetupReplayData(Domain.GameState gs) {
		// Setup waits one frame before touching the game or the handler.
		yield return 1;

		SettingUpReplay = false;

		if (gs != null && gs.fact != null) {
			if (gs.game != null && gs.game.GameIsOver) {
				Domain.IGameService gserv = gs.fact.GetInstance<Domain.IGameService>();
				gserv.SaveGame(gs, gs.game, true);
			}
			
			Domain.IGameUIHandler handler = gs.fact.GetInstance<Domain.IGameUIHandler>();
			
			handler.SetupReplayData(gs, gs.game);
		}
	}
}

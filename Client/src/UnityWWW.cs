/*
 * Performs one HTTP POST per instance and routes its results to ClientCommandService. GetData
 * stores the request and starts coroutines on the UnityGameState: an optional timeout watcher, the
 * request itself and a results waiter. The request sends postData as form field "Data" and makes
 * up to MaxTimes attempts, pausing one second after each failure. A non-empty reply goes to the
 * callback along with ExternalHandler, which stores the parsed results for WaitForResults. The
 * shared downloading flag stops the waiter and the watcher once results are handled or every
 * attempt has failed.
 */
using UnityEngine;
using System.Collections;
using System;
using Domain;
using System.Collections.Generic;
using Services;
using Common;
using UnityEngine.Networking;

public class UnityWWW:IWWW {
	public static int TimeoutSeconds = 90;

	public GameState gs;
	public string uri;
	string postData;
	public ClientStringCallback callback;
	bool downloading;

	bool timeout;
	const int MaxTimes = 3;

	bool _gotResponse;
	bool _timedOut;
	
	IList<Result> _results;

	public void GetData(GameState gsIn, string uriIn, string postDataIn, ClientStringCallback callbackIn) {
		this.gs = gsIn;
		this.uri = uriIn;
		this.callback = callbackIn;
		this.postData = postDataIn;

		UnityGameState ugs = gs as UnityGameState;

		if (ugs != null) {
			downloading = true;

			// No timeout watcher runs in the Dev environment or when settings are missing.
			if (ugs.settings != null && ugs.settings.Find("Env") != "Dev") {
				ugs.StartCoroutine(DownloadTimeout(gs));
			}
			
			ugs.StartCoroutine(GetDataInner());
			ugs.StartCoroutine(WaitForResults());
		}
	}

	IEnumerator WaitForResults() {
		if (gs == null || gs.fact == null) {
			yield break;
		}

		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();


		yield return 1;

		// Polls every frame until ExternalHandler has supplied results or the request gives up.
		while (downloading) {
			if (_gotResponse && _results != null) {
				downloading = false;
				ccs.HandleResults(gs, _results);

				break;
			}

			yield return 1;
		}
	}

	public IEnumerator GetDataInner () {
		WWWForm form = new WWWForm();

		form.AddField("Data", postData);

		Exception ee = null;
		
		for (int times = 0; times < MaxTimes; times++) {
			UnityWebRequest request = null;

			try {
				request = UnityWebRequest.Post(uri, form);

				request.downloadHandler = new DownloadHandlerBuffer();
			} catch (Exception ex) {
				Debug.Log("Failed web request: " + ex.Message);

				ee = ex;
			}

			if (request == null) {
				yield return new WaitForSeconds(1);

				continue;
			}

			yield return request.Send();

			if (!string.IsNullOrEmpty(request.error)) {
				Debug.Log("HTTP Post Error: " + request.error);

				yield return new WaitForSeconds(1);

				continue;
			}

			string result = request.downloadHandler.text;
			
			if (!string.IsNullOrEmpty(result)) {
				if (callback != null) {
					// ee carries the last request-creation exception, or null if every request was
					// created.
					callback(gs, result, uri, ee, ExternalHandler);
				}
			} else {
				Debug.Log("No text returned from www post");

				yield return new WaitForSeconds(1);

				continue;
			}
			
			// On success, downloading stays true until the callback hands results to
			// ExternalHandler.
			yield break;
		}

		downloading = false;

		// If the watcher already reported a timeout, the error is not dispatched a second time.
		if (!timeout) {
			gs.Dispatch("ShowDownloadError");
		}

		yield break;
	}

	void ExternalHandler(GameState gs, IList<Result> results) {
		_results = results;
		_gotResponse = true;
	}

	IEnumerator DownloadTimeout(GameState gs) {
		DateTime startTime = DateTime.UtcNow;


		// This allows at most 1999 checks 0.1 s apart, about 200 s, so the default 90-second
		// timeout fires first.
		for (int count = 1; count < 2000; count++) {
			if (!downloading) {
				yield break;
			}

			double diffTime = (DateTime.UtcNow - startTime).TotalSeconds;

			if (diffTime >= TimeoutSeconds) {
				timeout = true;
				
				Debug.Log("Download Timed Out");
				
				gs.Dispatch("ShowDownloadError");

				yield break;
			}

			yield return new WaitForSeconds(0.1f);

			if (_gotResponse) {
				break;
			}
		}
		
		if (!_gotResponse) {
			_timedOut = true;
		}
	}

	IEnumerator DoCallback(GameState gs, string txt, Exception ex) {
		yield return new WaitForEndOfFrame();

		callback(gs, txt, uri, ex, null);

		yield return false;
	}
}

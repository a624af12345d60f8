/*
 * Opens a URL through Application.OpenURL, doing nothing for null or empty.
 */
using UnityEngine;
using Domain;

public class URLUtils {
	public static void OpenURL(GameState gs, string url, bool forceNewWindow = true) {
		if (string.IsNullOrEmpty(url)) {
			return;
		}

		Application.OpenURL(url);
	}
}

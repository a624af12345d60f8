using UnityEngine;
using Domain;
using System;

public class UIDownloadTexture {
	private string url;
	private GameState gs;
	private string parentName;
	private string textureName;
	private Rect frame;
	private OnDownloadHandler handler;
	private GameObject parentObject;
	/// <summary>
	/// Z value written into the loaded texture's local position; -1 unless the caller passes one.
	/// </summary>
	private float  depth = -1;
	public UIDownloadTexture (Domain.GameState gsIn, string parentNameIn, string textureIn, Rect frameIn, string urlIn, OnDownloadHandler handlerIn = null,float zdepthIn = -1, GameObject parentObjectIn = null) {
		gs = gsIn;
		parentName = parentNameIn;
		textureName = textureIn;
		frame = frameIn;
		url = urlIn;
		depth = zdepthIn;
		handler = handlerIn;
		parentObject = parentObjectIn;
		// Missing game state, texture name or URL, or having neither a parent object nor a parent
		// name, drops the request silently: no download starts and the handler is never called.
		if (gs == null || (parentObject == null && string.IsNullOrEmpty (parentName)) || string.IsNullOrEmpty (textureName) || string.IsNullOrEmpty (url)) {
			return;
		}

		// The name is looked up first with the "UIRoot" prefix, then bare, only to skip the
		// download when neither exists; the object found is not kept, and OnDownload searches
		// again.
		if (parentObject == null) {
			var go = ("UIRoot" + parentName).FindSingleton ();
			if (go == null) {
				go = parentName.FindSingleton ();
				if (go == null) {
					return;
				}
			}
		}

		var svc = gs.fact.GetInstance<IArtService> ();
		svc.GetHttpFile (gs, url, OnDownload);
	}

	void OnDownload (GameState _gs, string url, object obj, object data=null) {
		var go = parentObject;
		if (parentObject == null) {
			if (parentName == null) {
				return;
			}
			// A name already containing "UIRoot" is tried as given first, so "UIRootShop" is not
			// searched as "UIRootUIRootShop" before its plain form.
			if (parentName.IndexOf ("UIRoot") >= 0) {
				go = parentName.FindSingleton ();
			}

			if (go == null) {
				go = ("UIRoot" + parentName).FindSingleton ();
			}

			if (go == null) {
				go = parentName.FindSingleton ();
			}

			if (go == null) {
				return;
			}
		}


		var widgets = go.GetComponentsInChildren<UITexture> ();
		if (widgets == null) {
			return;
		}

		// Every matching widget is emptied before the result is checked, so a failed download
		// leaves those widgets blank.
		foreach (var widget in widgets) {
			if (widget.name == textureName) {
				widget.mainTexture = null;
				widget.material = null;
				widget.MakePixelPerfect ();
			}
		}	

		var texture = obj as Texture2D;
		// A failed or non-texture result still reaches the handler with the raw object, so the
		// caller can react.
		if (texture == null || _gs == null || obj == null) {
			if (handler != null) {
				handler (gs, url, obj);
			}
			return;
		}
		if (go == null) {
			if (handler != null) {
				handler (gs, url, obj);
			}
			return;
		}


		UITexture uiTexture = null;	
		foreach (var widget in widgets) {
			if (widget.name == textureName) {
				uiTexture = widget;
				break;
			}
		}
		// With no widget of that name under the parent, a new one is created in the stored frame.
		if (uiTexture == null) {
			var f = new UIFactory ();
			var parent = f.Create (gs, "Texture", go, textureName, frame);
			if (parent == null) {
				if (handler != null) {
					handler (gs, url, obj);
				}
				return;
			}
			uiTexture = parent.GetComponentInChildren<UITexture> ();
			if (uiTexture == null) {
				if (handler != null) {
					handler (gs, url, obj);
				}
				return;
			}
			if (uiTexture.GetComponent<Renderer> () != null && uiTexture.GetComponent<Renderer> ().material != null) {
				uiTexture.GetComponent<Renderer> ().material.shader = Shader.Find ("Unlit/Transparent Colored");
			}
		}

		// Copying the widget's material gives it its own instance, so setting the texture does not
		// change a material other widgets may share.
		Material  mtl = null;
		if (uiTexture.material == null) {
			mtl = new Material (Shader.Find ("Unlit/Transparent Colored"));
		} else {
			mtl = new Material (uiTexture.material);
		}
		uiTexture.material = mtl;
		mtl.mainTexture = texture;
		Vector3 pos = uiTexture.transform.localPosition;
		uiTexture.transform.localPosition = new Vector3 (pos.x, pos.y, depth);
		uiTexture.MakePixelPerfect ();
		if (handler != null) {
			handler (gs, url, obj);
		}
		// References are dropped after success so this object no longer holds the game state or
		// parent, and a repeated callback cannot call the handler again.
		handler = null;
		url = null;
		obj = null;
		gs = null;
		parentObject = null;
	}
}

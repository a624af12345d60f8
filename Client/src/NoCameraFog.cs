/*
 * Turns global fog off while this camera renders and restores the previous setting afterward.
 */
using UnityEngine;
using Domain;

public class NoCameraFog : BaseBehaviour {

	public bool oldFog;
	
	public void OnPreRender(){
		oldFog = RenderSettings.fog;
		RenderSettings.fog = false;
	}
	
	public void OnPostRender(){
		RenderSettings.fog = oldFog;
	}
}

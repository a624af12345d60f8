/*
 * Builds a minimap drawn by a dedicated overhead camera and keeps it centred on the player. Start
 * waits 1.2 seconds, then InnerSetup places a container at the camera's far-off position, holding
 * three stacked planes (background, masked map, arrow) on the minimap layer, and creates a camera
 * that renders only that layer over the main view. Each frame, Update shows or hides the container
 * and turns the arrow to the player's yaw. Once the map plane's material has a main texture,
 * Update also slides its UV window to the player's position scaled by the zone size. The static
 * uvScale is shared by every instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

using Common;
using Services;
using Domain;
using Domain.Guilds;

public class OverheadMapHandler : BaseBehaviour 
{
	
	/// <summary>
	/// Used in Update, together with uvScale, to set what fraction of the map texture is shown.
	/// </summary>
	public const int MinimapSize = 256;
	public const int SXFromRight = 10;
	public const int SYFromTop = 10;
	
	// This allows for fine grain adjustment on how far down the map is from the top. Useful for iPhone/iPads.
	protected float MinimapYShift = 0f;
	protected float MinimapXShift = 0f;
	
	private GameObject cont;
	private GameObject arrow;
	private GameObject minimapTexture;
	private GameObject minimapCamera;

	public const string MinimapContainer = "MinimapContainer";
	public const string MinimapTexture = "MinimapTexture";
	public const string MinimapCamera = "MinimapCamera";
	public const string MinimapBackground = "MinimapBackground";
	public const string MinimapPlayerArrow = "MinimapPlayerArrow";
	
	/// <summary>
	/// The container and camera sit at this Y and X, far from the playfield; InnerSetup repeats
	/// these values as literals when it places the camera.
	/// </summary>
	public const int CameraYValue = -1000;
	public const int CameraXValue = 20000;
	
	/// <summary>
	/// Static and public, so any code can zoom the minimap; Update clamps it to the range 0.1 to 4
	/// each frame before using it.
	/// </summary>
	public static float uvScale = .6f;

	/////////////////////////////////////
	// member functions
	/////////////////////////////////////

	private void Start()
	{
		StartCoroutine(Setup());
	}
	
	#region Variables

	// Whether the minimap is shown
	protected bool ShowMinimap = true;

	#endregion	
	
	#region Public Accessors
	
	// The size of the texture that is rendered by the texture camera.
	// The complete texture is the total size of the map to draw
	// so a texture size of 20 is displaying 20x20 feet of the map.
	public static int GetMinimapTextureSize()
	{
        // Integer arithmetic scales 22 by the screen height relative to the UI's default height
        // and truncates the result: at the default height it returns 22, and at twice that height
        // it returns 44.
        return 22 * Screen.height / BaseUIGen.DefaultScreenHeight;
	}
	
	/// <summary>
	/// The fixed 1.2-second wait gives the zone time to be built before InnerSetup runs; nothing
	/// checks that it has been.
	/// </summary>
	private IEnumerator Setup()
	{
	    // wait for the zone to be setup
	    yield return new WaitForSeconds(1.2f);
	    
	    // now setup the minimap
	    InnerSetup();
	}

	protected virtual void InnerSetup()
	{
		// If either shader is missing, setup stops before anything is built, and Update then finds
		// a null container, map plane and arrow and skips its work on them.
		Shader baseshader = Shader.Find("Unlit/Transparent Colored");
		if (baseshader == null)
			return;
		Shader mapshader = Shader.Find("MaskedTexture");
		if (mapshader == null)
			return;
		int maplayernum = LayerMask.NameToLayer("MinimapLayer");

        int rendQueue = 3000;
		
		// hide this level until we want it
		cont = GameObjectUtils.FindSingleton(MinimapContainer);
		// Reuses a container that already exists under this name, so a repeated setup adds no
		// second root, although new planes are still added under it.
		if (cont == null) {
		    cont = new GameObject();
		    cont.name = MinimapContainer;
		}
		
		GameObject dc = GameObjectUtils.FindSingleton(MinimapContainer);
		
		cont.layer = maplayernum;
		
		float usedYShift = MinimapYShift;
		float usedXShift = MinimapXShift;
		
		// This has to account for aspect ratio, not just the width/height ration
		float aspectCorrectionFactor = (1f * Screen.width / Screen.height) / (4f/3f);
		float containerXOffset = CameraXValue + ((Screen.width / 2) * aspectCorrectionFactor);
		float containerYOffset = CameraYValue;
		float containerZOffset = -(Screen.height / 2) * aspectCorrectionFactor;
		cont.transform.localPosition = new Vector3(containerXOffset, containerYOffset, containerZOffset);
		
		// Stays inactive until Update sees a zone and a player.
		cont.SetActive(false);
		

		// Create the background of the map
		GameObject backgroundPlane = (GameObject) GameObject.CreatePrimitive(PrimitiveType.Plane);
		backgroundPlane.name = MinimapBackground;
		backgroundPlane.layer = maplayernum;
		backgroundPlane.transform.parent = cont.transform;
		// Background, map and arrow sit at Y −30, −20 and −10 under the container, inside the
		// camera's 0.3 to 100 clip range. Their render queues of 3000, 3001 and 3002 draw them
		// back to front.
		backgroundPlane.transform.localPosition = new Vector3(0, -30, 0);
		backgroundPlane.transform.eulerAngles = new Vector3(0f, 180f, 0f);
		
		// Two scale units larger than the map plane, so the background shows as a rim around it.
		float bgsize = GetMinimapTextureSize()+2;
		backgroundPlane.transform.localScale = new Vector3(bgsize, 0f, bgsize);

		Material mat = new Material(baseshader);
		mat.color = Color.white;
		mat.renderQueue = rendQueue;
		backgroundPlane.GetComponent<Renderer>().material = mat;
		
		Texture2D t = Resources.Load(MinimapBackground) as Texture2D;
		// If the background texture is missing, the plane keeps its plain white material.
		if (t != null) {
		    backgroundPlane.GetComponent<Renderer>().material.mainTexture = t;
		}

		// Create the texture from the texture camera
		minimapTexture = (GameObject) GameObject.CreatePrimitive(PrimitiveType.Plane);
		minimapTexture.name = MinimapTexture;
		minimapTexture.layer = maplayernum;
		minimapTexture.transform.parent = cont.transform;
		minimapTexture.transform.localPosition = new Vector3(0, -20, 0);
		minimapTexture.transform.eulerAngles = new Vector3(0f, 180f, 0f);
		
		float tsize = GetMinimapTextureSize();
		minimapTexture.transform.localScale = new Vector3(tsize, 0f, tsize);
		// The masked shader clips the map to the mask texture. No main texture is assigned here,
		// and Update leaves the UVs alone until the material has one.
		mat = new Material(mapshader);
		mat.color = Color.white;
		mat.renderQueue = rendQueue + 1;
		
		Texture2D mapbg = Resources.Load("WhiteCircle200") as Texture2D;
		// Without the mask texture, setup ends here: the map plane keeps its default material, and
		// neither the arrow nor the camera is created.
		if (mapbg == null)
			return;
		mat.SetTexture("_Mask", mapbg);
		mat.SetColor("_Color", Color.white);
		minimapTexture.GetComponent<Renderer>().material = mat;
		
		arrow = (GameObject) GameObject.CreatePrimitive(PrimitiveType.Plane);
		arrow.name = MinimapPlayerArrow;
		arrow.layer = maplayernum;
		arrow.transform.parent = cont.transform;
		arrow.transform.localPosition = new Vector3(0, -10, 0);
		// The arrow is one fifth of the map size.
		float asize = GetMinimapTextureSize()/5f;
		arrow.transform.localScale = new Vector3(asize, 0f, asize);
		
		mat = new Material(baseshader);
		mat.color = Color.white;
		mat.renderQueue = rendQueue + 2;
		arrow.GetComponent<Renderer>().material = mat;
		
		Texture2D t2 = Resources.Load("ArrowUp") as Texture2D;
		if (t2 != null) {
		    arrow.GetComponent<Renderer>().material.mainTexture = t2;
		}
		
		// This is the camera that creates the minimap texture
		minimapCamera = new GameObject();
		minimapCamera.name = MinimapCamera;
		minimapCamera.layer = maplayernum;
		minimapCamera.transform.localPosition = new Vector3(20000f, -1000f, 0f);
		minimapCamera.transform.eulerAngles = new Vector3(90f, 0f, 0f);

		Camera cam = minimapCamera.AddComponent<Camera>();
		
		minimapCamera.AddComponent<NoCameraFog>();
		
		cam.orthographic = true;
		cam.orthographicSize = Screen.width / 2;
		// No clearing, so the minimap draws over whatever lower-depth cameras have rendered; depth
		// 3 orders it after them.
		cam.clearFlags = CameraClearFlags.Nothing;
		cam.depth = 3;
		
		cam.useOcclusionCulling = true;

		// Only the minimap layer is rendered, so scene objects near the container stay out of the
		// minimap.
		cam.cullingMask = (1 << maplayernum);

		cam.nearClipPlane = .3f;
		cam.farClipPlane = 100f; //between these clip planes is what is shown
		
		cam.renderingPath = RenderingPath.VertexLit;
		cam.useOcclusionCulling = true;
		
		cam.allowMSAA = false;
		cam.allowHDR = false;
	}
	
	private void Update()
	{
		GameObject p = PlayerObject.Get();
		if (cont != null) {
	        // The minimap is visible only while it is enabled, a zone is loaded and not being
	        // generated, and a player object exists.
	        if (ShowMinimap &&
	            (gs.zone != null) &&
	            !UnityZoneGenService.GeneratingZone &&
                (p != null))
                cont.SetActive(true);
            else
                cont.SetActive(false);
		}
		
		if (p == null)
			return;
		
		// Guards the divisions below against zero-sized or tiny zones.
		if ((gs.zoneSize.x < 1) || (gs.zoneSize.z < 1)) {
			return;
		}
		Vector3 pos = p.transform.localPosition;
		// Player position divided by zone size gives a 0 to 1 texture coordinate; for example, x =
		// 50 in a zone 100 wide gives 0.5.
		float x = pos.x / gs.zoneSize.x;
		float z = pos.z / gs.zoneSize.z;
		uvScale = MathUtils.Clamp(.1f, uvScale, 4.0f); // Prevent bad values
		
		float yaw = p.transform.eulerAngles.y;
		if (arrow != null)
			arrow.transform.eulerAngles = new Vector3(0, yaw-180, 0);
		if (minimapTexture != null && minimapTexture.GetComponent<Renderer>() != null && minimapTexture.GetComponent<Renderer>().material != null && minimapTexture.GetComponent<Renderer>().material.mainTexture != null) {
			// Fraction of the texture shown: with uvScale 0.6 and a texture 1024 wide, 0.6 × 256 /
			// 1024 = 0.15.
			float xOffset = uvScale * MinimapSize / minimapTexture.GetComponent<Renderer>().material.mainTexture.width;
			float zOffset = uvScale * MinimapSize / minimapTexture.GetComponent<Renderer>().material.mainTexture.height;
			
			// Shifts the window back by half its size so the player sits at its centre: 0.5 −
			// 0.075 = 0.425.
			float adjx = x - (xOffset / 2);
			float adjz = z - (zOffset / 2);
			minimapTexture.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(adjx, adjz));
			minimapTexture.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(xOffset, zOffset));
		
		}
	}
	
    #endregion Public Accessors
}

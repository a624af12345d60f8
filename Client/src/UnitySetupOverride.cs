#region

using System.Collections.Generic;
using Domain;
using Services;
using UnityEngine;

#endregion

/// <summary>
/// Creates the per-layer containers and cameras before the UI loads, then sets the ortho sizes and
/// final depths.
/// </summary>
public class UnitySetupOverride : IUnitySetupOverride
{

  /// <summary>
  /// Used to setup needed layers and cameras.
  /// </summary>
  /// <returns>List of layers.</returns>
  public virtual IList<string> GetSetupLayers()
  {
    // BoardCells are prepended in ascending order, so the list reads "BoardCell3 BoardCell2
    // BoardCell1 Piece Drag Tutorial Message".
    var list = "Piece Drag Tutorial Message";
    for (var i = 1; i < 4; i++)
    {
      list = "BoardCell" + i + " " + list;
    }

    var arr = list.Split(' ');
    IList<string> res = new List<string>();
    foreach (var x in arr)
    {
      res.Add(x);
    }

    return res;
  }

  /// <summary>
  /// Invoked before UI is loaded to set up layers and cameras.
  /// Supports the UIRoot.
  /// </summary>
  /// <param name="gs">Game state.</param>
  public virtual void SetupBeforeUI(GameState gs)
  {
    var dict = GetSetupLayers();
    if (dict != null && dict.Count > 0)
    {
      // Cameras get depths 20, 40, ... in list order, so the seven layers reach 140 and later ones
      // draw on top.
      var depth = 20;
      var depthInc = 20;

      for (var i = 0; i < dict.Count; i++)
      {
        var name = dict[i];

        // Each name needs a matching "<name>Layer" in the project's layer settings. Otherwise
        // NameToLayer returns -1.
        var layer = LayerMask.NameToLayer(name + "Layer");

        var cont = new GameObject();
        cont.transform.position = Vector3.zero;
        cont.name = name + "Cont";
        cont.layer = layer;

        var cam = new GameObject();
        cam.name = name + "Camera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.layer = layer;
        var c = cam.AddComponent<Camera>();
        // Clearing only depth lets each camera draw over the ones below it.
        c.clearFlags = CameraClearFlags.Depth;
        c.depth = depth;
        c.allowMSAA = false;
        c.allowHDR = false;
        c.useOcclusionCulling = false;
        depth += depthInc;

        // Each camera renders only its own layer.
        c.cullingMask = 1 << layer;
      }
    }

    SetupOrthoCameras(gs);
  }

  /// <summary>
  /// Invoked before UI is loaded to set up orthographic layers and cameras.
  /// Supports the ortho sprites.
  /// Also, doesn't use SetupBeforeUI above but a more specialised procedure to only do the known orthographic objects.
  /// </summary>
  /// <param name="gs">Game state.</param>
  public virtual void SetupOrthoCameras(GameState gs)
  {
    var go = GameObject.Find("GameBG");
    if (go != null)
    {
      go.layer = LayerMask.NameToLayer("BoardBackgroundLayer");
    }

    SetupOrthoCamera(gs, "Piece");
    SetupOrthoCamera(gs, "Drag");
    SetupOrthoCamera(gs, "Tutorial");
    SetupOrthoCamera(gs, "Message");
    for (var i = 1; i < 4; i++)
    {
      SetupOrthoCamera(gs, "BoardCell" + i);
    }
  }

  public void SetupOrthoCamera(GameState gs, string name)
  {
    if (string.IsNullOrEmpty(name))
    {
      return;
    }

    // The camera object comes from SetupBeforeUI's "<name>Camera". If no object is found, the next
    // line dereferences null.
    var go = GameObjectUtils.FindSingleton(name + "Camera");
    var cam = go.GetComponentNamed<Camera>(string.Empty);
    if (cam != null)
    {
      cam.orthographic = true;
      // Half the screen height gives one world unit per pixel. When ScreenInfo.height is an
      // integer, the division truncates: 1081 gives 540.
      cam.orthographicSize = ScreenInfo.height / 2;
    }
  }

  /// <summary>
  /// Invoked after UI is loaded to set up layers and cameras.
  /// </summary>
  /// <param name="gs">Game state.</param>
  public virtual void SetupAfterUI(GameState gs)
  {
    // A zero fade time makes screen transitions immediate.
    ScreenService<GameObject>.FadeTime = 0;

    var go = GameObjectUtils.FindSingleton("__Init");
    if (go != null)
    { 
      go.AddComponent<ReplayPlayback>();
    }

    ReorderCameras(gs);
  }

  /// <summary>
  /// Called after UI is loaded to reset camera depths.
  /// </summary>
  /// <param name="gs">Game state.</param>
  public virtual void ReorderCameras(GameState gs)
  {
    // The order matters because each call reads the depth of a camera that an earlier call may
    // have just set. For example, HUD at 10 puts Piece at 14, Drag at 18, Tutorial at 22 and
    // UIRootTutorial at 26.
    PlaceCameraAfter("PieceCamera", "UIRootHUD");
    PlaceCameraAfter("DragCamera", "PieceCamera");
    PlaceCameraAfter("TutorialCamera", "DragCamera");
    PlaceCameraAfter("UIRootTutorial", "TutorialCamera");
    PlaceCameraAfter("UIRootLoading", "UIRootAchievementPopup");
    PlaceCameraAfter("MessageCamera", "UIRootLoading");
  }

  /// <summary>
  /// Place game objects with camera components after a certain depth in camera.
  /// </summary>
  /// <param name="endsAfter">Ends after camera with this name.</param>
  /// <param name="endsBefore">Ends before camera with this name.</param>
  protected void PlaceCameraAfter(string endsAfter, string endsBefore)
  {
    if (string.IsNullOrEmpty(endsAfter) || string.IsNullOrEmpty(endsBefore))
    {
      return;
    }

    var goAfter = GameObjectUtils.FindSingleton(endsAfter);
    var goBefore = GameObjectUtils.FindSingleton(endsBefore);

    // Both objects must exist, because GetComponentNamed is called on them before any null check.
    var camAfter = goAfter.GetComponentNamed<Camera>(string.Empty);
    var camBefore = goBefore.GetComponentNamed<Camera>(string.Empty);
    if (camAfter == null || camBefore == null)
    {
      return;
    }

    // The +4 step leaves depth gaps between cameras placed one after another.
    camAfter.depth = camBefore.depth + 4;
  }
}

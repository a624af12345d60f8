/*
 * Configures the client at startup. SetupBeforeUI sets the frame rate and hides the start terrain.
 * It adds input and manager components to the game state, registers the game's service
 * implementations in the factory, and builds one container and one overlay camera per setup layer.
 * SetupAfterUI makes screen fades instant, reorders cameras and generates cleared zone data. The
 * constructor overwrites the static tuning defaults below.
 */
using UnityEngine;
using System.Collections.Generic;

using Domain;
using Services;
using Domain.Rpg;

public class RpgClientSetupOverride : UnitySetupOverride
{

    /// <summary>
    /// These defaults last only until the constructor runs; it sets speed 1.8 and time of day 14.
    /// </summary>
    public static float PlayerSpeedMult = 1;
    public static bool UseFog = true;
    public static int StartZone = 1;
    public static float TimeOfDay = -1;

    public RpgClientSetupOverride():base()
    {
        PlayerSpeedMult = 1.8f;
        UseFog = true;
        TimeOfDay = 14;
        StartZone = 1;
    }

    /// <summary>
    /// Splitting "Tutorial Message" on spaces yields the two layers Tutorial and Message.
    /// </summary>
    public override IList<string> GetSetupLayers()
    {
        List<string> retval = new List<string>();
        string orthoLayers = "Tutorial Message";
        string[] layers = orthoLayers.Split(new char[] { ' ' });
        for (int i = 0; i < layers.Length; i++)
        {
            retval.Add(layers[i]);
        }
        return retval;
    }

    public override void SetupBeforeUI(GameState gs)
    {
        if(gs.IsMobile()) { Application.targetFrameRate = 30; }
        // This line sets 30 on every platform, so the mobile check above changes nothing.
        Application.targetFrameRate = 30;

        GameObject GOstartTerrain = GameObjectUtils.FindSingleton("StartTerrain");
        if (GOstartTerrain != null)
        {
            GOstartTerrain.SetActive(false);
        }

        // The input and manager components are added only when the state is a UnityGameState.
        UnityGameState ugs = gs as UnityGameState;
        if(ugs != null)
        {
            ugs.AddComponent<RpgMobileMouseClick>();
            ugs.AddComponent<KeyboardInputs>();
            ugs.AddComponent<ScreenHotkeyToggle>();
            ugs.AddComponent<WASDMovementInputs>();
            ugs.AddComponent<RpgMouseInputs>();
            ugs.AddComponent<MonsterVisibilityManager>();
            ugs.AddComponent<RealtimeResultsHandler>();
            ugs.AddComponent<RpgOverlayMessageQueue>();
            ugs.AddComponent<OverheadMapHandler>();
            ugs.AddComponent<RealtimeClientCleanup>();
        }
        

        if (gs.fact != null)
        {
            // Each Inject registers an implementation under the given type for later GetInstance
            // calls, such as the login service used here.
            gs.fact.Inject<ClientLoginService>(new RpgClientLoginService());
            gs.fact.Inject<IItemGenService>(new UnityItemGenService());
            gs.fact.Inject<IMonsterGenService>(new UnityMonsterGenService());
            gs.fact.Inject<IProjectileService>(new UnityProjectileService());
            gs.fact.Inject<IWorldGenService>(new UnityWorldGenService());
            gs.fact.Inject<IWorldService>(new UnityWorldService());
            gs.fact.Inject<IWorldSimLogService>(new UnityWorldSimLogService());
            gs.fact.Inject<IZoneGenService>(new UnityZoneGenService());
            gs.fact.Inject<IZoneService>(new UnityZoneService());
            gs.fact.Inject<IScreenService>(new RpgUnityScreenService());
            gs.fact.Inject<ISpellService>(new UnitySpellService());
            gs.fact.Inject<IUserDataService>(new UnityRpgUserDataService());
            gs.fact.Inject<MapService>(new UnityMapService());
            if(ugs != null)
            {
                // These managers take the UnityGameState; ObjectVisibilityService uses it to start
                // its update coroutine.
                gs.fact.Inject<ObjectVisibilityService>(new ObjectVisibilityService(ugs));
                gs.fact.Inject<WorldTerrainPatchManager>(new WorldTerrainPatchManager(ugs));
                gs.fact.Inject<WorldStaticObjectManager>(new WorldStaticObjectManager(ugs));
            }
            gs.fact.Inject<IClientConnectorService>(new GenrpgClientConnectorService());
        }

        IList<string> layers = GetSetupLayers();
        if(layers != null && layers.Count > 0)
        {
            // Cameras get depths 20, 40 and so on, so each later layer draws above the earlier
            // ones.
            int depth = 20;
            int depthSpace = 20;

            for (int i = 0; i < layers.Count; i++)
            {
                string name = layers[i];
                // Layer names are the setup name plus "Layer", for example TutorialLayer.
                int layer = LayerMask.NameToLayer(name + "Layer");

                GameObject go = new GameObject();
                go.transform.position = Vector3.zero;
                go.name = name + "Cont";
                go.layer = layer;

                GameObject camObj = new GameObject();
                camObj.name = name + "Camera";
                camObj.transform.position = new Vector3(0, 0, -10);
                camObj.layer = layer;
                Camera cam = camObj.AddComponent<Camera>();
                // Clearing only depth lets this camera draw over lower-depth cameras without
                // erasing them.
                cam.clearFlags = CameraClearFlags.Depth;
                cam.allowMSAA = false;
                cam.allowHDR = false;
                cam.useOcclusionCulling = false;
                cam.depth = depth;
                depth += depthSpace;
                // The mask limits the camera to its own layer.
                cam.cullingMask = 1 << layer;
            }
        }

        SetupObjectLayers(gs);
        SetupOrthoCameras(gs);
        
    }

    /// <summary>
    /// Makes sure Monster, Projectile and Item each have a Pool and a Root object, creating any
    /// missing one on the matching layer. Objects that already exist keep their layer.
    /// </summary>
    public void SetupObjectLayers(GameState gs)
    {
        string[] names = new string[] { "Monster", "Projectile", "Item" };
        
        for(int i = 0; i < names.Length; i++)
        {
            string name = names[i];
            
            GameObject goPool = GameObjectUtils.FindSingleton(name + "Pool");
            if (goPool == null)
            {
                goPool = new GameObject();
                goPool.name = name + "Pool";
                goPool.layer = LayerMask.NameToLayer(name + "Layer");
                
            }

            GameObject goRoot = GameObjectUtils.FindSingleton(name + "Root");
            if (goRoot == null)
            {
                goRoot = new GameObject();
                goRoot.name = name + "Root";
                goRoot.layer = LayerMask.NameToLayer(name + "Layer");

            
            }
        }
    }


    public override void SetupOrthoCameras(GameState gs)
    {
        SetupOrthoCamera(gs, "Tutorial");
        SetupOrthoCamera(gs, "Message");
    }

    public override void SetupAfterUI(GameState gs)
    {
        // Setting FadeTime to zero makes screen fades instant.
        ScreenService<GameObject>.FadeTime = 0;
        ReorderCameras(gs);


        ClearDataZoneGen zgen = new ClearDataZoneGen();
        // gs.zd is set before Generate so the generator has fresh zone data to fill.
        gs.zd = new ZoneGenData();
        zgen.Generate(gs);


        
        
    }

    /// <summary>
    /// Two separate chains result: UIRootHUD, MinimapCamera, TutorialCamera and UIRootTutorial,
    /// then UIRootAchievementPopup, UIRootLoading and MessageCamera.
    /// </summary>
    public override void ReorderCameras(GameState gs)
    {
        
        PlaceCameraAfter("MinimapCamera", "UIRootHUD");
        PlaceCameraAfter("TutorialCamera", "MinimapCamera");
        PlaceCameraAfter("UIRootTutorial", "TutorialCamera");
        PlaceCameraAfter("UIRootLoading", "UIRootAchievementPopup");
        PlaceCameraAfter("MessageCamera", "UIRootLoading");
    }
}

/*
 * Toggles screens with single keys. Each frame, once a zone and world exist and no zone is being
 * generated, it checks every mapped key pressed this frame. A press does nothing while a login,
 * sign-up or loading screen is shown. Otherwise the mapped screen is shown when no screen at all
 * is shown, and RemoveScreen is called for it in every other case.
 */
using System.Collections.Generic;
using Domain;
using Services;
using UnityEngine;

public class ScreenHotkeyToggle : BaseBehaviour
{
    private IScreenService ss;

    // KeyCode→ScreenName mapping. Add new entries to extend.
    private IDictionary<int, string> keyMap = new Dictionary<int, string>();

    // Use this for initialization
    void Start()
    {
        // Keys are stored as ints and cast back to KeyCode in Update; values are screen names
        // passed to the screen service and, prefixed with UIRoot, matched against open screen
        // objects.
        keyMap[(int)KeyCode.M] = "WorldMap";
        keyMap[(int)KeyCode.N] = "ZoneMap";
    }

    // Update is called once per frame
    void Update()
    {
        if (gs.fact != null)
        {
            ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
            if (ccs != null && ccs.HaveCommands())
            {
            }
        }
        if (gs.zone == null || gs.world == null || UnityZoneGenService.GeneratingZone)
            return;

        // Process any new keystrokes
        if (keyMap == null) return;

        // The screen service is fetched from gs.fact on the first frame it can be, then kept for
        // later frames.
        if (ss == null)
        {
            if (gs.fact != null)
                ss = gs.fact.GetInstance<IScreenService>();
            if (ss == null) return;
        }
        // Taken once per frame, before any key is handled; its count decides between showing and
        // removing.
        IList<object> shownScreens = ss.GetShownScreens(gs);

        foreach (int keyCode in keyMap.Keys)
        {
            if (Input.GetKeyDown((KeyCode)keyCode))
            {
                IList<object> activeScreens = ss.GetShownScreens(gs);
                foreach (var s in activeScreens)
                {
                    var screenView = s as ScreenStackItem<GameObject>;
                    if(screenView == null) continue;
                    GameObject activeScreen = screenView.Screen;
                    if (activeScreen == null) continue;
                    // The return ends the whole Update, so no other mapped key is handled this
                    // frame either.
                    if (activeScreen.name == "UIRootLogin" || activeScreen.name == "UIRootSignUp" || activeScreen.name == "UIRootLoading")
                    {
                        // don't even allow opening if login/loading screen is showing
                        return;
                    }

                }
                // check if this screen is already open:
                bool thisScreenOpen = false;
                foreach (var s in activeScreens)
                {
                    var screenView = s as ScreenStackItem<GameObject>;
                    if (screenView == null) continue;
                    GameObject activeScreen = screenView.Screen;
                    if (activeScreen == null) continue;
                    // An open screen's object is named UIRoot plus the screen name, so M looks for
                    // UIRootWorldMap.
                    if (activeScreen.name == ("UIRoot" + keyMap[keyCode]))
                    {
                        thisScreenOpen = true;
                        break;
                    }
                }

                // Both must hold to open: pressing N while WorldMap is shown goes to RemoveScreen
                // for ZoneMap, not ShowScreen.
                if (!thisScreenOpen && shownScreens.Count == 0)
                {
                    ss.ShowScreen(gs, keyMap[keyCode], true, null);
                }
                else
                {
                    ss.RemoveScreen(gs, keyMap[keyCode], true);
                }
            }
        }
    }
}

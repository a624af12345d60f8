/*
 * Base class for the client's behaviours that gives each one lazy access to a single
 * UnityGameState and a shared click pipeline. OnClick ignores clicks while the loading screen is
 * up and plays an error sound when the tutorial service refuses the button. Otherwise it plays the
 * button sound, runs the subclass's InnerOnClick and reports the click to the tutorial service, in
 * that order.
 */
using UnityEngine;
using System.Collections;
using Services;
using Domain;

public class BaseBehaviour : MonoBehaviour {
    public static string ErrorString = string.Empty;
    /// <summary>
    /// Static, so every BaseBehaviour shares one game state; the first gs access creates it and
    /// also stores it in Domain.GameState.GS.
    /// </summary>
    static UnityGameState _gs;
    IScreenService _ss;
    ITutorialService _ts;

    public UnityGameState gs {
        get {
            if (_gs == null) {
                _gs = new UnityGameState();
                Domain.GameState.GS = _gs;
            }
            return _gs;
        }
        // Assignments are ignored; the shared state can only come from the lazy getter.
        set { }
    }

    public virtual void OnClick() {
        GameObject go = transform.gameObject;
        if (go == null || go.name == null) {
            return;
        }

        if (gs.fact == null) {
            return;
        }

        IAudioService aas = gs.fact.GetInstance<IAudioService>();

        // Check if loading
        if (showingLoadingScreen()) {
            return;
        }

        // Check if ok to click
        if (!canClick(go.name)) {
            aas.PlaySound(gs, "ErrorClick", 1, 1f);
            return;
        }

        // Play The Button Sound!
        aas.PlaySound(gs, "ButtonClick");

        // Call the click
        InnerOnClick(go.name);

        // Tutorial check
        OnClick(go.name);
    }

    /// <summary>
    /// Subclass hook, called with the clicked object's name only after the loading and tutorial
    /// checks pass.
    /// </summary>
    protected virtual void InnerOnClick(string nm) { }

    private bool showingLoadingScreen() {
        if (_ss == null) {
            _ss = gs.fact.GetInstance<IScreenService>();
        }
        // Check if loading
        System.Collections.Generic.IList<object> shownNames = _ss.GetShownScreens(gs);
        if (shownNames != null) {
            for (int i = 0; i < shownNames.Count; i++) {
                ScreenStackItem<UnityEngine.GameObject> item = shownNames[i] as ScreenStackItem<UnityEngine.GameObject>;
                // A screen whose object is named UIRootLoading anywhere in the shown stack counts
                // as loading.
                if (item != null && item.Screen != null && item.Screen.name == "UIRootLoading") {
                    return true;
                }
            }
        }
        return false;
    }

    private bool canClick(string nm) {
        if (gs.fact == null) {
            return true;
        }

        // Check if loading
        if (showingLoadingScreen()) {
            return false;
        }

        if (_ts == null) {
            _ts = gs.fact.GetInstance<ITutorialService>();
        }

        // Check with tutorial manager
        return _ts.CanClickButton(gs, nm);
    }

    private void OnClick(string nm) {
        if (gs.fact == null) {
            return;
        }

        // Tutorial check
        if (_ts == null) {
            _ts = gs.fact.GetInstance<ITutorialService>();
        }

        _ts.OnClickButton(gs, nm);
    }
}

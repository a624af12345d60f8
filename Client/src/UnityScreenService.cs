#region

using System;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Services;
using UnityEngine;

#endregion

/// <summary>
/// NGUI-backed screen service. Screens are found as the singletons "UIRoot" + name.
/// </summary>
public class UnityScreenService : ScreenService<GameObject>
{
  private GameState _gs;

  /// <summary>
  /// Only the first state passed is kept. Fade callbacks use it because the tweener gives no state.
  /// </summary>
  private void SetGS(GameState gs)
  {
    if (_gs == null)
    {
      _gs = gs;
    }
  }

  #region Constructors

  public UnityScreenService()
  {
  }

  #endregion
  #region Methods
  #region Non-Trivial Methods

  /// <summary>
  /// Get the list of screen names that should NOT be put on the screens stack and should NOT be closed with close all screens.
  /// </summary>
  /// <returns>
  /// List of screen names
  /// </returns>
  public override IList<string> GetNonScreenUIList(GameState gs)
  {
    var names = new List<string>();

    names.Add("HUD");
    names.Add("Game");
    names.Add("Tutorial");
    names.Add("AchievementPopup");

    return names;
  }

  public override bool IsAdScreen(GameState gs, string name)
  {
    if (string.IsNullOrEmpty(name))
    {
      return false;
    }

    // The "UIRoot" prefix is stripped, so both "UIRootLogin" and "Login" match the list below.
    name = name.Replace("UIRoot", string.Empty);

    //not for most screens that are not ads
    if (name == "Login" || name == "SignUp" ||
        name == "MainMenu" || name == "Tutorial" ||
        name == "Loading" || name == "EndGameSocial" || name == "PrivacyPolicy")
    {
      return false;
    }

    return true;
  }
    
  /// <summary>
  /// In the specified screen (window) name find the checkbox name and get the current checked value. 
  /// Do not change the checkbox value in this method.
  ///   If screen name or checkbox name is null then return false.
  ///   If screen not found then return false.
  ///   If checkbox not found then return false.
  ///   Return the current value of the checkbox found in the screen specified.
  /// </summary>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Screen (window) name to look at.</param>
  /// <param name='checkBoxName'>Checkbox name.</param>
  public override bool IsChecked(GameState gs, string screenName, string checkBoxName)
  {
    if (string.IsNullOrEmpty(screenName) || string.IsNullOrEmpty(checkBoxName))
    {
      return false;
    }

    var scrn = GetScreen(gs, screenName) as GameObject;
    if (scrn == null)
    {
      return false;
    }

    var chk = scrn.GetComponentNamed<UICheckbox>(checkBoxName);
    if (chk == null)
    {
      return false;
    }

    // This is the checkbox's current state; the method never changes it.
    return chk.isChecked;
  }

  /// <summary>
  /// In the specified screen (window) name find the checkbox name and set the checked value to the value specified.
  /// Do not check the current checked state, just set its checked state unconditionally.
  ///   If screen name or checkbox name is null then return.
  ///   If screen not found then return.
  ///   If checkbox not found then return.
  ///   Set the checked value to the value specified.
  /// </summary>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Name of the screen (window).</param>
  /// <param name='checkBoxName'>Checkbox name.</param>
  /// <param name="value">Boolean value to set.</param>
  public override void SetChecked(GameState gs, string screenName, string checkBoxName, bool value)
  {
    if (string.IsNullOrEmpty(screenName) || string.IsNullOrEmpty(checkBoxName))
    {
      return;
    }

    var scrn = GetScreen(gs, screenName) as GameObject;
    if (scrn == null)
    {
      return;
    }

    var chk = scrn.GetComponentNamed<UICheckbox>(checkBoxName);
    if (chk == null)
    {
      return;
    }

    chk.isChecked = value;
  }
    
  /// <summary>
  /// Gets the list of screen names to not close if the game is switching games and must get rid of all screens.
  /// </summary>
  /// <returns>
  /// The names to not close.
  /// </returns>
  /// <param name='gs'>Game state info.</param>
  public override IList<string> GetNeverRemoveList(GameState gs)
  {
    var names = new List<string>();

    return names;
  }

  /// <summary>
  /// Looks at all the localizable ui components and replaces values if it finds a translate for them.
  /// </summary>
  /// <param name='gs'>Game state info.</param>
  public override void LocalizeUI(GameState gs)
  {
    if (gs == null || gs.data == null || gs.data.Locals == null || gs.fact == null)
    {
      return;
    }

    // Only labels under the "AllUI" singleton are translated.
    var go = GameObjectUtils.FindSingleton("AllUI");
    if (go == null)
    {
      return;
    }

    IList<UILabel> labels = GameObjectUtils.GetComponents<UILabel>(go);
    if (labels == null)
    {
      return;
    }

    var tserv = gs.fact.GetInstance<ILocalizationService>();
    foreach (UILabel lab in labels)
    {
      var strVal = tserv.SimpleTranslate(gs, lab.text);
      // An empty translation keeps the original label text.
      if (string.IsNullOrEmpty(strVal))
      {
        continue;
      }

      if ((strVal != lab.text))
      {
        lab.text = strVal;
      }
    }
  }

  /// <summary>
  /// Sets the text.
  /// </summary>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Name of the screen.</param>
  /// <param name='fieldName'>Name of the field.</param>
  /// <param name='text'>Text.</param>
  public override void SetText(GameState gs, string screenName, string fieldName, string text, params string[] args)
  {
    var scrn = FindObjectByName(gs, screenName);
    if (scrn == null)
    {
      return;
    }

    var panel = scrn.GetComponentNamed<UILabel>(fieldName);
    if (panel == null)
    {
      return;
    }

    // Empty text is set without translation, but the label is still resized.
    if (string.IsNullOrEmpty(text))
    {
      panel.text = text;
      panel.MakePixelPerfect();
      return;
    }

    var txt = text;
    if (gs != null && gs.fact != null)
    {
      var tserv = gs.fact.GetInstance<ILocalizationService>();
      txt = tserv.FullTranslate(gs, text, args);
    }

    panel.text = txt;
    panel.MakePixelPerfect();
  }
    
  /// <summary>
  /// Gets the text value for specified screen and field.
  /// </summary>
  /// <returns>The text.</returns>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Name of the screen.</param>
  /// <param name='fieldName'>Name of the field.</param>
  public override string GetText(GameState gs, string screenName, string fieldName)
  {
    var scrn = FindObjectByName(gs, screenName);
    if (scrn == null)
    {
      return string.Empty;
    }

    var go1 = scrn.FindChild(fieldName);
    if (go1 == null)
    {
      return string.Empty;
    }

    // The input's prompt text is read so it can be told apart from real input.
    var input = go1.GetComponentNamed<UIInput>(fieldName);
    var initialText = string.Empty;
    if (input != null)
    {
      initialText = input.InitialText;
    }

    //this should fix a problem in getting values from field because label prompt text, 
    //then looks like a valid result.
    var panel = scrn.GetComponentNamed<UILabel>(fieldName);
    if (panel == null)
    {
      return string.Empty;
    }

    // Text equal to the prompt counts as empty. An input whose real value equals its prompt also
    // reads as empty.
    if (panel.text == initialText)
    {
      //this is caused when a ui input label is set to its initial text which equals a blank
      //while it is filled this is a prompt
      return string.Empty;
    }

    return panel.text;
  }

  /// <summary>
  /// Sets the child active in the screen.
  /// </summary>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Name of the screen containing the game object to activate.</param>
  /// <param name='childName'>Name of the child object to activate.</param>
  /// <param name='active'>True if to activate the object.</param>
  public override void SetChildActive(GameState gs, string screenName, string childName, bool active)
  {
    var scrn = FindObjectByName(gs, screenName);
    if (scrn == null)
    {
      return;
    }

    var go = scrn.FindChild(childName);
    if (go == null)
    {
      return;
    }
        
    go.SetActive(active);
  }

  /// <summary>
  /// Gets the bool value of the value in the screen. First gets text then attempts to parse a bool.
  /// </summary>
  /// <returns>The bool value.</returns>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Name of the screen.</param>
  /// <param name='fieldName'>Name of the field.</param>
  public override bool GetBool(GameState gs, string screenName, string fieldName)
  {
    var res = false;
    // If parsing fails, the result stays false. TryParse also writes its default on failure.
    bool.TryParse(GetText(gs, screenName, fieldName), out res);
    return res;
  }

  /// <summary>
  /// Gets the int value of the value in the screen. First gets text then attempts to parse an int.
  /// </summary>
  /// <returns>The text as an int if possible, zero if not.</returns>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Name of the screen.</param>
  /// <param name='fieldName'>Name of the field.</param>
  public override int GetInt(GameState gs, string screenName, string fieldName)
  {
    var res = 0;
    // Text that is missing or cannot be parsed gives 0, so a real 0 cannot be told apart from a
    // failure. The same holds for the long, float and double getters.
    int.TryParse(GetText(gs, screenName, fieldName), out res);
    return res;
  }

  /// <summary>
  /// Gets the long value of the value in the screen. First gets text then attempts to parse a long.
  /// </summary>
  /// <returns>The long value from the screen.</returns>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Name of the screen.</param>
  /// <param name='fieldName'>Name of the field.</param>
  public override long GetLong(GameState gs, string screenName, string fieldName)
  {
    long res = 0;
    long.TryParse(GetText(gs, screenName, fieldName), out res);
    return res;
  }
    
  /// <summary>
  /// Gets the float value of the value in the screen. First gets text then attempts to parse a float.
  /// </summary>
  /// <returns>The float value from the screen.</returns>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Screen name.</param>
  /// <param name='fieldName'>Field name.</param>
  public override float GetFloat(GameState gs, string screenName, string fieldName)
  {
    float res = 0;
    float.TryParse(GetText(gs, screenName, fieldName), out res);
    return res;
  }

  /// <summary>
  /// Gets the double value of the value in the screen. First gets text then attempts to parse a double.
  /// </summary>
  /// <returns>The double value from the screen.</returns>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screenName'>Screen name.</param>
  /// <param name='fieldName'>Field name.</param>
  public override double GetDouble(GameState gs, string screenName, string fieldName)
  {
    double res = 0;
    double.TryParse(GetText(gs, screenName, fieldName), out res);
    return res;
  }
    
  /// <summary>
  /// Shows the screen data.
  /// </summary>
  /// <param name='gs'>Game state info.</param>
  /// <param name='screen'>Screen.</param>
  /// <param name='data'>Screen data.</param>
  protected override void InnerShowScreenData(GameState gs, GameObject screen, object data)
  {
    if (gs == null || screen == null)
    {
      return;
    }

    // Handlers get the data before the panels refresh, so the refresh shows the new values.
    var screenHandlers = screen.GetComponentsInChildren<ScreenHandler>();
    if (screenHandlers != null)
    {
      foreach (var handler in screenHandlers)
      {
        handler.ShowData(data);
      }
    }

    var panels = screen.GetComponentsInChildren<UIPanel>();
    foreach (var panel in panels)
    {
      panel.Refresh();
    }

    // The banner state follows the screen just shown.
    ShowAd(gs, screen);
  }

  public override void OnRemoveAllScreens(GameState gs)
  {
    // Reads gs.fact without checking gs, so a null state throws. Otherwise the method does
    // nothing.
    if (gs.fact == null)
    {
      return;
    }
  }

  #endregion
  #region Trivial Methods

  /// <summary>
  /// Sets showing property of the GO.
  /// </summary>
  /// <param name='gs'>Game state info.</param>
  /// <param name='obj'>Gameobject representing the screen.</param>
  /// <param name='val'>True to show, false to hide.</param>
  protected override void SetShowing(GameState gs, GameObject obj, bool val)
  {
    SetGS(gs);

    if (obj == null)
    {
      return;
    }

    // Showing resets every panel's alpha to 1, which undoes an earlier fade-out that left it at 0.
    NGUITools.SetActive(obj, val);
    if (val)
    {
      var panels = GameObjectUtils.GetComponents<UIPanel>(obj);
      if (panels != null)
      {
        foreach (var panel in panels)
        {
          panel.alpha = 1;
        }
      }
    }

    var us = gs as UnityGameState;
    if (us != null)
    {
      // The ad check runs as a coroutine only when the state is a UnityGameState; otherwise it is
      // skipped.
      us.StartCoroutine(HideAd(gs));
    }
  }

  public IEnumerator HideAd(GameState gs)
  {
    // Waits one frame so the screen stack holds the change before the top screen is checked.
    yield return 1;
    var slist = GetShownScreens(gs);
    var haveAdScreenOnTop = false;
    if (slist != null && slist.Count > 0)
    {
      var ssi = slist[slist.Count - 1] as ScreenStackItem<GameObject>;
      if (ssi == null)
      {
        // If the top entry is not a GameObject stack item, the coroutine ends without hiding the
        // banner.
        yield break;
      }

      var go = ssi.Screen;
      if (go != null && IsAdScreen(gs, go.name))
      {
        haveAdScreenOnTop = true;
      }
    }

    if (!haveAdScreenOnTop)
    {
      HideBannerAd(gs);
    }
  }

  /// <summary>
  /// Returns the GO for the specified screen name in the scene if any.
  /// </summary>
  /// <returns>Game object representing the screen.</returns>
  /// <param name='gs'>Game state info.</param>
  /// <param name='name'>Name of the screen to look for as rooted from "Assets/Resources/UIRoot.prefab".</param>
  protected override GameObject FindObjectByName(GameState gs, string name)
  {
    SetGS(gs);

    if (string.IsNullOrEmpty(name))
    {
      return null;
    }

    return GameObjectUtils.FindSingleton("UIRoot" + name);
  }

  /// <summary>
  /// Gets the name of the object as it will be kept in the lookup dictionary by ScreenService.
  /// </summary>
  /// <returns>Name of the screen representing the object in the dictionary.</returns>
  /// <param name='gs'>Game state info.</param>
  /// <param name='obj'>Screen representing object to look at.</param>
  protected override string GetObjectName(GameState gs, GameObject obj)
  {
    SetGS(gs);

    if (obj == null)
    {
      return string.Empty;
    }

    return obj.name;
  }

  //for fade outs an ins, see: http://forum.unity3d.com/threads/atempt-to-implement-fadegui.78038/#post-1276369

  protected override void FadeOut(GameState gs, GameObject obj)
  {
    SetGS(gs);

    if (obj == null)
    {
      return;
    }

    // The screen is hidden only when the tween finishes, in onFinishFadeOut.
    var tween = UITweener.Begin<TweenAlpha>(obj, FadeTime);
    tween.onFinished = onFinishFadeOut;
    tween.@from = 1.0f;
    tween.to = 0.0f;
  }

  protected virtual void onFinishFadeOut(UITweener tween)
  {
    if (tween.gameObject != null)
    {
      // Uses the cached state because the tweener callback carries none.
      SetShowing(_gs, tween.gameObject, false);
    }
  }

  protected override void FadeIn(GameState gs, GameObject obj)
  {
    SetGS(gs);

    if (obj == null)
    {
      return;
    }

    // The screen is activated with alpha forced to 1, then the tween immediately starts from 0.
    SetShowing(gs, obj, true);
    var tween = UITweener.Begin<TweenAlpha>(obj, FadeTime);
    tween.onFinished = onFinishFadeIn;
    tween.@from = 0.0f;
    tween.to = 1.0f;
  }

  protected virtual void onFinishFadeIn(UITweener tween)
  {
  }

  #endregion
  #endregion
  #region Ad Logic

  private void ShowAd(GameState gs, GameObject screen)
  {
    if (screen == null)
    {
      return;
    }

    if (!IsAdScreen(gs, screen.name))
    {
      HideBannerAd(gs);
      return;
    }

    ShowBannerAd(gs);
  }

  private void HideBannerAd(GameState gs)
  {
    // With showAds false, the body never runs and the banner flags never change.
    var showAds = false; //this feature is not supported in Unity
    if (showAds)
    {
      try
      {
        if (!CreatedBannerAd)
        {
          return;
        }

        if (!ShowingBannerAd)
        {
          return;
        }

        ShowingBannerAd = false;
      }
      catch (Exception ex)
      {
        LocalTrace.TraceException(ex, "UnityScreenService.HideBannerAd");
      }
    }
  }

  private void ShowBannerAd(GameState gs)
  {
    var showAds = false;
      
    if (showAds)
    {
      try
      {
        if (ShowingBannerAd)
        {
          return;
        }

        if (gs.settings == null)
        {
          return;
        }

        // The banner is allowed only when Env is "Live".
        if (gs.settings.Find("Env") != "Live")
        {
          return;
        }

        ShowingBannerAd = true;

      }
      catch (Exception ex)
      {
        LocalTrace.TraceException(ex, "UnityScreenService.ShowBannerAd");
      }
    }
  }

  //Ad event handlers.
  public void HandleReceivedAd()
  {
    Debug.Log("Received Ad");
  }

  public void HandleFailedToReceiveAd(string message)
  {
    Debug.Log(message);
  }

  public void HandleShowingOverlay()
  {
    Debug.Log("HandleShowingOverlay event received");
  }

  public void HandleDismissedOverlay()
  {
    Debug.Log("HandleDismissedOverlay event received");
  }

  public void HandleLeavingApplication()
  {
    Debug.Log("HandleLeavingApplication event received");
  }


  #endregion
  #region Fields

  private bool CreatedBannerAd;
  private bool ShowingBannerAd;

  /// <summary>
  /// Force to show loading screen for testing in editor
  /// </summary>
  public static Boolean ForceShowLoadingScreen = false;

  #endregion
}

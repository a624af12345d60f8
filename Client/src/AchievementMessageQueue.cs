/*
 * Shows queued achievement popups one at a time. ShowAchievement adds an achievement unless one
 * with the same Id is still waiting. ShowNextMessage starts the ShowAchievementReal coroutine only
 * while nothing is current. The coroutine fades the popup in, requests the icon, sets the texts,
 * plays a sound, waits and then fades out. The fade-out callback hides the popup and pulls the
 * next item, so the queue moves on one fade cycle at a time, and _currIconName ties each
 * asynchronous icon download to the popup that asked for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Domain;
using Services;

public class AchievementMessageQueue : BaseBehaviour {
    private GameObject _messageCont;
    private AchievementType _currentAchievement;
    /// <summary>
    /// Pending achievements in arrival order; the one on screen is taken out of this list and held
    /// in _currentAchievement instead.
    /// </summary>
    private IList<AchievementType> queue = new List<AchievementType>();
    private float DelaySeconds = 3.0f;
    private string _currIconName = string.Empty;
    private float FadeTime = 0.3f;

    protected void Start() {
        ClearAchievements();
    }


    public void ClearAchievements() {
        _currentAchievement = null;
        ShowUI(false);
        queue = new List<AchievementType>();
    }

    public AchievementType GetCurrentAchievement() {
        return _currentAchievement;
    }

    public void ShowAchievement(object obj) {
        // Check for the clear command
        if (obj != null && obj.ToString().ToLower().IndexOf("clear") >= 0) {
            // Any argument whose text contains "clear" in any letter case empties the queue and
            // hides the popup instead of being queued.
            ClearAchievements();
            return;
        }

        // Parse the rest
        AchievementType achieve = obj as AchievementType;
        if (achieve == null) {
            return;
        }

        if (queue == null) {
            queue = new List<AchievementType>();
        }

        // Check if already in there, ignore if so
        foreach (AchievementType at in queue) {
            // Only waiting items are compared, so an achievement with the same Id as the one on
            // screen is queued again.
            if (at.Id == achieve.Id) {
                return;
            }
        }

        queue.Add(achieve);
        ShowNextMessage();
    }

    private void GetMessageCont() {
        if (_messageCont == null) {
            _messageCont = GameObjectUtils.FindSingleton("UIRootAchievementPopup");
        }
    }

    private void ShowUI(bool visible) {
        GetMessageCont();

        if (_messageCont != null) {
            _messageCont.SetActive(visible);
        }

        if (!visible) {
            _currIconName = string.Empty;
        }
    }

    private void ShowNextMessage() {
        // Returns while a popup is current; the fade-out callback calls this again, and that is
        // what drains the queue.
        if (_currentAchievement != null || queue.Count < 1) {
            return;
        }

        // Get the next one
        _currentAchievement = queue[0];
        queue.RemoveAt(0);

        StartCoroutine(ShowAchievementReal());
    }

    private IEnumerator ShowAchievementReal() {
        if (_currentAchievement == null) {
            ShowNextMessage();
            yield break;
        }

        // Fade in text
        FadeIn();

        // Load the graphic
        Domain.IArtService ias = gs.fact.GetInstance<Domain.IArtService>();
        _currIconName = _currentAchievement.GetIconUrl(gs.settings);
        ias.GetHttpFile(gs, _currIconName, OnDownloadIcon, null);

        // Set text
        Domain.IScreenService ss = gs.fact.GetInstance<Domain.IScreenService>();
        ss.SetText(gs, "AchievementPopup", "Name", _currentAchievement.Name);
        ss.SetText(gs, "AchievementPopup", "Desc", _currentAchievement.Description);

        // Make Sound
        Services.IAudioService aas = gs.fact.GetInstance<Services.IAudioService>();
        aas.PlaySound(gs, "Win2");

        // Delay
        yield return new WaitForSeconds(DelaySeconds);

        // Clearing here, before the fade-out finishes, lets a ShowAchievement call made during the
        // fade start the next item straight away.
        _currentAchievement = null;

        FadeOut();

        yield break;
    }

    private void OnDownloadIcon(GameState gs, string url, object obj, object data = null) {
        Texture tex = obj as Texture;
        // Ignores a download whose url is no longer the current icon; ShowUI(false) empties
        // _currIconName, so an icon that arrives after the popup hides is dropped.
        if (tex == null || url != _currIconName) {
            return;
        }

        UITexture img = GameObjectUtils.GetComponentNamed<UITexture>(_messageCont, "Image");
        if (img == null) {
            return;
        }

        img.mainTexture = tex;
        // Adjust scale
        img.MakePixelPerfect();
    }

    protected void FadeOut() {
        GetMessageCont();
        // Without the container no tween runs and onFinishFadeOut is never called, so queued items
        // wait for the next ShowAchievement call.
        if (_messageCont == null) {
            return;
        }

        TweenAlpha ta = UITweener.Begin<TweenAlpha>(_messageCont, FadeTime);
        ta.onFinished = onFinishFadeOut;
        ta.from = 1.0f;
        ta.to = 0.0f;
    }

    protected virtual void onFinishFadeOut(UITweener tw) {
        ShowUI(false);
        ShowNextMessage();
    }

    protected void FadeIn() {
        GetMessageCont();
        if (_messageCont == null) {
            return;
        }

        TweenAlpha ta = UITweener.Begin<TweenAlpha>(_messageCont, FadeTime);
        // The container is switched on after the tween is created, and from and to are then set
        // explicitly so the fade starts at alpha 0.
        ShowUI(true);
        ta.onFinished = onFinishFadeIn;
        ta.from = 0.0f;
        ta.to = 1.0f;
    }

    protected virtual void onFinishFadeIn(UITweener tw) {
    }
}

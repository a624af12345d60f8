/*
 * Routes overlay messages into the chat log window. Each call looks up the UIRootChatLog object
 * and its RpgChatWindowHandler, caches them once found, and does nothing while either is missing.
 * The text "clearmessages", in any case, empties the log; other text is appended with a newline.
 */
using UnityEngine;
using System;
using Domain;
using Domain.Rpg;
using Services;

public class RpgOverlayMessageQueue : OverlayMessageQueue
{
    GameObject logScreen = null;
    RpgChatWindowHandler handler = null;

    public override void AddMessage(GameState gs, string txt, string type = "")
    {
        GetHandler();
        if (handler == null) return;
        // txt must not be null, since ToLower is called on it.
        if (txt.ToLower() == "clearmessages")
        {
            handler.SetChatText(string.Empty);
        }
        else
        {
            handler.AddChatText(txt + "\n");
        }
    }

    public override void ClearMessages()
    {
        GetHandler();
        if (handler == null) return;
        handler.SetChatText(string.Empty);
    }

    private void GetHandler()
    {
        if (logScreen == null)
        {
            logScreen = GameObjectUtils.FindSingleton("UIRootChatLog");
            if (logScreen == null) return;
        }

        if (handler == null)
        {
            handler = logScreen.GetComponent<RpgChatWindowHandler>();
        }
    }
}

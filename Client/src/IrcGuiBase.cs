/*
 * Base for the IRC windows: lazily loads the IrcSkin resource and keeps channel and private chat
 * histories in PlayerPrefs under "msgs" or "pmsgs" plus the GameObject name.
 */
using System;
using Domain;
using IrcClasses;
using UnityEngine;


public class IrcGuiBase : MonoBehaviour
{
    public GUISkin skin
    {
        get
        {
            if(Skin == null)
            {
                Skin = (GUISkin)Resources.Load("IrcSkin");
            }
            return Skin;
        }
    }
    private GUISkin Skin;
    public string Msgs
    {
        get
        {
            if(msgs == null)
            {
                // PlayerPrefs returns an empty string for a missing key, so the store is read once
                // and then cached.
                msgs = PlayerPrefs.GetString("msgs" + name);
            }
            return msgs;
        }
        set
        {
            msgs = value;
            // Keeps only the last 5000 characters before saving, e.g. a 5200-character log drops
            // its first 200.
            msgs = msgs.Substring(Math.Max(0, msgs.Length - 5000));
            PlayerPrefs.SetString("msgs" + name, msgs);

        }
    }
    private string msgs;

    public string PMsgs
    {
        get
        {
            if(pmsgs == null)
            {
                pmsgs = PlayerPrefs.GetString("pmsgs" + name);
            }
            return pmsgs;
        }
        set
        {
            pmsgs = value;
            pmsgs = pmsgs.Substring(Math.Max(0, pmsgs.Length - 5000));
            PlayerPrefs.SetString("pmsgs" + name, pmsgs);

        }

    }
    private string pmsgs;

    #region variables
    protected int id;
    internal string Input = string.Empty;
    #endregion
}

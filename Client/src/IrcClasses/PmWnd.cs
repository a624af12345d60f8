/*
 * An IMGUI window for a private conversation with one nick. It shows the PMsgs history from
 * IrcGuiBase, sends the input through ircProtocol.SendIrcPrivateMessage and clears the field, and
 * destroys its GameObject on Close.
 */
using System;
using Domain;
using IrcClasses;
using UnityEngine;


namespace IrcClasses
{
    public class PmWnd : IrcGuiBase
    {

        public Irc ircProtocol;
        public string nick;

        public Rect closeButton = new Rect(280, -2, 60, 17);
        public Rect msgRect = new Rect(10, 22, 320, 188);
        public Rect inputRect = new Rect(5, 219, 254, 20);
        public Rect buttonRect = new Rect(270, 217, 59, 22);
        public Rect wndRect = new Rect(186, 7, 338, 250);

        public void Awake()
        {
            // Random.Range with int bounds excludes the upper one, so ids run 0 to 9998; the
            // window opens somewhere in the top-left quarter of the screen.
            id = UnityEngine.Random.Range(0, 9999);
            wndRect = new Rect(UnityEngine.Random.Range(0, Screen.width / 2), UnityEngine.Random.Range(0, Screen.height / 2), wndRect.width, wndRect.height);
        }

        private bool onfront;
        public void OnGUI()
        {
            wndRect = GUI.Window(id, wndRect, Draw, nick);
            if(!onfront)
            {
                // Only on the first OnGUI, so a new window opens in front with focus.
                GUI.BringWindowToFront(id);
                GUI.FocusWindow(id);
                onfront = true;
            }

        }

        public void Draw(int id)
        {
            var msgHeight = new Rect(0, 0, msgRect.width, msgRect.height);
            GUI.BeginGroup(msgRect);
            GUI.Box(msgHeight, string.Empty);
            GUI.TextArea(msgHeight, PMsgs, skin.FindStyle("msgs"));
            GUI.EndGroup();

            Input = GUI.TextField(inputRect, Input);

            if(GUI.Button(buttonRect, "Send"))
            {
                ircProtocol.SendIrcPrivateMessage(nick, Input);
                Input = string.Empty;
            }
            if(GUI.Button(closeButton, "Close"))
            {
                Destroy(gameObject);
            }
            // Called last so the buttons above get their clicks before the window takes drags.
            GUI.DragWindow();
        }

    }
}

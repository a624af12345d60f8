using Domain;
using UnityEngine;

namespace IrcClasses
{
    /// <summary>
    /// The channel chat: connects the Irc protocol for the logged-in user, keeps the channel text
    /// in Msgs and opens one PmWnd per nick that sends or receives a private message. While
    /// connected it draws the channel window: the channel text, a field and Send for a line to the
    /// channel (or a /quit, /join), and a button per nick in the channel that opens a private chat
    /// with it.
    /// </summary>
    public class IrcGui : IrcGuiBase, iIrc
    {
        public static IrcGui Instance;
        public Irc ircProtocol;

        public Rect wndRect = new Rect(5, 400, 340, 300);
        public Rect msgRect = new Rect(10, 22, 320, 200);
        public Rect inputRect = new Rect(5, 230, 254, 20);
        public Rect buttonRect = new Rect(270, 228, 59, 22);

        // Set by the reader thread once the server has welcomed the user.
        private volatile bool connected;

        public void Awake()
        {
            Instance = this;
        }

        public void Connect(GameState gs)
        {
            Disconnect();
            connected = false;
            ircProtocol = new Irc();
            ircProtocol.controller = this;
            ircProtocol.Start(gs);
        }

        public void Disconnect()
        {
            if (ircProtocol == null) return;
            ircProtocol.Dispose();
            ircProtocol = null;
        }

        public void Update()
        {
            if (ircProtocol != null) ircProtocol.Update();
        }

        public void OnMessage(string message)
        {
            Msgs = Msgs + message + "\n";
        }

        public void OnConnected()
        {
            connected = true;
        }

        public void OnPm(string user, string message)
        {
            PmWnd wnd = OpenPm(user);
            wnd.PMsgs = wnd.PMsgs + message + "\n";
        }

        /// <summary>
        /// The private chat window with the nick, opened when there is none.
        /// </summary>
        public PmWnd OpenPm(string user)
        {
            GameObject go = GameObject.Find(user);
            PmWnd wnd = go != null ? go.GetComponent<PmWnd>() : null;
            if (wnd == null)
            {
                go = new GameObject(user);
                wnd = go.AddComponent<PmWnd>();
                wnd.nick = user;
                wnd.ircProtocol = ircProtocol;
            }
            return wnd;
        }

        public void OnGUI()
        {
            if (ircProtocol == null || !connected) return;
            wndRect = GUI.Window(id, wndRect, Draw, "#" + ircProtocol.channel);
        }

        public void Draw(int id)
        {
            GUI.BeginGroup(msgRect);
            GUI.TextArea(new Rect(0, 0, msgRect.width, msgRect.height), Msgs, skin.FindStyle("msgs"));
            GUI.EndGroup();

            Input = GUI.TextField(inputRect, Input);
            if (GUI.Button(buttonRect, "Send"))
            {
                ircProtocol.SendIrcMessage(Input);
                Input = string.Empty;
            }

            // The nicks are listed under the window, the own one left out.
            float y = wndRect.height - 22;
            foreach (string nick in ircProtocol.users)
            {
                if (string.IsNullOrEmpty(nick) || nick == ircProtocol.ircNick) continue;
                if (GUI.Button(new Rect(5, y, 160, 20), nick))
                {
                    OpenPm(nick);
                }
                y += 22;
            }
            GUI.DragWindow();
        }
    }
}

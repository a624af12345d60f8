using Domain;
using UnityEngine;

namespace IrcClasses
{
    /// <summary>
    /// The channel chat: connects the Irc protocol for the logged-in user, keeps the channel text
    /// in Msgs and opens one PmWnd per nick that sends or receives a private message.
    /// </summary>
    public class IrcGui : IrcGuiBase, iIrc
    {
        public static IrcGui Instance;
        public Irc ircProtocol;

        public void Awake()
        {
            Instance = this;
        }

        public void Connect(GameState gs)
        {
            Disconnect();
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
        }

        public void OnPm(string user, string message)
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
            wnd.PMsgs = wnd.PMsgs + message + "\n";
        }
    }
}

/*
 * Runs a chat client for one IRC channel on a background thread. Start, which only acts once,
 * reads host, port and channel from the game settings, builds a nick from the user and starts
 * StartThread. That thread connects, registers and then reads server lines in a loop: it joins
 * after the first 005 reply, answers PINGs and keeps users current from names, JOIN, PART, KICK
 * and QUIT lines. Text for the controller is queued as actions under a lock and run one per Update
 * call on the caller's thread. The send methods write to the same stream from whatever thread
 * calls them.
 */
using Domain;
using System;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Collections;
using System.Threading;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace IrcClasses
{
    /// <summary>
    /// OnMessage and OnPm arrive through Irc.Update; OnConnected is invoked directly on the reader
    /// thread.
    /// </summary>
    public interface iIrc
    {
        void OnPm(string user, string message);
        void OnMessage(string message);
        void OnConnected();
    }    
    [System.Serializable]
    public class Irc : System.IDisposable
    {
        private bool Trial = true;
        [HideInInspector]
        public string user = "VHR3DClient";
        [HideInInspector]
        public string user2 = "localhost";
        [HideInInspector]
        public string about = "about";

        /// <summary>
        /// Defaults only; Start replaces host, port and channel from the settings before the thread
        /// is started.
        /// </summary>
        public string host = "irc.freenode.net";
        public int port = 6667;
        public string SOCKS5Server  = "127.0.0.1";
        public int SOCKS5Port = 1080;
        public bool enableLog;
        public bool enableSOCKS5;
        public iIrc controller;

        public string[] users { get; set; }

        private TcpClient _Socket;
        private Stream _NetworkStream;
        private StreamWriter sw;
        private StreamReader sr;
        /// <summary>
        /// Callbacks waiting for Update, filled by the reader thread and the send methods and
        /// always accessed under a lock on the queue itself.
        /// </summary>
        private Queue<System.Action> actions = new Queue<System.Action>();
        public Thread _thread;
        [HideInInspector]
        public bool success { get; set; }
        public string ircNick = "MyIrcNickName1";
        public string channel = "vhr3d";
        /// <summary>
        /// Set before any check, so even a Start that returns early blocks every later call.
        /// </summary>
        private bool started;

        public Irc()
        {
        }

        public void Start(GameState gs)
        {
            if(started)
            {
                return;
            }
            started = true;
            users = new string[0];
            if(gs == null || gs.user == null || gs.user.HasFlag(KnownFlags.NoIrcConnections) || gs.settings == null)
            {
                return;
            }
            // Setting keys are prefixed with the value of the Env setting, e.g. Env "Test" reads
            // "TestIRCHostName".
            host = gs.settings.Find(gs.settings.Find("Env") + "IRCHostName");
            port = gs.settings.FindInt(gs.settings.Find("Env") + "IRCPort");
            channel = gs.settings.Find(gs.settings.Find("Env") + "IRCChannelName");
            channel = "vhr3d";

            if(string.IsNullOrEmpty(host) || port == 0 || string.IsNullOrEmpty(channel)) { return; }

            if(string.IsNullOrEmpty(gs.user.Name) || gs.user.DatabaseId < 1) { return; }
            // e.g. name "Red Fox" with id 42 gives the nick "Red_Fox-42".
            ircNick = gs.user.Name.Replace(" ", "_") + "-" + gs.user.DatabaseId;
            
            enableSOCKS5 = false;
            _thread = new Thread(new System.Threading.ThreadStart(StartThread));
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void Connect()
        {
            OnMessage("Connecting");
            if(enableSOCKS5)
            {
                _Socket = Proxy.Socks5Connect(SOCKS5Server, SOCKS5Port, host, port);
            }
            else
            {
                _Socket = new TcpClient(host, port);
            }
            // Reader and writer wrap the one network stream; sw stays null until here, which the
            // send methods use as their not-connected test.
            _NetworkStream = _Socket.GetStream();
            sw = new StreamWriter(_NetworkStream, System.Text.Encoding.Default);
            sr = new StreamReader(_NetworkStream, System.Text.Encoding.Default);
            sw.AutoFlush = true;
        }

        /// <summary>
        /// Closing the socket ends a blocked ReadLine, and so the reader thread (a thread cannot
        /// be aborted on .NET). What the thread reports then is queued for an Update that no
        /// longer comes.
        /// </summary>
        public void Dispose()
        {
            if(_Socket != null)_Socket.Close();
        }

        public void SendIrcMessage(string s)
        {
            if(sw != null)
            {
                bool sent = false;
                Match m;
                // The patterns are not anchored, so a command counts anywhere in the text; each
                // matching one runs, and sent only keeps the text from also going to the channel.
                if((m = Regex.Match(s, @"\/ignore\s(.*)")).Success)
                {
                    OnMessage("Ignore feature coming soon, you can report "+m.Groups[1].Value+". by private messaging an Op.");
                    sent = true;
                }
                if((m = Regex.Match(s, @"\/quit")).Success)
                {
                    OnMessage("You have left chat. Type /join to rejoin.");	
                    sw.WriteLine("PART #" + channel);
                    sent = true;
                }
                if((m = Regex.Match(s, @"\/join")).Success)
                {
                    OnMessage("You have left chat. Type /join to rejoin.");
                    sw.WriteLine("JOIN #" + channel);
                    sent = true;
                }
                if(!sent)
                {
                    OnMessage(ircNick + ": " + s);
                    sw.WriteLine("PRIVMSG #" + channel + " :" + s);
                }
            }
            else
            {
                OnMessage("Not Connected");
            }
        }
        public void SendIrcPrivateMessage(string u, string s)
        {
            if(sw != null)
            {
                OnPmMessage(u, ircNick + ": " + s);
                sw.WriteLine("PRIVMSG " + u + " :" + s);
            }
            else
            {
                OnPmMessage(u, "Not Connected");
            }
        }
        private void StartThread()
        {
            try
            {
                Connect();
                // Registration sends NICK, then USER, before any line is read.
                Write(string.Format("NICK {0}", ircNick));
                Write("USER " + user + " " + user2 + " server :" + about);
                while(true)
                {
                    string s = sr.ReadLine();
                    if(enableLog)
                        Debug.Log(s);
                    // A null line means the stream ended, e.g. after Dispose closes the socket;
                    // throwing leaves the loop through the catch.
                    if(s == null || s == string.Empty)
                    {
                        throw new Exception("string is null");
                    }
                    else if(Regex.Match(s, @":.+? 005").Success && !success)
                    {
                        // The 005 reply comes once registration is accepted; only one seen while
                        // success is false joins the channel.
                        Write("JOIN #" + channel);
                        OnMessage("Welcome to VHR3D! Type /quit if you wish to leave chat. Obnoxious behavior will get you banned from chat or in game depending on the severity.\nIt is courteous to ask permission to private message another player.\n");
                        controller.OnConnected();
                        success = true;
                    }
                    // e.g. "PING :abc" is answered with "PONG :abc".
                    Match m = Regex.Match(s, @"PING \:(\w+)",RegexOptions.IgnoreCase);
                    if(m.Success)
                    {
                        Write("PONG :" + m.Groups[1]);
                    }
                    if((m = Regex.Match(s, @"\:.+? 353 .+? \:(.+)")).Success)
                    {
                        // Names reply: ":srv 353 me = #ch :@op alice bob" adds op, alice and bob;
                        // '@' is trimmed and Union drops duplicates.
                        users = users.Union(m.Groups[1].Value.Trim().Split(' ').Select(a => a.Trim('@'))).ToArray();

                        success = true;
                    }
                    // Tried before the general PRIVMSG pattern, which would also match: ":bob!u@h
                    // PRIVMSG Red_Fox-42 :hi" gives OnPm("bob", "bob: hi").
                    if((m = Regex.Match(s, @"\:(.+?)!.*? PRIVMSG " + Regex.Escape(ircNick.Trim('@')) + " \\:(.*)")).Success)
                    {
                        OnPmMessage(m.Groups[1].Value, m.Groups[1].Value + ": " + m.Groups[2].Value);
                    }
                    else if((m = Regex.Match(s, @"\:(.+?)!.*? PRIVMSG .*? \:(.*)")).Success)
                    {
                        OnMessage(m.Groups[1].Value + ": " + m.Groups[2].Value);
                    }
                    if((m = Regex.Match(s, @"\:(.+?)!.*? PART")).Success)
                    {
                        // Drops every entry containing the departing nick as a substring.
                        users = users.Where(a => !a.Contains(m.Groups[1].Value)).ToArray();
                        OnMessage(m.Groups[1].Value + " has left");
                    }
                    if((m = Regex.Match(s, @"\:(.+?)!.*? KICK #vhr3d (.*?) \:")).Success)
                    {
                        Debug.Log(s);
                        users = users.Where(a => !a.Contains(m.Groups[2].Value)).ToArray();
                        OnMessage(m.Groups[2].Value + " has been kicked. Learn horse ediquette!");						
                    }
                    if((m = Regex.Match(s, @"\:(.+?)!.*? QUIT")).Success)
                    {
                        users = users.Where(a => !a.Contains(m.Groups[1].Value)).ToArray();
                        OnMessage(m.Groups[1].Value + " has left");
                    }
                    if((m = Regex.Match(s, @"\:(.+?)!.*? JOIN")).Success)
                    {
                        users = users.Union(new[] { m.Groups[1].Value }).ToArray();
                        OnMessage(m.Groups[1].Value + " has joined");
                    }
                }
            }
            catch(System.Exception e)
            {
                // Exceptions whose message contains "abort" end the thread silently; any other,
                // including the one for an empty line, is logged and reported. The thread ends
                // either way, with no reconnect.
                if(e.Message.IndexOf("abort") < 0)
                {
                    Debug.Log(e);
                    OnMessage("Disconnected:" + e);
                }
            }
        }
        /// <summary>
        /// Runs at most one queued callback per call, so N queued lines need N calls; it runs after
        /// the lock is released, so the reader thread is not held up by the handler.
        /// </summary>
        public void Update()
        {
            System.Action next = null;
            lock(actions)
            {
                if(actions.Count > 0)
                {
                    next = actions.Dequeue();
                }
            }
            if(next != null)
            {
                next();
            }
        }
        /// <summary>
        /// controller is checked when the action runs in Update, not when it is queued.
        /// </summary>
        private void OnMessage(string m)
        {
            lock(actions)
            actions.Enqueue(() =>
                {

                    if(controller != null)
                        controller.OnMessage(m);
                });

        }
        private void OnPmMessage(string u, string s)
        {

            lock(actions)
            actions.Enqueue(() =>
                {

                    if(controller != null)
                        controller.OnPm(u, s);
                });
        }

        private void Write(string s)
        {
            if(enableLog)
                Debug.Log(s);
            sw.WriteLine(s);
        }
    }
    public static class Ext
    {
        /// <summary>
        /// Returns a new reversed copy, e.g. {1, 2, 3} gives {3, 2, 1}.
        /// </summary>
        public static T[] ReverseA<T>(this T[] a)
        {
            return ReverseA(a, a.Length);
        }
        public static T[] ReverseA<T>(this T[] a, int len)
        {
            T[] ret=new T[len];
            for(int i = 0; i < len; i++)
            {
                ret[a.Length - i - 1] = a[i];
            }
            return ret;
        }		
    }


}

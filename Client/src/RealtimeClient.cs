/*
 * Static bridge between the game and the single command-result connection stored by SetData.
 * Incoming text is appended to slist under SlistLock. Outgoing commands go through the web
 * ClientCommandService when no connection exists; otherwise they enter commandQueue under
 * SendLock, and _innerSendCommandsNow sends the whole batch at most once per 0.05 seconds.
 * OnGotResult passes each server result to ResultHandlerService with the game state stored by
 * SetData.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Security;
using System.Xml.Serialization;
using Domain;
using Domain.ClientServer;
using Services;
using UnityEngine;

public class RealtimeClient
{
    public static IList<string> slist = new List<string>();
    public static object SlistLock = new object();
    public static int MessageReceivedCount = 0;

    /// <summary>
    /// Serves only as the lock object guarding commandQueue.
    /// </summary>
    public static MyPointF SendLock = new MyPointF(0, 0,0);

    public static IList<Command> commandQueue = new List<Command>();

    private static float SendTimeGap = 0.05f; // 20 per second
    /// <summary>
    /// Starts one gap in the past so the first batch is not held back.
    /// </summary>
    private static DateTime LastSendTime = DateTime.UtcNow.AddSeconds(-SendTimeGap);

    private static ICommandResultClient _instance = null;
    private static UnityGameState _gs = null;

    public static void DestroyInstance()
    {
        if (_instance != null)
        {
            // Closes whatever connection type is held, while Close acts only on a local client.
            _instance.Close();
        }
        _instance = null;
    }
    /// <summary>
    /// Immediately create or close a server handler for a map.
    /// </summary>
    public static void SetData(UnityGameState gs, ICommandResultClient instance)
    {
        // The previous connection is closed before the new connection and game state are stored.
        DestroyInstance();
        _gs = gs;
        _instance = instance;
    }

    /// <summary>
    /// Handle websocket / web request responses in the same way as local server responses.
    /// </summary>

    public static void TextHandler(IBaseConnection client, string txt)
    {
        if (String.IsNullOrEmpty(txt))
        {
            return;
        }
        MessageReceivedCount++;
        lock (SlistLock)
        {
            if (slist == null)
            {
                slist = new List<string>();
            }
            // Text is only buffered here, not parsed; any reader of slist must take SlistLock too.
            slist.Add(txt);
        }
    }

    /// <summary>
    /// Send a message to the server from this client.
    /// </summary>
    public static void SendCommand(Command comm)
    {
        if (comm == null) { return; }

        List<Command> clist = new List<Command>();
        clist.Add(comm);

        if (!IsConnected())
        {
            SendWebCommands(clist);
        }
        else
        {
            // PlayerObject stops sending before ExitZone is queued.
            if (comm.Name == "ExitZone")
            {
                PlayerObject.StopSendingCommands();
            }

            SendCommands(clist);
        }
    }

    public static void SendCommands(List<Command> commands)
    {
        // The connection test comes before the null check; SendWebCommands ignores null or empty
        // lists itself.
        if (!IsConnected())
        {
            SendWebCommands(commands);
            return;
        }

        if (commands == null || commands.Count < 1) { return; }

        lock (SendLock)
        {
            if (commandQueue == null)
            {
                commandQueue = new List<Command>();
            }
            for (int i = 0; i < commands.Count; i++)
            {
                commandQueue.Add(commands[i]);
            }
        }
    }

    public static void SendWebCommands(List<Command> clist)
    {
        if (clist == null || clist.Count < 1 || GameState.GS == null || GameState.GS.fact == null) { return; }
        ClientCommandService webCommandService = GameState.GS.fact.GetInstance<ClientCommandService>();
        webCommandService.GetData(GameState.GS, clist, false);
    }

    public static bool IsConnected()
    {
        // A local instance counts as connected even after shutdown; a remote one counts only until
        // HaveShutdown reports true.
        return (_instance != null && (_instance.IsLocal() || !_instance.HaveShutdown()));
    }

    public static bool IsConnectedRemotely()
    {
        return (IsConnected() && !_instance.IsLocal());
    }

    public static void _innerSendCommandsNow()
    {

        if (_instance == null)
        {
            return;
        }

        if (commandQueue == null)
        {
            commandQueue = new List<Command>();
        }

        if (commandQueue.Count < 1)
        {
            return;
        }

        // Throttle: after a send at time t, a call at t+0.03s returns and leaves the queue intact,
        // while a call at t+0.06s sends.
        if (LastSendTime > DateTime.UtcNow.AddSeconds(-SendTimeGap))
        {
            return;
        }

        IList<Command> clist = null;

        lock (SendLock)
        {
            // The queue is swapped for a new list under the lock, so commands added meanwhile go
            // into the next batch.
            clist = commandQueue;
            commandQueue = new List<Command>();
        }

        if (clist != null && clist.Count > 0)
        {
            string tmp = string.Empty;
            for (int i = 0; i < clist.Count; i++)
            {
                tmp += clist[i].Name + " ";
            }

            // If the connection has dropped by now, the drained batch is neither sent nor put back
            // in the queue.
            if (!IsConnected())
            {
                UnityEngine.Debug.Log("Client has shutdown");
                clist = new List<Command>();
                return;
            }
            _instance.SendCommands(clist);
            LastSendTime = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Process game messages that came from the server, so we have all the  relevant data.
    /// </summary>

    public static void OnGotResult(ICommandResultClient client, IList<Result> results)
    {

        if (results != null)
        {
            // Needs SetData to have stored a game state with a factory.
            ResultHandlerService rhservice = _gs.fact.GetInstance<ResultHandlerService>();
            for (int i = 0; i < results.Count; i++)
            {
                // Handle each message
                rhservice.HandleResult(_gs, results[i]);
            }
        }
    }

    public static void Close()
    {
        UnityLocalCommandResultClient localclient = _instance as UnityLocalCommandResultClient;
        // The field is cleared first, so IsConnected is false during teardown; a remote instance
        // is simply dropped here.
        _instance = null;
        if (localclient != null)
        {
            localclient.Close();

            if (localclient.IsLocal())
            {

                
                if(localclient.Conn != null)
                {
                    localclient.Conn.Handler = null;
                    localclient.Conn.Close();
                }

                if (localclient.Room != null)
                {
                    localclient.Room.Shutdown();
                    localclient.Room = null;
                }

                localclient.ResultHandler = null;
            }
        }
    }
}

/*
 * Local command client that moves both command sending and server response handling into
 * coroutines on the BaseBehaviour of the __Init object. When that object or component is missing,
 * it falls back to the base class's direct handling. Responses also feed running statistics: total
 * bytes, packet count, biggest packet and time spent deserializing. From these it occasionally
 * logs bandwidth, per-monster and per-packet figures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Services;
using Services.ClientServer;
using Domain.ClientServer;
using Domain;
using Domain.Rpg;

public class UnityLocalCommandResultClient : LocalCommandResultClient
{
    public GameState _gs;

    private int TotalBytes = 0;
    private int BiggestPacket = 0;
    protected MyRandom rand = new MyRandom();
    private DateTime StartTime = DateTime.UtcNow;

    private int NumPackets = 0;

    // How long each deserialization takes
    protected TimeSpan deserializeTime = new TimeSpan();

    /// <summary>
    /// The __Init object is looked up again on every call.
    /// </summary>
    public override void SendCommands(IList<Command> commands)
    {
        GameObject go = GameObjectUtils.FindSingleton("__Init");
        BaseBehaviour bhvr = null;
        if (go != null)
        {
            bhvr = go.GetComponent<BaseBehaviour>();
        }

        if (bhvr == null)
        {
            base.SendCommands(commands);
        }
        else
        {
            bhvr.StartCoroutine(DelaySend(commands));
        }
    }

    /// <summary>
    /// Unity runs a coroutine up to its first yield inside StartCoroutine, so the commands are sent
    /// during that call; the coroutine then ends on the next frame.
    /// </summary>
    protected IEnumerator DelaySend(IList<Command> commands)
    {
        if (commands != null && commands.Count > 0)
        {
            InnerSendCommands(commands);
        }

        yield return null;
    }

    public override void HandleServerResponses(IBaseConnection conn, string txt)
    {
        // Empty text is dropped before any lookup or statistics.
        if (string.IsNullOrEmpty(txt)) return;
        GameObject go = GameObjectUtils.FindSingleton("__Init");
        BaseBehaviour bhvr = null;
        if (go != null)
        {
            bhvr = go.GetComponent<BaseBehaviour>();
        }

        if (bhvr == null)
        {
            base.HandleServerResponses(conn, txt);
        }
        else
        {
            bhvr.StartCoroutine(DelayReceive(conn, txt));
        }
    }

    protected IEnumerator DelayReceive(IBaseConnection conn, string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            if (conn != null && conn.readBuffer != null)
            {
                Debug.Log("BUFSIZE: " + conn.readBuffer.Length);
            }

            // Sizes are counted in characters of txt.
            TotalBytes += txt.Length;
            NumPackets++;
            if (txt.Length > BiggestPacket)
            {
                BiggestPacket = txt.Length;
                Debug.Log("BIGGEST PACKET: " + BiggestPacket);
            }

            double tsecs = (DateTime.UtcNow - StartTime).TotalSeconds;
            // The summary is skipped during the first half second, which keeps tsecs away from
            // zero in the divisions below. After that it runs when the random number's remainder
            // matches, about once in 400 responses.
            if (tsecs > 0.5 && rand.Next() % 400 == 33)
            {
                int numObj = 0;
                if (_gs != null)
                {
                    IMonsterGenService service = _gs.fact.GetInstance<IMonsterGenService>();
                    IDictionary<string, IWorldMonster> smap = service.GetMonsters(_gs);
                    if (smap != null)
                    {
                        numObj = smap.Count;
                    }
                }

                // Example: 200000 bytes over 10 s gives bw 20000, and with 50 monsters bwobj 400.
                // bw is raised to at least 1.
                int bw = (int)(TotalBytes/tsecs);
                if (bw<1)
                {
                    bw = 1;
                }
                int bwobj = 0;
                if (numObj > 0)
                {
                    bwobj = bw / numObj;
                }
                int psize = 0;
                if (NumPackets > 0) psize = TotalBytes / NumPackets;
                double aveMs = 0;
                if (NumPackets > 0)
                {
                    // Average handling milliseconds per packet, cut to two decimals. For example,
                    // 0.0123 s over 4 packets gives (int)307.5 = 307, then 3.07.
                    aveMs = (int)(100000.0 * deserializeTime.TotalSeconds / NumPackets);
                    aveMs /= 100;
                }

                // Packets per second, truncated to one decimal.
                double pps = (int)(NumPackets / tsecs * 10.0) / 10.0;
                Debug.Log("AveMS: " + aveMs + " BW: " + bw + " - " + TotalBytes + " --  NP:  -- " + (int)(tsecs*10)/10.0 + " Monst: " + numObj + " BWPM: " + bwobj + " PPS: " + pps + " PSIZE: " + psize);
            }

            DateTime dtt = DateTime.UtcNow;
            InnerHandleServerResponses(conn, txt);
            // The first packet's handling time is not added to deserializeTime, though NumPackets
            // counts it.
            if (NumPackets > 1)
            {
                deserializeTime += (DateTime.UtcNow - dtt);
            }
        }

        yield return null;
    }
}

/*
 * Pumps realtime server traffic once per frame. It flushes queued outgoing commands, takes the
 * shared list of received strings under SlistLock, deserializes each string into Results and
 * passes them to ResultHandlerService.HandleResult with the game state. Putting a fresh list in
 * place inside the lock lets the receiving side keep appending while this frame works on the batch
 * it took. Any exception is logged, and the rest of that frame's batch is dropped. The realtime
 * connection is closed on quit and on pause.
 */
using Common;
using Domain;
using Services;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RealtimeResultsHandler : BaseBehaviour
{
    private ResultHandlerService rhs = null;
    private int lastCount = 0;

    private int totalHandled = 0;
    private int nontrivialTotalHandled = 0;

    private void Update()
    {
        try
        {
            RealtimeClient._innerSendCommandsNow();
            if (RealtimeClient.MessageReceivedCount > lastCount)
            {
                lastCount = RealtimeClient.MessageReceivedCount;
            }

            // This empty list is replaced at once by the one taken under the lock.
            IList<string> slist = new List<string>();
            lock (RealtimeClient.SlistLock)
            {
                slist = RealtimeClient.slist;
                RealtimeClient.slist = new List<string>();
            }

            if (slist == null || slist.Count < 1) return;

            // The service is looked up on the first frame that has messages. Until gs.fact yields
            // it, each taken batch is discarded.
            if (rhs == null)
            {
                if (gs.fact != null)
                {
                    rhs = gs.fact.GetInstance<ResultHandlerService>();
                }

                if (rhs == null) return;
            }

            for (int ii = 0; ii < slist.Count; ii++)
            {
                string result = slist[ii];

                // These connection status strings carry no result and are skipped.
                if (result == "OkConnected" || result == "ErrorConnected")
                {
                    continue;
                }

                // So can handle multiple results from SERVER at once
                CommandResultSerializer crs = new CommandResultSerializer();
                // One received string can hold several results.
                IList<Result> rslist = crs.DeserializeResultsFromRealtimeServer(result);
                if (rslist != null && rslist.Count > 0)
                {
                    for (int k = 0; k < rslist.Count; k++)
                    {
                        totalHandled++;
                        // totalHandled counts every result, and nontrivialTotalHandled counts only
                        // the MoveMonsters and UpdatePlayerPosition ones.
                        if (rslist[k].Name != "MoveMonsters" && rslist[k].Name != "UpdatePlayerPosition")
                        {

                        }
                        else
                        {
                            nontrivialTotalHandled++;
                        }
                        rhs.HandleResult(gs, rslist[k]);
                        if (rslist[k].Name != "MoveMonsters") Debug.Log("Received: " + rslist[k].Name);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("RTCE: " + e.Message);
        }
    }

    private void OnApplicationQuit()
    {
        RealtimeClient.Close();
    }

    private void OnApplicationPause()
    {
        RealtimeClient.Close();
    }
}

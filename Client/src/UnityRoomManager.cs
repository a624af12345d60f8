/*
 * Room manager that runs room updates on the Unity main thread. SetupRoomThreads makes one room
 * dictionary and lock per update slot and starts the UpdateRooms coroutine on the UnityGameState.
 * About every 0.1 s, that coroutine calls ProcessRoom on every room, until Shutdown sets
 * _shuttingDown. For save requests on an RpgCharacter, the local user's character is saved through
 * ICharacterService. For other users, the character's pending update commands go to
 * ClientCommandService.
 */
using System.Collections;
using Domain.ClientServer;
using Services;
using Services.ClientServer;
using System;
using System.Collections.Generic;
using Domain;
using UnityEngine;
using Domain.Rpg;

public class UnityRoomManager<R> : BaseRoomManager<R> where R : IRoom, new()
{
    public UnityGameState ugs;

    private int numUpdates;

    MyRandom rand = new MyRandom();   

    public UnityRoomManager(IBaseClientConnectionFactory clientFact, UnityGameState gs) : base(clientFact)
    {
        ugs = gs;
    }

    /// <summary>
    /// Only sets the flag; UpdateRooms leaves its loop at its next check.
    /// </summary>
    public override void Shutdown()
    {
        _shuttingDown = true;
    }

    public override void SetupRoomThreads(GameState gs)
    {
        // This local ugs hides the field; the coroutine is started on the state passed in.
        UnityGameState ugs = gs as UnityGameState;
        if (ugs == null) return;

        Rooms = new Dictionary<string, IRoom>[GetNumUpdateThreads()];
        RoomLocks = new object[GetNumUpdateThreads()];
        for (int ii = 0; ii < GetNumUpdateThreads(); ii++)
        {
            Rooms[ii] = new Dictionary<string, IRoom>();
            RoomLocks[ii] = new object();
        }

        ugs.StartCoroutine(UpdateRooms(gs));
    }

    public override void HandleLoadSaveRequest(ILoadSaveObject obj)
    {
        // Only Save actions are handled; other actions and missing pieces return without effect.
        if (ugs == null || ugs.fact == null || obj == null || obj.Action != LoadSaveAction.Save) return;

        RpgCharacter chIn = obj.GetData() as RpgCharacter;
        if (chIn == null) return;

        ICharacterService service = ugs.fact.GetInstance<ICharacterService>();
        // The user check reads the inherited gs, while the services come from ugs.
        if (gs.user != null && gs.user.Id == "LocalUserId")
        {
            service.Save(chIn, gs.repoFact, string.Empty);
        }
        else
        {
            if (chIn.UpdateCommands != null && chIn.UpdateCommands.Count > 0)
            {
                ClientCommandService ccs = ugs.fact.GetInstance<ClientCommandService>();
                ccs.StoreData(ugs, chIn.UpdateCommands);
                // The stored commands are cleared so a later save does not hand them over again.
                chIn.UpdateCommands = new List<Command>();
            }
        }      
    }

    public IEnumerator UpdateRooms(GameState gs)
    {
        DateTime realStartTime = DateTime.UtcNow;
        // Set 2 s in the past so the first pass runs at once.
        DateTime LastUpdateTime = DateTime.UtcNow.AddSeconds(-2);

        float updTime = 0.1f;

        float currUpdTime = 0;

        while (!_shuttingDown)
        {
            double secondsDelay = (DateTime.UtcNow - LastUpdateTime).TotalSeconds;
            // The 5 ms tolerance lets a pass run once at least 0.095 s have passed since the last
            // one.
            if (secondsDelay >= (updTime - 0.005f))
            {
                LastUpdateTime = DateTime.UtcNow;

                DateTime sst = DateTime.UtcNow;

                for (int n = 0; n < GetNumUpdateThreads(); n++)
                {
                    IList<IRoom> map = GetAllRooms(n);

                    if (map == null) continue;

                    for (int k = 0; k < map.Count; k++)
                    {
                        map[k].ProcessRoom();
                    }

                    // Counts one per update slot per pass, not per room.
                    numUpdates++;
                }

                // About once in 4500 passes, logs the passes counted per second since start.
                if (rand.Next() % 4500 == 55)
                {
                    double secs = (DateTime.UtcNow - realStartTime).TotalSeconds;
                    int ups = (int)(((double)numUpdates) / secs);
                    gs.Log("RM: " + numUpdates + " UPS: " + ups + " Time: " + (int)(secs) + " CUT: " + currUpdTime);
                }

                DateTime eet = DateTime.UtcNow;

                float updElapsedTime = (float)(eet - sst).TotalSeconds;
                // The time left of the 0.1 s budget after this pass, floored at 0: a 0.03 s pass
                // gives 0.07. It is used only in the log line.
                currUpdTime = Math.Max(0.0f, updTime - updElapsedTime);
            }
            else
            {
                // Between passes the coroutine yields, which waits one frame; after a pass the
                // loop checks again, sees too little time passed and yields here.
                yield return 1;
            }
        }
    }
}

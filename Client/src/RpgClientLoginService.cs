/*
 * Adds quest and social data loading to the client login flow. After login it sends LoadFriends
 * and LoadCompletedAppRequests as one batch and logs a ClientLogin player action. Completed quests
 * come from the quest service after a local data download; otherwise OnLogin requests them. Logout
 * saves the quest list and clears it before the base logout runs.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections;

using Domain;
using Domain.Rpg;
using Services;

public class RpgClientLoginService : UnityClientLoginService
{
    public RpgClientLoginService() : base()
    {
    }

    public override void AfterUserLogin(GameState gs)
    {
        if(gs == null || gs.fact == null) { return; }
        ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
        IList<Command> comms = new List<Command>();
        
        Command comm = null;

        comm = new Command();
        comm.Name = "LoadFriends";
        comms.Add(comm);

        comm = new Command();
        comm.Name = "LoadCompletedAppRequests";
        comms.Add(comm);

        // Both commands go through one call, so the command service decides once whether they run
        // locally or are sent remotely.
        ccs.GetData(gs, comms);

        ILogService logService = gs.fact.GetInstance<ILogService>();
        logService.AddPlayerActionLog(gs, "ClientLogin", "true");


    }

    public override void OnLocalDownloadData(GameState gs)
    {
        base.OnLocalDownloadData(gs);
        if(gs != null && gs.fact != null && gs.ch != null)
        {
            IQuestService qs = gs.fact.GetInstance<IQuestService>();
            // The loaded list replaces gs.quests only when the quest service returns one.
            CompletedQuestList cqs = qs.LoadCompletedQuests(gs, gs.ch.Id);
            if(cqs != null)
            {
                gs.quests = cqs;
            }
        }
    }

    public override void OnLogin(GameState gs, string msg = "", string screenName = "")
    {
        base.OnLogin(gs, msg, screenName);

        if(gs != null && gs.ch != null && gs.quests == null)
        {
            // Runs only when no quest list was loaded, for example by OnLocalDownloadData.
            ClientCommandService cs = gs.fact.GetInstance<ClientCommandService>();
            Command comm = new Command();
            comm.Name = "LoadCompletedQuests";
            comm.SetVar("charid", gs.ch.Id);
            cs.GetData(gs, comm);
            // A placeholder list for this character is set right after the request, so gs.quests
            // is no longer null and a later OnLogin will not send the request again.
            gs.quests = new CompletedQuestList() { Id = gs.ch.Id };
        }
    
    }

    public override void OnLogout(GameState gs, string errorMsg = "")
    {
        if(gs != null && gs.fact != null)
        {
            IQuestService qs = gs.fact.GetInstance<IQuestService>();
            // Saves before the base logout runs and then clears the list, so the next login loads
            // quests again.
            qs.SaveCompletedQuests(gs, gs.quests);
            gs.quests = null;
        }
        base.OnLogout(gs, errorMsg);
    }
}

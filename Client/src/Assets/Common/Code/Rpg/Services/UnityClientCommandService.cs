/*
 * Routes client commands either to the base command service for local handling or over the
 * realtime connection. Commands whose names count as no-user commands always go to the base class
 * with innerSend forced true. The rest go to the base class when innerSend is set or no remote
 * connection is up; otherwise they are handed to RealtimeClient and reported as successful.
 */
using UnityEngine;
using System.Collections.Generic;

using Domain;
using Services;

namespace Assets.Common.Code.Rpg.Services
{
    public class UnityClientCommandService : ClientCommandService
    {
        public UnityClientCommandService() : base()
        {
        }

        public override bool GetData(GameState gs, Command comm, bool innerSend = false)
        {
            // A null command or name gives false here, while a null list in the overload below
            // gives true.
            if(comm == null || comm.Name == null) { return false; }

            if(CommandList.IsNoUserCommand(comm.Name))
            {
                return base.GetData(gs, comm, true);
            }

            if(innerSend || !RealtimeClient.IsConnectedRemotely())
            {
                return base.GetData(gs, comm, innerSend);
            }

            RealtimeClient.SendCommand(comm);
            return true;
        }

        public override bool GetData(GameState gs, IList<Command> comms, bool innerSend = false)
        {
            if(comms == null) { return true; }

            List<Command> sendComms = new List<Command>();
            List<Command> noSendComms = new List<Command>();

            // Splitting first lets the no-user commands run locally even when the others are sent
            // remotely.
            foreach(Command comm in comms)
            {
                if(CommandList.IsNoUserCommand(comm.Name))
                {
                    noSendComms.Add(comm);
                }
                else
                {
                    sendComms.Add(comm);
                }
            }
            if (noSendComms.Count > 0)
            {
                // These run before the remaining commands are dispatched, and this call's result
                // does not affect the return value.
                base.GetData(gs, noSendComms, true);
            }

            if (innerSend || !RealtimeClient.IsConnectedRemotely())
            {
                return base.GetData(gs, sendComms, innerSend);
            }

            // Success is reported once the commands are queued for sending, not when any reply
            // arrives.
            RealtimeClient.SendCommands(sendComms);
            return true;
        }
    }
}

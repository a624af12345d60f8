/*
 * Server-side message handling. A shown message becomes a "ShowMessage" result in gs.rs whose data
 * is the message type id. Social network posting does nothing, and recording a shown message is
 * left to the base class helper.
 */
using Domain;
using Common;

namespace Services
{
    public class ServerMessageService : MessageService
    {

        public override void ShowMessageToUser(GameState gs, int messageTypeId, string[] args, string toId )
        {
            if (Params.GSBad(gs)) return;

            Result r = new Result();
            r.Ok = true;
            r.Name = "ShowMessage";
            r.Data = messageTypeId;
            gs.rs.AddResult(r);
        }

        

        public override void PostMessageToSocialNetwork(GameState gs, int messageTypeId, string[] args, string toId)
        {
        }

        public override void RecordMessageShown(GameState gs, int messageTypeId)
        {
            InnerRecordMessageShown(gs, messageTypeId);
        }
        
    }
}

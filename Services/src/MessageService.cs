using System;
using Domain;

namespace Services
{
    /// <summary>
    /// Shows messages of the game's message types to the player, posts them to the social
    /// network and records that they were shown. Client and server each say what showing means.
    /// </summary>
    public abstract class MessageService : IService
    {
        /// <summary>
        /// Shows the message type named messageTypeName (its NameId, e.g. "YouWin"); args fill the
        /// {arg0}..{arg9} places. An unknown name shows nothing.
        /// </summary>
        public virtual void ShowMessage(GameState gs, string messageTypeName, string[] args, string toId)
        {
            MessageType mt = GetMessageType(gs, messageTypeName);
            if (mt == null) return;
            ShowMessageToUser(gs, mt.Id, args, toId);
            PostMessageToSocialNetwork(gs, mt.Id, args, toId);
            RecordMessageShown(gs, mt.Id);
        }

        public abstract void ShowMessageToUser(GameState gs, int messageTypeId, string[] args, string toId);

        public abstract void PostMessageToSocialNetwork(GameState gs, int messageTypeId, string[] args, string toId);

        public abstract void RecordMessageShown(GameState gs, int messageTypeId);

        /// <summary>
        /// Writes the showing to the player's action log.
        /// </summary>
        protected void InnerRecordMessageShown(GameState gs, int messageTypeId)
        {
            if (gs == null || gs.fact == null) return;
            ILogService log = gs.fact.GetInstance<ILogService>();
            if (log == null) return;
            log.AddPlayerActionLog(gs, "MessageShown", messageTypeId.ToString());
        }

        protected MessageType GetMessageType(GameState gs, string messageTypeName)
        {
            if (gs == null || gs.data == null || gs.data.MessageTypes == null || String.IsNullOrEmpty(messageTypeName)) return null;
            foreach (MessageType mt in gs.data.MessageTypes)
            {
                if (mt != null && String.Equals(mt.NameId, messageTypeName, StringComparison.OrdinalIgnoreCase)) return mt;
            }
            return null;
        }
    }
}

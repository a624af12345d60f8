/*
 * Keeps the current character's notification list and reports changes. AddNotification checks the
 * type against game data and appends a note with the next id. It posts an OK result to gs.rs, and
 * for RPG characters queues an "AddNotification" update command. RemoveNotification deletes one
 * note by id or clears them all and returns the remaining list. The two ...Comm methods read
 * command variables and return a Result.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Common;

namespace Services
{
    public class NotificationService : IService
    {
        /// <summary>
        /// Makes sure the user's and the character's notification lists exist when game data
        /// defines notification types.
        /// </summary>
        public void CheckNotifications(GameState gs)
        {
            if (gs != null && gs.user != null && gs.ch != null && gs.data != null && gs.fact != null)
            {
                IList<NotificationType> rows = gs.data.NotificationTypes;
                if (rows != null)
                {
                    if (gs.user.CharacterNotification == null) gs.user.CharacterNotification = new List<CharacterNotification>();
                    if (gs.ch.CharacterNotifications == null) gs.ch.CharacterNotifications = new List<CharacterNotification>();
                }
            }
        }

        /// <summary>
        /// Once the parameters pass Params.Bad, the returned result is always Ok; AddNotification's
        /// own outcome shows up through gs.rs.
        /// </summary>
        public Result AddNotificationComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);

            int notificationtypeid = comm.GetInt("notificationtypeid");
            Int64 actionid1 = comm.GetLong("actionid1");
            Int64 actionid2 = comm.GetLong("actionid2");
            Int64 userid = comm.GetLong("userid");
            string amount = comm.GetVar("amount");
            bool ok=AddNotification(gs, notificationtypeid, actionid1,actionid2,amount, "test");

            Result r = new Result();
            r.Ok = true;
            return r;
        }

        /// <summary>
        /// Fails when the notification type id is not in gs.data. gs.ch must be set, since only gs
        /// and gs.data are checked.
        /// </summary>
        public bool AddNotification(GameState gs, int notificationtypeid, Int64 actionid1,Int64 actionid2, string amount, string message="")
        {
            if (gs == null || gs.data == null) return false;
            NotificationType notetype = gs.data.Get<NotificationType>(notificationtypeid);
            if (notetype == null) return false;

            if (gs.ch.CharacterNotifications == null) gs.ch.CharacterNotifications = new List<CharacterNotification>();
            CharacterNotification note = new CharacterNotification();
            // Ids continue from the last note in the list: an empty list starts at 1, and a last
            // note with Id 7 gives 8.
            Int64 id1=1L;
            if (gs.ch.CharacterNotifications.Count > 0)
            {
                CharacterNotification prevnote = gs.ch.CharacterNotifications[gs.ch.CharacterNotifications.Count - 1];
                if (prevnote != null)
                {
                    id1 = prevnote.Id + 1;
                }
            }
            note.Id = id1;
            note.NotificationTypeId = notificationtypeid;
            note.ActionId1 = actionid1;
            note.ActionId2 = actionid2;
            note.Amount = amount;
            gs.ch.CharacterNotifications.Add(note);

            {
                Result r = new Result();
                r.Msg = "OK";
                r.Ok = true;
                r.Name = "AddNotification";
                gs.rs.AddResult(r);
            }

            // RPG characters also record the values as strings in an "AddNotification" update
            // command.
            RpgCharacter rpgch = gs.ch as RpgCharacter;
            if (rpgch != null)
            {
                Dictionary<string, string> updateData = new Dictionary<string, string>();
                updateData["actionid1"] = actionid1.ToString();
                updateData["actionid2"] = actionid2.ToString();
                updateData["amount"] = amount;
                updateData["notificationtypeid"] = notificationtypeid.ToString();
                rpgch.AddUpdateCommand("AddNotification", null, updateData);
            }
            return true;
        }

        public Result RemoveNotificationComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            Int64 noteid = comm.GetLong("note");

            Result r = new Result();
            r.Ok = true;
            r.Data = RemoveNotification(gs, noteid, false);
            return r;
        }

        /// <summary>
        /// RemoveAll swaps in a new empty list. Otherwise the note with the given id is removed,
        /// and the character's current list is returned in both cases.
        /// </summary>
        public IList<CharacterNotification> RemoveNotification(GameState gs, Int64 NotificationId, bool RemoveAll)
        {
            List<CharacterNotification> cnotes = new List<CharacterNotification>();
            if (gs == null || gs.user == null || gs.ch == null || gs.data == null) return cnotes;

            if (RemoveAll)
            {
                gs.ch.CharacterNotifications=new List<CharacterNotification>();
                return gs.ch.CharacterNotifications;
            }
            if (gs.ch.CharacterNotifications == null) gs.ch.CharacterNotifications = new List<CharacterNotification>();

            CharacterNotification note = new CharacterNotification();
            Int64 count1 = 0;
            // If several notes share the id, the last one found is removed; with no match, Remove
            // finds nothing and the list is unchanged.
            foreach (CharacterNotification cnote in gs.ch.CharacterNotifications)
            {
                if (cnote.Id == NotificationId)
                {
                    note = cnote;
                }
                count1++;
            }
            if (note != null)
            {
                gs.ch.CharacterNotifications.Remove(note);
            }
            return gs.ch.CharacterNotifications;
        }

    }
}

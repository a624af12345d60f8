/*
 * Manages friend links stored as Buddy rows, each pointing from a UserId to a BuddyId and carrying
 * an Accepted flag. A request is one unaccepted row from the sender to the target. Accepting it
 * marks that row and saves a mirror row from the accepter back to the sender, so an accepted
 * friendship is two rows. AddBuddyComm checks incoming requests and outgoing rows before it saves
 * a new request. LoadMyBuddysComm returns only accepted links, filled in with name and zone, and
 * RemoveBuddyComm clears Accepted on both rows without deleting them.
 */
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Pelnevik;

namespace Services.Pelnevik
{
    public class PelnevikBuddyService : IBuddyService
    {
        public Result AddBuddyComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);

            string buddyid = comm.GetVar("buddyid");

            Buddy buddy = new Buddy();
            buddy.UserId = gs.user.DatabaseId.ToString();
            buddy.BuddyId = buddyid;

            // Incoming rows are those whose BuddyId is this user.
            IList<Buddy> buddyrequests = LoadBuddyRequests(gs);

            foreach (Buddy req in buddyrequests)
            {
                // If the target has already asked this user, adding them accepts that request
                // instead of creating a second one.
                if (req.BuddyId == gs.user.DatabaseId.ToString() && req.Accepted == false && req.UserId == buddy.BuddyId)
                {
                    this.AcceptBuddy(gs, req.Id.ToString());
                    return new Result("Friend Request Confirmed", true);
                }
                else if (req.Accepted == true && req.BuddyId == gs.user.DatabaseId.ToString() && req.UserId == buddy.BuddyId)
                {
                    return new Result("You are already Friends!", true);
                }
            }
            

            // Any outgoing row to the target, accepted or not, prevents a new request.
            buddyrequests = LoadMyBuddys(gs);

            foreach (Buddy req in buddyrequests)
            {
                if (req.BuddyId == buddyid )
                {
                    return new Result("Friend Request already sent", true);
                }
            }

                  
            if (SaveBuddy(gs, buddy))
            {
                IUserService us = gs.fact.GetInstance<IUserService>();

                // Looks up the target by database id and notifies it by stub id; when no stub is
                // found, no notice is sent but the request stays saved.
                IUserStub stub = us.LoadStubBy(gs, "DatabaseId", buddyid);
                if (stub != null)
                {
                    us.SendNotificationToUser(gs, 7, 0, gs.user.DatabaseId, stub.Id, "0");
                }

                
                return new Result() { Ok = true, Name = "AddBuddy", Msg = "Friend Request Sent", Data = buddy };
            }

            return new Result("Failed to save",true);
        }

        public Result AcceptBuddyComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);

            string budid = comm.GetVar("buddyid");

            // The result reports success whatever AcceptBuddy returns.
            AcceptBuddy(gs, budid);

            return new Result() { Ok = true, Name = "AcceptBuddy", Msg = "Friend Request Accepted" };
        }

        /// <summary>
        /// budid is the id of a Buddy row, not of a user.
        /// </summary>
        public bool AcceptBuddy(GameState gs, string budid)
        {
            if (gs == null || gs.repoFact == null || budid == null)
                return false;

            IQueryRepository<Buddy> br = gs.repoFact.Find<Buddy>() as IQueryRepository<Buddy>;
            if (br == null)
                return false;

            Buddy b1 = br.Load(budid);
            if (b1 == null)
                return false;

            // Only the target of the request can accept it.
            if (b1.BuddyId != gs.user.DatabaseId.ToString())
                return false;

            b1.Accepted = true;

            if (SaveBuddy(gs, b1))
            {
                    Buddy b2 = new Buddy();
                    b2.UserId = gs.user.DatabaseId.ToString();
                    b2.BuddyId = b1.UserId;
                    b2.Accepted = true;

                    // If this save fails, the original row stays accepted and false is returned.
                    if (SaveBuddy(gs, b2))
                        return true;
            }

            return false;
        }

        public Result DeclineBuddyComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);

            string budid = comm.GetVar("buddyid");

            this.DeclineBuddy(gs, budid);

            return new Result() { Ok = true, Name = "DeclineBuddy", Msg = "Friend Request Cancelled" };
        }

        public bool DeclineBuddy(GameState gs, string budid)
        {
            if (gs == null || gs.repoFact == null || budid == null)
                return false;

            IQueryRepository<Buddy> br = gs.repoFact.Find<Buddy>() as IQueryRepository<Buddy>;
            if (br == null)
                return false;

            Buddy b1 = br.Load(budid);
            if (b1 == null)
                return false;

            string myId = gs.user.DatabaseId.ToString();
            // Either the sender or the target may delete the row, which cancels a request or
            // removes one side of a link.
            if (b1.BuddyId != myId && b1.UserId != myId)
                return false;

            return br.Delete(b1);
        }


        public bool SaveBuddy(GameState gs, Buddy buddy)
        {
            if (gs == null || gs.repoFact == null || buddy == null)
                return false;

            // Uses the plain repository, since only Save is needed.
            IRepository<Buddy>  br = gs.repoFact.Find<Buddy>();
            if (br == null)
                return false;

            return br.Save(buddy);
        }

        public Result LoadMyBuddysComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);

            List<Buddy> rlist = new List<Buddy>();

            IList<Buddy> blist = LoadMyBuddys(gs);
            PelnevikCharacterService cs = gs.fact.GetInstance<PelnevikCharacterService>();
            IUserService us = gs.fact.GetInstance<IUserService>();

            foreach (Buddy buddy in blist)
            {
                // Rows not yet accepted are left out.
                if (buddy.Accepted)
                {
                    if (cs != null)
                    {
                        buddy.ZoneId = cs.LoadZoneIdofChar(gs, buddy.BuddyId);
                    }
                    // The name is filled in only when the stub is a User.
                    User other = us.LoadStubBy(gs, "DatabaseId", buddy.BuddyId) as User;
                    if (other != null) buddy.BuddyName = other.Name;

                    rlist.Add(buddy);
                }          
            }

            return new Result() { Ok = true, Name = "LoadMyBuddys", Data = rlist };
        }

        public IList<Buddy> LoadMyBuddys(GameState gs)
        {
            if (gs == null || gs.repoFact == null)
                return new List<Buddy>();

            IQueryRepository<Buddy> br = gs.repoFact.Find<Buddy>() as IQueryRepository<Buddy>;
            if (br == null)
                return new List<Buddy>();

            // Keyed by the user's database id as a string.
            return br.LoadAll(gs.user.DatabaseId.ToString());
        }

        public IList<Buddy> LoadBuddyRequests(GameState gs)
        {
            if (gs == null || gs.repoFact == null)
                return new List<Buddy>();

            IQueryRepository<Buddy> br = gs.repoFact.Find<Buddy>() as IQueryRepository<Buddy>;
            if (br == null)
                return new List<Buddy>();

            return br.QueryOnOneField("BuddyId", gs.user.DatabaseId.ToString(), false);
        }

        public Result RemoveBuddyComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);

            string buddyid = comm.GetVar("buddyid");
            IQueryRepository<Buddy> br = gs.repoFact.Find<Buddy>() as IQueryRepository<Buddy>;
            if (br == null)
                return new Result("Friend Blocked", true);
               

            // buddyid is loaded here as a row id, and the row is changed only when this user owns
            // it.
            Buddy b1 = br.Load(buddyid);

            if (b1 != null && b1.UserId == gs.user.DatabaseId.ToString())
            {
                b1.Accepted = false;

                br.Save(b1);

                List<QueryParams> qp = new List<QueryParams>();

                // Finds the mirror row from the other user back to this one so it can be cleared
                // too.
                qp.Add(new QueryParams("BuddyId",gs.user.DatabaseId,"="));
                qp.Add(new QueryParams("UserId", b1.BuddyId, "="));

                IList<Buddy> blist = br.LoadQuery(qp);

                if (blist.Count > 0)
                {
                    blist[0].Accepted = false;

                    br.Save(blist[0]);
                }
               
            }

            return new Result() { Ok = true, Name = "RemoveBuddy", Msg = "Friend Removed" };
        }

    }
}

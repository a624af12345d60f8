/*
 * Creates and loads guild records, members, tiers and applications through repositories that the
 * GameState's repository factory finds by concrete type. Each type parameter names the concrete
 * class to build and to look up a repository for, and results are converted to the base domain
 * types with ListUtils.ConvertFrom. Most methods return null, false or an empty list when the
 * state or its factory is missing. LoadFullGuild builds one aggregate from LoadGuild,
 * GetGuildMembers and the tier and application repositories. Searches collect QueryParams filters
 * and pass them to LoadQuery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Guilds;

namespace Services.Guilds 
{
    public partial class GuildDataService<F,G,M,T,A> : Domain.IGuildDataService, Domain.IService
        where F:FullGuild, new()
        where G:Guild, new()
        where M:GuildMember, new()
        where T:GuildTier, new()
        where A:GuildApplication, new()
    {
        #region IGuildDataService Members

        /// <summary>
        /// Each New method returns an instance of its concrete type parameter typed as the base
        /// class, which is why every parameter carries the new() constraint.
        /// </summary>
        public Guild NewGuild()
        {
            return new G();
        }

        public GuildMember NewMember()
        {
            return new M();
        }

        public GuildTier NewTier()
        {
            return new T();
        }

        public GuildApplication NewApp()
        {
            return new A();
        }

        public virtual Guild LoadGuild(GameState gs, long Id)
        {
            if (gs == null || gs.repoFact == null) return null;
            // The repository is found by the concrete type G, and the record key is the id written
            // as a decimal string, e.g. 42 becomes "42".
            var rep = gs.repoFact.Find<G>() as IQueryRepository<G>;
            return rep.Load(Id.ToString()) as Guild;
        }

        public virtual IList<NameValue> GetGuildTypeList()
        {
            return new List<NameValue>();
        }

        public virtual FullGuild LoadFullGuild(GameState gs, long Id)
        {
            if (gs == null || gs.repoFact == null) return null;

            // The aggregate is created before the guild is loaded, but if LoadGuild finds nothing
            // the method returns null rather than a partly filled F.
            F z = new F();

            var g = LoadGuild(gs, Id);
            if (g == null) return null;

            z.Data = g;
            // Members go through GetGuildList, which turns exceptions into an empty list, while
            // tiers and applications below call their repositories directly, so their exceptions
            // reach the caller.
            z.Members = GetGuildMembers(gs, Id);

            var rep1 = gs.repoFact.Find<T>() as IQueryRepository<T>;
            var l1 = rep1.LoadAll(Id.ToString());
            z.Tiers = Common.ListUtils.ConvertFrom<T, GuildTier>(l1);

            if (Id.ToString()!="" || Id.ToString()!=null)
            {
                var rep2 = gs.repoFact.Find<A>() as IQueryRepository<A>;
                var l2 = rep2.LoadAll(Id.ToString());
                z.Applications = Common.ListUtils.ConvertFrom<A, GuildApplication>(l2);
            }
            else
            {
                z.Applications = new List<GuildApplication>();
            }
            
            return z;            
        }

        /// <summary>
        /// DT is the stored concrete type and ST the base type it is returned as. Any exception is
        /// traced under "GuildTypeConvert" and an empty list is returned, so a caller cannot tell a
        /// failed load from a guild with no rows.
        /// </summary>
        public IList<ST> GetGuildList<DT,ST>(GameState gs, long guildId) where DT:ST where ST:ILongId
        {
            if (gs == null || gs.repoFact == null) return new List<ST>();
            try
            {
                var rep = gs.repoFact.Find<DT>() as IQueryRepository<DT>;
                if (rep == null) return new List<ST>();
                var l = rep.LoadAll(guildId.ToString());
                return Common.ListUtils.ConvertFrom<DT, ST>(l);
            }
            catch (Exception ex)
            {
                LocalTrace.TraceException(ex, "GuildTypeConvert");
            }
            return new List<ST>();
        }

        /// <summary>
        /// GetGuildMembers, GetGuildTiers and GetGuildApplications share GetGuildList and differ
        /// only in the stored and returned types.
        /// </summary>
        public IList<GuildMember> GetGuildMembers(GameState gs, long guildId)
        {
            return GetGuildList<M,GuildMember>(gs,guildId);            
        }
        public IList<GuildTier> GetGuildTiers(GameState gs, long guildId)
        {
            return GetGuildList<T,GuildTier>(gs,guildId);            
        }
        public IList<GuildApplication> GetGuildApplications(GameState gs, long guildId)
        {
            return GetGuildList<A,GuildApplication>(gs,guildId);            
        }

        public IList<Guild> SearchGuilds(GameState gs, Command comm)
        {
            List<Guild> loList = new List<Guild>();
            if (Common.Params.Bad(gs,comm)) return loList;
            var rep = gs.repoFact.Find<G>() as IQueryRepository<G>;
            
            // Unlike the other loaders, this method checks its inputs with Common.Params.Bad
            // instead of testing gs and its factory directly.
            var liStart = comm.GetInt("startpos");

            List<QueryParams> qpList = new List<QueryParams>();
            string[] lsEqual = new string[] 
            {
                "OwnerId",
                "GuildId",
                "GuildTypeId",
            };

            string[] lsLike = new string[] 
            {
                "GuildName",
                "OwnerName"
            };


            // Each field is read from the command variable with its lower-cased name, e.g.
            // "GuildTypeId" reads "guildtypeid". Empty values are skipped, so a command with no
            // filters produces a query with no conditions.
            foreach (string lsFieldName in lsEqual)
            {
                string lsId = comm.GetVar(lsFieldName.ToLower());
                if (String.IsNullOrEmpty(lsId)) continue;
                qpList.Add( new QueryParams(lsFieldName, lsId, "=") );
            }
            foreach (string lsFieldName in lsLike)
            {
                string lsId = comm.GetVar(lsFieldName.ToLower());
                if (String.IsNullOrEmpty(lsId)) continue;
                // The value is passed unchanged with LIKE, and no wildcards are added here, so any
                // pattern must already be in the value.
                qpList.Add(new QueryParams(lsFieldName, lsId, "LIKE"));
            }

            // A paging offset is added only when startpos is above zero.
            if (liStart>0)qpList.Add(new QueryParams("LimitStart", liStart, "="));
            
            var lo = rep.LoadQuery(qpList);
            if (lo == null) return loList;
            return Common.ListUtils.ConvertFrom<G, Guild>(lo);
        }

        /// <summary>
        /// The caller's parameter list goes straight to the repository, with no checks on field
        /// names or operators.
        /// </summary>
        public IList<Guild> QueryGuilds(GameState gs, IList<QueryParams> list)
        {
            if (gs == null || gs.repoFact == null) return new List<Guild>();
            var rep = gs.repoFact.Find<G>() as IQueryRepository<G>;
            var lo = rep.LoadQuery(list);
            return Common.ListUtils.ConvertFrom<G, Guild>(lo);
        }

        public bool SaveGuildApplication(GameState gs, GuildApplication a)
        {
            // Only Id, GuildId, UserId and Message are copied into a fresh A, so any other field
            // set on the incoming application is not saved; the Id makes a resent application
            // update its row. The argument a is read before the null checks below.
            var sa = new A();
            sa.Id = a.Id;
            sa.GuildId = a.GuildId;
            sa.UserId = a.UserId;
            sa.Message = a.Message;
            if (gs == null || gs.repoFact == null || sa == null) return false;
            var rep = gs.repoFact.Find<A>() as IQueryRepository<A>;
            return rep.Save(sa, "");
        }
        public IList<GuildMember> GetUserGuildMemberships(GameState gs, long userId)
        {
            
            List<GuildMember> ta = new List<GuildMember>();
            if (gs == null || gs.repoFact == null) return ta;
            var rep = gs.repoFact.Find<M>() as IQueryRepository<M>;
            // All membership rows for the user are returned, one per guild the user belongs to.
            var a = rep.QueryOnOneField("UserId", userId.ToString(), false);
            return Common.ListUtils.ConvertFrom<M, GuildMember>(a);
        }
        
        public IList<GuildApplication> GetUserGuildApplications(GameState gs, long userId)
        {
            List<GuildApplication> ta = new List<GuildApplication>();
            if (gs == null || gs.repoFact == null) return ta;
            var rep = gs.repoFact.Find<A>() as IQueryRepository<A>;
            
            var a = rep.QueryOnOneField("UserId", userId.ToString(), false);
            return Common.ListUtils.ConvertFrom<A, GuildApplication>(a);
        }

        /// <summary>
        /// The lookup filters on guild and tier number together. Only the first matching row is
        /// returned, and the result is null when none matches.
        /// </summary>
        public GuildTier GetGuildTier(GameState gs, long guildId, int tier)
        {
            if (gs == null || gs.repoFact == null) return null;
            var rep = gs.repoFact.Find<T>() as IQueryRepository<T>;
            var qpList = new List<QueryParams>();
            qpList.Add(new QueryParams("GuildId", guildId, "="));
            qpList.Add(new QueryParams("Tier", tier, "="));
            var a = rep.LoadQuery(qpList);
            if (a != null && a.Count > 0) return a[0];
            return null;
        }

        /// <summary>
        /// Only the first row matching both user and guild is returned, so if there are duplicates
        /// the others are ignored.
        /// </summary>
        public GuildMember GetGuildMember(GameState gs, long guildId, long userId)
        {
            if (gs == null || gs.repoFact == null) return null;
            var rep = gs.repoFact.Find<M>() as IQueryRepository<M>;
            var qpList = new List<QueryParams>();
            qpList.Add(new QueryParams("UserId", userId, "="));
            qpList.Add(new QueryParams("GuildId", guildId, "="));
            var a = rep.LoadQuery(qpList);
            if (a != null && a.Count > 0) return a[0];
            return null;
        }

        public GuildApplication GetGuildApplication(GameState gs, long guildId, long userId)
        {
            if (gs == null || gs.repoFact == null) return null;
            var rep = gs.repoFact.Find<A>() as IQueryRepository<A>;
            var qpList = new List<QueryParams>();
            qpList.Add(new QueryParams("UserId", userId, "="));
            qpList.Add(new QueryParams("GuildId", guildId, "="));
            var a = rep.LoadQuery(qpList);
            if (a != null && a.Count > 0) return a[0];
            return null;
        }

        public bool AddAmount(GameState gs, long guildId, string fieldName, double amount)
        {
            // Ids below 1, an empty field name and a zero amount are rejected before any
            // repository call. Negative amounts pass through, since only zero is refused.
            if(gs==null||gs.repoFact==null||guildId<1||string.IsNullOrEmpty(fieldName)||amount==0)return false;
            var rep = gs.repoFact.Find<G>() as IQueryRepository<G>;
            if (rep == null)return false;
            return rep.AddAmount(guildId, fieldName, amount);
        }

        public IList<Guild> GetUserGuilds(GameState gs, long userId)
        {
            if (gs == null || gs.repoFact == null) return new List<Guild>();

            var rep = gs.repoFact.Find<G>() as IQueryRepository<G>;
            // The field argument is a subquery fragment that ends in m.UserId, and the user id
            // passed to QueryOnOneField completes that comparison. The table name is the member
            // type's name plus "s", e.g. a class named GuildMember gives GuildMembers. The
            // fragment uses g.Id without defining the alias g.
            var query = "Id in (Select m.GuildId as Id from " + typeof(M).Name + "s m where m.GuildId=g.Id and m.UserId";
            var guilds = rep.QueryOnOneField(query, userId.ToString(), true);
            var guildList = Common.ListUtils.ConvertFrom<G, Guild>(guilds);
            return guildList;
        }

        #endregion
    }
}

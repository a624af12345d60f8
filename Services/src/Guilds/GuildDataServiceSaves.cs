/*
 * Each record is stored through the state's repository for its concrete type parameter. A record
 * passed as a base type is first copied, field by field, into a new concrete object. After the
 * save, the id the repository set and any names filled in are copied back to the caller's object,
 * so a later save of it updates the same row. Deletes reload the concrete record by id when they
 * are given a base one.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Guilds;

namespace Services.Guilds
{
    /// <summary>
    /// Saving and deleting guild records. Records of the base types are copied into the concrete
    /// types before they are stored, and the ids given by the repository are copied back.
    /// </summary>
    public partial class GuildDataService<F,G,M,T,A>
        where F:FullGuild, new()
        where G:Guild, new()
        where M:GuildMember, new()
        where T:GuildTier, new()
        where A:GuildApplication, new()
    {
        /// <summary>
        /// Guild names are unique, so a save under a name another guild holds is refused. For a
        /// guild already stored, the owner and the bank are kept as stored: the bank only changes
        /// through AddAmount.
        /// </summary>
        public virtual bool SaveGuild(GameState gs, Guild g)
        {
            if (gs == null || gs.repoFact == null || g == null || String.IsNullOrEmpty(g.Name)) return false;
            var rep = gs.repoFact.Find<G>() as IQueryRepository<G>;
            if (rep == null) return false;

            // An exact-name lookup: any guild found with a different id refuses the save, which
            // includes every match when a new guild has no id yet.
            IList<G> sameName = rep.QueryOnOneField("Name", g.Name, false);
            if (sameName != null)
            {
                foreach (G other in sameName)
                {
                    if (other != null && other.Id != g.Id) return false;
                }
            }

            G sg = g as G;
            if (sg == null)
            {
                // Only these six fields are carried over from a base Guild.
                sg = new G();
                sg.Id = g.Id;
                sg.Name = g.Name;
                sg.GuildTypeId = g.GuildTypeId;
                sg.OwnerId = g.OwnerId;
                sg.OwnerName = g.OwnerName;
                sg.Money = g.Money;
            }

            // When g is already a G, sg is that same object, so the stored owner and money also
            // overwrite the caller's values.
            G stored = g.Id > 0 ? rep.Load(g.Id.ToString()) : null;
            if (stored != null)
            {
                sg.OwnerId = stored.OwnerId;
                sg.OwnerName = stored.OwnerName;
                sg.Money = stored.Money;
            }
            else if (String.IsNullOrEmpty(sg.OwnerName) && gs.user != null && sg.OwnerId == gs.user.DatabaseId)
            {
                sg.OwnerName = gs.user.Name;
            }

            if (!rep.Save(sg, "")) return false;
            // Copied back so the caller's object holds the id the save assigned.
            g.Id = sg.Id;
            g.OwnerName = sg.OwnerName;
            return true;
        }

        public bool SaveGuildTier(GameState gs, GuildTier t)
        {
            if (gs == null || gs.repoFact == null || t == null) return false;
            var rep = gs.repoFact.Find<T>() as IQueryRepository<T>;
            if (rep == null) return false;
            T st = t as T;
            if (st == null)
            {
                // Same copy as for guilds, with no check that a tier or name is unique.
                st = new T();
                st.Id = t.Id;
                st.GuildId = t.GuildId;
                st.Tier = t.Tier;
                st.Name = t.Name;
                st.Flags = t.Flags;
            }
            if (!rep.Save(st, "")) return false;
            t.Id = st.Id;
            return true;
        }

        /// <summary>
        /// The member's name and tier name are filled in from the user and the guild's tiers, so
        /// member lists can show them.
        /// </summary>
        public bool SaveGuildMember(GameState gs, GuildMember m)
        {
            if (gs == null || gs.repoFact == null || m == null) return false;
            var rep = gs.repoFact.Find<M>() as IQueryRepository<M>;
            if (rep == null) return false;
            M sm = m as M;
            if (sm == null)
            {
                sm = new M();
                sm.Id = m.Id;
                sm.GuildId = m.GuildId;
                sm.UserId = m.UserId;
                sm.Name = m.Name;
                sm.Tier = m.Tier;
                sm.TierName = m.TierName;
            }

            if (String.IsNullOrEmpty(sm.Name))
            {
                // The current user is used without a lookup; any other user is loaded through
                // IUserService by DatabaseId. If neither finds the user, the name stays empty.
                if (gs.user != null && gs.user.DatabaseId == sm.UserId)
                {
                    sm.Name = gs.user.Name;
                }
                else if (gs.fact != null)
                {
                    IUserService userServ = gs.fact.GetInstance<IUserService>();
                    User user = userServ != null ? userServ.LoadStubBy(gs, "DatabaseId", sm.UserId.ToString()) as User : null;
                    if (user != null) sm.Name = user.Name;
                }
            }
            GuildTier tier = GetGuildTier(gs, sm.GuildId, sm.Tier);
            // The tier name is refreshed from the guild's tier on every save; when no tier is
            // found, the old name is kept.
            if (tier != null) sm.TierName = tier.Name;

            if (!rep.Save(sm, "")) return false;
            m.Id = sm.Id;
            m.Name = sm.Name;
            m.TierName = sm.TierName;
            return true;
        }

        public bool DeleteGuildMember(GameState gs, GuildMember m)
        {
            if (gs == null || gs.repoFact == null || m == null) return false;
            var rep = gs.repoFact.Find<M>() as IQueryRepository<M>;
            if (rep == null) return false;
            M dm = m as M;
            // A base record is replaced by the stored concrete one, because the repository deletes
            // by the object it is given.
            if (dm == null) dm = rep.Load(m.Id.ToString());
            if (dm == null) return false;
            return rep.Delete(dm);
        }

        public bool DeleteGuildApplication(GameState gs, GuildApplication a)
        {
            if (gs == null || gs.repoFact == null || a == null) return false;
            var rep = gs.repoFact.Find<A>() as IQueryRepository<A>;
            if (rep == null) return false;
            A da = a as A;
            if (da == null) da = rep.Load(a.Id.ToString());
            if (da == null) return false;
            return rep.Delete(da);
        }
    }
}

/*
 * Stores Pelnevik guild data, adding the animals a guild holds to the base handling of guilds,
 * members, tiers and applications. Guild animals are link records read and written through their
 * own query repository. LoadFullGuild attaches them to the loaded guild, and lookups find them by
 * guild and animal id. Other queries return the guilds that an animal, or any of a user's animals,
 * belongs to, converted to the base Guild type.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Pelnevik;
using Services.Guilds;
using Domain;
using Common;
using Domain.Guilds;

namespace Services.Pelnevik
{
    public class PelnevikGuildDataService : GuildDataService<PelnevikFullGuild, PelnevikGuild, PelnevikGuildMember, PelnevikGuildTier, PelnevikGuildApplication>, IPelnevikGuildDataService
    {
        public PelnevikGuildAnimal NewAnimal()
        {
            return new PelnevikGuildAnimal();
        }


        public bool SaveGuildAnimal(GameState gs, PelnevikGuildAnimal a)
        {
            PelnevikGuildAnimal an = a as PelnevikGuildAnimal;
            if (gs == null || gs.repoFact == null || an == null)
            {
                return false;
            }

            IQueryRepository<PelnevikGuildAnimal> list = gs.repoFact.Find<PelnevikGuildAnimal>() as IQueryRepository<PelnevikGuildAnimal>;

            // The repository's own success flag is passed back. A missing state, repository
            // factory or animal gives false before any save.
            bool res = list.Save(an, "");
            return res;
        }

        public override IList<NameValue> GetGuildTypeList() 
        {
           
            List<NameValue> nm = new List<NameValue>();
            // A fixed list built anew on each call, where Id 0 stands for Any.
            nm.Add(new NameValue() { Name = "Any", Id = 0 });
            nm.Add(new NameValue() { Name = "Player", Id = 1 });
            nm.Add(new NameValue() { Name = "Horse", Id = 2 });

            return nm;
        }

        // remove an animal from the guild list in the database.
        public bool DeleteGuildAnimal(GameState gs, PelnevikGuildAnimal a)
        {
            PelnevikGuildAnimal an = a as PelnevikGuildAnimal;
            if (gs == null || gs.repoFact == null || an == null)
            {
                return false;
            }

            IQueryRepository<PelnevikGuildAnimal> list = gs.repoFact.Find<PelnevikGuildAnimal>() as IQueryRepository<PelnevikGuildAnimal>;

            bool res = list.Delete(an);            
            return res;
        }

        public override FullGuild LoadFullGuild(GameState gs, long Id)
        {
            // The base load runs first. A null result, or one that is not a PelnevikFullGuild,
            // gives null before any animals are read.
            PelnevikFullGuild fg = base.LoadFullGuild(gs, Id) as PelnevikFullGuild;

            if (fg == null)
            {
                return null;
            }

            if (gs == null || gs.repoFact == null)
            {
                return null;
            }
            IQueryRepository<PelnevikGuildAnimal> farms = gs.repoFact.Find<PelnevikGuildAnimal>() as IQueryRepository<PelnevikGuildAnimal>;
         
            // Animal rows are loaded with the guild id as the key and replace fg.Animals as a
            // whole.
            var list = farms.LoadAll(Id.ToString());

            fg.Animals = list;
            return fg;

        }

        public IList<PelnevikGuildAnimal> GetGuildAnimals(GameState gs, long guildId)
        {
            return this.GetGuildList<PelnevikGuildAnimal, PelnevikGuildAnimal>(gs, guildId);
        }
        public PelnevikGuildAnimal GetGuildAnimal(GameState gs, long guildId, long animalId)
        {
            if (gs == null || gs.repoFact == null)
            {
                return null;
            }
            IQueryRepository<PelnevikGuildAnimal> repo = gs.repoFact.Find<PelnevikGuildAnimal>() as IQueryRepository<PelnevikGuildAnimal>;

            // this will be membernames.
            List<QueryParams> qps = new List<QueryParams>();
            // Rows are filtered on GuildId and AnimalId equal to the given values. Only the first
            // row returned is used, and an empty or null result gives null.
            qps.Add(new QueryParams("GuildId", guildId, "="));
            qps.Add(new QueryParams("AnimalId", animalId, "="));
            var list = repo.LoadQuery(qps);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        public PelnevikGuildApplication GetGuildAnimalApplication(GameState gs, long guildId, long animalId)
        {
            if (gs == null || gs.repoFact == null)
            {
                return null;
            }
            IQueryRepository<PelnevikGuildApplication> repo = gs.repoFact.Find<PelnevikGuildApplication>() as IQueryRepository<PelnevikGuildApplication>;

            // this will be membernames.
            List<QueryParams> qps = new List<QueryParams>();
            // The same two-field lookup as GetGuildAnimal, but over guild application records.
            qps.Add(new QueryParams("GuildId", guildId, "="));
            qps.Add(new QueryParams("AnimalId", animalId, "="));
            var list = repo.LoadQuery(qps);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }


        public IList<Guild> GetAnimalGuilds(GameState gs, long animalId)
        {
            if (gs == null || gs.repoFact == null)
            {
                // A missing state gives an empty list rather than null, so callers can iterate the
                // result directly.
                return new List<Guild>();
            }
            IQueryRepository<PelnevikGuild> repo = gs.repoFact.Find<PelnevikGuild>() as IQueryRepository<PelnevikGuild>;

            // The subquery picks guild ids from the PelnevikGuildAnimals link rows, tied to the
            // outer guild row through the alias g. The AnimalId field that ends the text is the
            // one matched against animalId.
            string qry = "Id in (Select m.GuildId as Id from PelnevikGuildAnimals m where m.GuildId=g.Id and m.AnimalId";
            var list = repo.QueryOnOneField(qry, animalId.ToString(), true);
            var aslist = ListUtils.ConvertFrom<PelnevikGuild, Guild>(list);
            return aslist;
        }


        public IList<Guild> GetUserAnimalGuilds(GameState gs, long userId)
        {
            if (gs == null || gs.repoFact == null)
            {
                return new List<Guild>();
            }
            IQueryRepository<PelnevikGuild> repo = gs.repoFact.Find<PelnevikGuild>() as IQueryRepository<PelnevikGuild>;

            // Joining Animals lets guilds be found by the owner of a linked animal. The IN test
            // lists a guild once even when several of the user's animals are in it.
            string qry = "Id in (Select m.GuildId as Id from PelnevikGuildAnimals m INNER JOIN Animals a ON m.AnimalId=a.Id where m.GuildId=g.Id and a.OwnerId";
            var list = repo.QueryOnOneField(qry, userId.ToString(), true);
            var aslist = ListUtils.ConvertFrom<PelnevikGuild, Guild>(list);
            return aslist;

        }

    }
}

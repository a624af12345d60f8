/*
 * Loads, searches and saves Animal records through repositories that gs.repoFact returns, and
 * exposes several of these operations as command handlers. Each *Comm handler first checks its
 * inputs with Params.Bad, then calls the matching data method and puts that method's output in
 * Result.Data. Most data methods cast the Animal repository to IQueryRepository. When the game
 * state, its repository factory or that cast is missing, they return an empty list, null or false.
 * LoadSimple and LoadFull also fill PublicView through LoadViewingChar, which reads the owner's
 * appearance, skin types and equipment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Domain.Vhorse;
using Common;
using Domain;
using System.Text;

namespace Services.Vhorse
{
    public class AnimalDataService : BaseAnimalDataService, IAnimalDataService
    {
        //Global Search Animals
        public Result GlobalSearchComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);

			Result r = new Result();
			r.Ok = true;
			r.Name = "GlobalSearch";

			// The cast uses as, so command data of any other type reaches GlobalSearch as null and
			// is passed to the repository unchanged.
			List<QueryParams> searchParams = comm.Data as List<QueryParams>;
			r.Data = this.GlobalSearch(gs, searchParams);

			return r;
        }
		public override IList<Animal> GlobalSearch(GameState gs,IList<QueryParams> parameters)
		{
			if (gs == null || gs.repoFact == null)
			{
				return new List<Animal>();
			}

			// LoadQuery is only on IQueryRepository, so a repository that implements only
			// IRepository takes the empty-list path below.
			IQueryRepository<Animal> repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;
			if (repo != null)
			{
				return repo.LoadQuery(parameters);
			}
			return new List<Animal>();
		}
		
		// Animal Lists
		public Result LoadUserAnimalsComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);

			Result r = new Result();
			r.Ok = true;
			r.Name = "LoadUserAnimals";
			r.Data = this.LoadUserAnimals(gs,comm.GetLong("userid"), comm.GetVar("charid"));

			return r;
		}

        public Result LoadCurrentUserAnimalsComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);

            // The ids come from the session's own user and character, not from the command.
            IList<Animal> data = this.LoadUserAnimals(gs, gs.user.DatabaseId, gs.ch.Id);
            List<AnimalFull> result = new List<AnimalFull>();
            IVhorseEventDataService eds = gs.fact.GetInstance<IVhorseEventDataService>();

            if (data != null)
            {
                // Each animal is wrapped with only Data set. Events and bids are not loaded here,
                // unlike LoadFull.
                foreach (Animal a in data)
                {
                    AnimalFull af = new AnimalFull();
                    af.Data = a;
                    result.Add(af);
                }
            }
			
			Result r = new Result();
			r.Ok = true;
			r.Name = "LoadCurrentUserAnimals";
			r.Data = result;

			return r;
        }
		public override IList<Animal> LoadUserAnimals(GameState gs, long OwnerId, string ChId="")
		{
			if (gs == null || gs.repoFact == null)
			{
				return new List<Animal>();
			}

			IQueryRepository<Animal> repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;
			if (repo != null)
			{
				IList<QueryParams> parms = new List<QueryParams>();
				parms.Add(new QueryParams("OwnerId", OwnerId));
				// An empty or null ChId adds no character filter, so the query returns every
				// animal of that owner across all characters.
				if (!String.IsNullOrEmpty(ChId))
				{
					parms.Add(new QueryParams("ChId", ChId));	
				}
				return  repo.LoadQuery(parms);
			}
			return new List<Animal>();
		}
	

		//Single Animal
		public override Animal LoadSimple(GameState gs,long AnimalId)
		{
			if (gs == null || gs.repoFact == null)
			{
				return null;
			}
			
			//Check recently loaded animals for this specific animal
			if (gs.animals != null)
			{
				// Animals already held in gs.animals are returned as they are, without a new
				// database read and without refreshing PublicView.
				foreach (Animal a in gs.animals)
				{
					if (a.Id == AnimalId)
					{
						return a;
					}
				}
			}
			
			//Pull the animal from db
			IQueryRepository<Animal> repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;
			if (repo != null)
			{
				Animal a = repo.SimpleLoad(AnimalId.ToString());
				if (a != null)
				{
					// Only animals read from the repository get PublicView rebuilt, and only when
					// the load found a row.
					a.PublicView = this.LoadViewingChar(gs, a.OwnerId, a.ChId);
				}
				return a;
			}
			// The core list is consulted only when the Animal repository is not an
			// IQueryRepository. A null result from the repository is returned directly and does
			// not fall through to here.
			VhorseGameData vVhorseGameData = gs.data as VhorseGameData;
			if (vVhorseGameData != null && vVhorseGameData.CoreAnimalList != null)
			{
				return vVhorseGameData.CoreAnimalList.Find(x => x.Id == AnimalId);
			}
			return null;
		}
       
        public bool CanSaveAnimal(GameState gs, Animal animal)
        {
            if (gs == null || gs.user == null || animal == null)
            {
                return false;
            }
            // The owner may save their own animal. An animal whose OwnerId is 3 also passes this
            // check.
            if (animal.OwnerId == gs.user.DatabaseId)
            {
                return true;
            }
            if (animal.OwnerId == 3)
            {
                return true;
            }
            return false;
        }

		public override bool SaveWithExtraRestrictions(GameState gs,Animal animal,List<QueryParams> extraParamsToCheck)
		{
            if (gs == null || gs.repoFact == null)
            {
				return false;
			}

            // A null list is replaced by an empty one, so the repository always receives a list.
            if (extraParamsToCheck == null)
                extraParamsToCheck = new List<QueryParams>();

			IQueryRepository<Animal> repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;
			if (repo == null)
			{
				return false;
			}
			return repo.SaveWithExtraRestrictions(animal,extraParamsToCheck);
		}

		public override bool Save(GameState gs, Animal animal)
		{
			if (gs == null || gs.repoFact == null)
			{
				return false;
			}

            // Unlike SaveWithExtraRestrictions, this path enforces the ownership rule in
            // CanSaveAnimal before writing.
            if (!this.CanSaveAnimal(gs, animal))
            {
                return false;
            }

			IRepository<Animal> repo = gs.repoFact.Find<Animal>();
			return repo.Save(animal);
		}
		
		public override bool SetValue(GameState gs,long animalId,string fieldName,string val)
		{
			if (gs == null || gs.repoFact == null || String.IsNullOrEmpty(fieldName) || String.IsNullOrEmpty(val))
			{
				return false;
			}
			
			IQueryRepository<Animal> repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;
			if (repo == null)
			{
				return false;
			}
			return repo.SetValue(animalId,fieldName,val);
		}
		
		public override bool AddAmount(GameState gs,long animalId,string fieldName,double val)
		{
			// Adding zero is rejected with false, the same result as a real failure.
			if (gs == null || gs.repoFact == null || String.IsNullOrEmpty(fieldName) || val == 0.0d)
			{
				return false;
			}
			
			IQueryRepository<Animal> repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;
			if (repo == null)
			{
				return false;
			}
			return repo.AddAmount(animalId,fieldName,val);
		}
		
		public override AnimalFull LoadFull(GameState gs,long animalId)
		{		
			if (gs == null || gs.repoFact == null)
			{
				return null;
			}
			
			AnimalFull result = new AnimalFull();
			IRepository<Animal> repo = gs.repoFact.Find<Animal>();
			// The full load uses IRepository.Load rather than the cached lookup in LoadSimple, so
			// it always reads from the repository.
			result.Data = repo.Load(animalId.ToString());
			if (result.Data == null)
			{
				return null;
			}
			IVhorseEventDataService eds = gs.fact.GetInstance<IVhorseEventDataService>();
			result.Events = eds.LoadAnimalEvents(gs,animalId);
			result.Data.PublicView = this.LoadViewingChar(gs,result.Data.OwnerId,result.Data.ChId);
			// The parent names are loaded by id. The ?. leaves a name null when no row exists for
			// that parent id.
			result.Data.FatherName = repo.Load(result.Data.FatherId.ToString())?.Name;
			result.Data.MotherName = repo.Load(result.Data.MotherId.ToString())?.Name;
			result.AnimalBids = this.LoadAnimalBids(gs, animalId);
			
			return result;
		}

		public IList<AnimalBids> LoadAnimalBids(GameState gs, long animalId)
		{
			if (gs == null || gs.repoFact == null)
				return new List<AnimalBids>();
			
			List<QueryParams> parms = new List<QueryParams>();
			parms.Add(new QueryParams("AnimalId", animalId));
			IQueryRepository<AnimalBids> repo = gs.repoFact.Find<AnimalBids>() as IQueryRepository<AnimalBids>;
			if (repo == null)
				return new List<AnimalBids>();

			return repo.LoadQuery(parms);
		}
		
        public override VhorseCharacterPublicView LoadViewingChar(GameState gs,long DataBaseUserId,string ChId)
		{
            // DBID and ChId are set before any lookup, so callers get these fields even when no
            // appearance row matches.
            VhorseCharacterPublicView result = new VhorseCharacterPublicView();
            result.DBID = DataBaseUserId;
            result.ChId = ChId;
			IUserDataService udi = gs.fact.GetInstance<IUserDataService>();
			if (udi == null)
				return null;
			
			IQueryRepository<VhorseCharacterAppearance> acr = gs.repoFact.Find<VhorseCharacterAppearance>() as IQueryRepository<VhorseCharacterAppearance>;

            List<QueryParams> vparms = new List<QueryParams>();
			vparms.Add(new QueryParams("UserId", DataBaseUserId));
			// An empty ChId matches any character of the user. The ChId assignment below then
			// takes the first row's ChId.
			if (ChId != "")
			{
				vparms.Add(new QueryParams("ChId", ChId));
			}

			IList<VhorseCharacterAppearance> chList = acr.LoadQuery(vparms);
		
			IList<SkinType> st = new List<SkinType>();
			if (chList.Count > 0)
			{
				// Only the first matching appearance row is used. Its Id, not the user id, keys
				// the skin-type and equipment queries.
				result.Data = chList[0];
				long cid = chList[0].Id;
				result.ChId = chList[0].ChId;
				IQueryRepository<VhorseCharacterSkinTypes> dvcst = gs.repoFact.Find<VhorseCharacterSkinTypes>() as IQueryRepository<VhorseCharacterSkinTypes>;
				IList<VhorseCharacterSkinTypes> ddvcst = dvcst.QueryOnOneField("CharacterId",cid.ToString(),false);
				result.SkinTypes = ddvcst;

				IQueryRepository<VhorseCharacterEquipment> vchEquip = gs.repoFact.Find<VhorseCharacterEquipment>() as IQueryRepository<VhorseCharacterEquipment>;
				IList<VhorseCharacterEquipment> vvch = vchEquip.QueryOnOneField("CharacterId", cid.ToString(), false);
				result.Equipment = vvch;
			} else {
				// With no appearance row, Data stays at its default while the view object itself
				// is still returned.
				result.Data = default(VhorseCharacterAppearance);
			}
			return result;
		}
		
		public Result LoadFullAnimalComm(GameState gs,Command comm)
		{
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);

			Result r = new Result();
			r.Ok = true;
			r.Data = this.LoadFull(gs, comm.GetLong("animalid"));
			return r;
		}

		public Result LoadChildrenComm(GameState gs, Command comm)
		{
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);

			Result r = new Result();
			r.Ok = true;
			r.Name = "LoadChildren";
			r.Data = this.LoadChildren(gs,comm.GetLong("animalid"));
			return r;
		}

		public override IList<Animal> LoadChildren(GameState gs,long animalId)
		{
			if (gs == null || gs.repoFact == null)
			{
				return null;
			}
			
			IList<QueryParams> parms = new List<QueryParams>();
			
			Animal animal = this.LoadSimple(gs,animalId);
			if (animal == null)
			{
				return null;
			}
			// The parent's flag picks which column to match, so the children are found by MotherId
			// or FatherId.
			if (animal.HasFlag(1)) //Parent is a female
			{
				parms.Add(new QueryParams("MotherId", animalId));
			}
			else //Parent is a male
			{
				parms.Add(new QueryParams("FatherId", animalId));
			}
			// The Age >= 0 filter is sent as a separate condition using the ">=" operator.
			parms.Add(new QueryParams("Age", 0, ">="));
			IQueryRepository<Animal> repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;
			return repo.LoadQuery(parms);
		}

		public override IList<Animal> LoadFromList(GameState gs, IList<long> animalIds)
		{
			if (animalIds == null || animalIds.Count < 1)
			{
				return new List<Animal>();
			}
			// The ids are joined with commas into one parameter. For example, [4, 7, 9] becomes
			// "4,7,9".
			StringBuilder sb = new StringBuilder();
			foreach (long id in animalIds)
			{
				if (sb.Length > 0)
				{
					sb.Append(",");
				}
				sb.Append(id.ToString());
			}

			List<QueryParams> parms = new List<QueryParams>();
			parms.Add(new QueryParams("AnimalIds", sb.ToString()));
			
			IQueryRepository<Animal> repo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;
			return repo.LoadQuery(parms);
		}

		public override IList<Animal> LoadeligibleEventAnimals(GameState gs,IList<AnimalFull> list, long eventId)
		{
            return new List<Animal>();
		}
		
		public Result LoadAnimalsComm(GameState gs, Command comm)
		{
            if (Params.Bad(gs, comm))
                return Params.Failure(gs, comm);

            // If the command has no charid, LoadUserAnimals returns all of the current user's
            // animals.
            string charid = comm.GetVar("charid");

			Result r = new Result();
			r.Ok = true;
			r.Name = "LoadAnimals";
			r.Data = this.LoadUserAnimals(gs, gs.user.DatabaseId, charid);

			return r;
		}
    }
}

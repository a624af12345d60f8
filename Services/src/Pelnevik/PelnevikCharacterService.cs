using Domain;
using System.Collections.Generic;
using System.Linq;

using Common;
using Domain.Pelnevik;
using Domain.Vhorse;
using Domain.Rpg;
using Services.Rpg;

namespace Services.Pelnevik
{
    /// <summary>
    /// Character service for this game, adding the current riding animal to the base RPG character
    /// handling.
    /// </summary>
    public class PelnevikCharacterService : RpgCharacterService<VhorseCharacter, PelnevikCharacterStub>
    {
        public override Character CreateSimpleCharacter(GameState gs, Character ch)
        {
            PelnevikCharacter fch = ch as PelnevikCharacter;
            PelnevikCharacter simp = base.CreateSimpleCharacter(gs, ch) as PelnevikCharacter;
            if (fch != null && simp != null)
            {
                // The base copy does not carry the riding animal, so it is copied here; if either
                // cast fails the simple character comes back without it.
                simp.CurrentRidingAnimalId = fch.CurrentRidingAnimalId;
            }
            return simp;
        }

        /*
         get the character associated with the current user.
         */
        public override Character LoadMyCharacter(GameState gs, string charId = "")
        {
            // Without a user or its character list there is nothing to resolve, so null is
            // returned before any lookup.
            if (gs == null || gs.user == null || gs.user.Chars == null)
                return null;

            // base on what is currently selected if not given.

            if (string.IsNullOrEmpty(charId))
            {
                // An empty or null id falls back to the currently selected character.
                charId = gs.user.Chars.CurrId;
            }
            // The stub is read for the id that was asked for; the fallback below reads it again
            // for the character it finally loads.
            CharacterStub ustub = gs.user.Chars.GetStub(charId);

            // check if we already have this character in our hand.
            if (charId == gs.user.Chars.CurrId)
            {
                // Only the current selection is reused from memory; any other id always goes to
                // the repository.
                if (gs.ch != null && gs.ch.Id == charId)
                {
                    // then nothing to do. done.
                    return gs.ch;
                }
            }


            Character ch = Load(charId, gs.repoFact);

            if (ch == null)
            {
                // if fails try looking through charStubs.

                if (gs.user.Chars.Stubs != null)
                {
                    // Stubs are tried from last to first, so the most recently added character
                    // that still loads wins.
                    for (int i = gs.user.Chars.Stubs.Count - 1; i >= 0; i--)
                    {
                        ch = Load(gs.user.Chars.Stubs[i].Id, gs.repoFact);
                        if (ch != null)
                        {
                            // The found character becomes the current one and the user is saved at
                            // once, so the next login does not hit the missing id again.
                            gs.user.Chars.CurrId = ch.Id;
                            charId = ch.Id;
                            ustub = gs.user.Chars.GetStub(charId);
                            IUserService us = (gs.fact.GetInstance<IUserService>());
                            us.Save(gs.user, gs.repoFact, "");
                            break;
                        }
                    }
                }               
                // Neither the requested id nor any stub loaded, so there is no character to
                // return.
                if (ch == null)
                {
                    return null;
                }
            }

            // at this point either we reload current one or we connect the next 
            // one in the list to it.
            // 
            if (ustub != null)
            {
                // The state only switches when the loaded id had a stub; otherwise gs.ch keeps
                // its old value and the animal and appearance steps below work on it.
                gs.prevCh = gs.ch;
                gs.ch = ch;
                gs.user.Chars.CurrId = charId;
            }

            // here we want to find all the global animals.
            // and connect ourselves to one..
            //
            IQueryRepository<Animal> animalRepo = gs.repoFact.Find<Animal>() as IQueryRepository<Animal>;

            // Without a queryable animal repository the load is treated as failed, even though the
            // character was already set on the state.
            if (animalRepo == null)
                return null;

            // Animals are loaded by the user's database id, so every animal of the user is seen,
            // across all its characters.
            IList<Animal> animals = animalRepo.LoadAll(gs.user.DatabaseId.ToString());
            IList<Animal> animalsToSave = new List<Animal>();


            foreach (var an in animals)
            {
                // Only animals with no character yet are claimed; ones already tied to a character
                // keep it.
                if (an.ChId == "" || an.ChId == null)
                {

                    // this saves the animal, with the related character..

                    an.ChId = gs.ch.Id;

                    animalRepo.Save(an, "");
                }
            }

            // The appearance is saved on every load so the public profile follows the current
            // character's name, zone and riding animal.
            SaveCharacterAppearance(gs);
            UpdateOnLoad(gs);
            return ch;
            
        }


        /// <summary>
        /// Writes the public appearance row for the current character; does nothing unless gs.ch is
        /// this game's character type.
        /// </summary>
        public virtual void SaveCharacterAppearance(GameState gs)
        {
            IQueryRepository<PelnevikCharacterAppearance> charAppRepo = gs.repoFact.Find<PelnevikCharacterAppearance>() as IQueryRepository<PelnevikCharacterAppearance>;

            if (charAppRepo == null)
                return;

            PelnevikCharacterAppearance ap = new PelnevikCharacterAppearance();
            PelnevikCharacter anch = gs.ch as PelnevikCharacter;
            if (anch != null)
            {
                var presult = charAppRepo.LoadAll(gs.ch.Id);
                if (presult.Count > 0)
                {
                    // Reusing the existing row id updates that row; an id of 0 is used when none
                    // exists yet.
                    ap.Id = presult[0].Id;
                }
                else
                {
                    ap.Id = 0;
                }

                ap.UserId = gs.user.DatabaseId;
                if (anch.Name == "" || anch.Name == null)
                {
                    // A blank name is stored as a default so public views always have a label.
                    ap.Name = "Unnamed Ranch";
                }
                else
                {
                    ap.Name = anch.Name;
                }
                ap.ChId = gs.ch.Id;
                ap.CurrentRidingAnimalId = anch.CurrentRidingAnimalId;
                ap.ZoneId = anch.ZoneId;
                charAppRepo.Save(ap, "");

            }

        }

        /*
         * View another character, i.e. get the public view of another user
         * will need the dbid of the other user to do a lookup.
         */
        public Result ViewAnotherCharComm(GameState gs, Command comm)
        {
            // Missing state or command returns the standard failure; a non-positive dbid returns
            // null instead of a result.
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            long dbuserId = comm.GetLong("dbid");
            if (gs != null && dbuserId > 0)
            {
                Result result = new Result()
                {
                    Ok = true,
                    Name = "ViewAnotherChar",
                    Msg = "Ok",
                    Data = LoadViewingChar(gs, dbuserId)
                };
                return result;
            }
            return null;
        }


        // want this to be shared for edits.
        public PelnevikCharacterPublicView LoadViewingChar(GameState gs, long DataBaseUserId)
        {
            // get user data from database.
            PelnevikCharacterPublicView View = new PelnevikCharacterPublicView();
            View.DBID = DataBaseUserId;

            IUserDataService userDataService = gs.fact.GetInstance<IUserDataService>();

            if (userDataService == null)
                return null;

            // View.ChId has not been set at this point, so the call gets whatever the view holds
            // by default.
            PelnevikDataUserFull userFull = userDataService.LoadFullUser(gs, DataBaseUserId, View.ChId) as PelnevikDataUserFull;

            IQueryRepository<PelnevikCharacterAppearance> appearanceRepo = gs.repoFact.Find<PelnevikCharacterAppearance>() as IQueryRepository<PelnevikCharacterAppearance>;

            // use the dbid as the userid, then its easy to find all the characters for a user.

            IList<PelnevikCharacterAppearance> persUserApps = appearanceRepo.QueryOnOneField("UserId", userFull.Data.Id.ToString());

            IList<SkinType> skintypes = new List<SkinType>();

            if (persUserApps.Count > 0)
            {
                View.Data = persUserApps[0];

                // get all skins, of the matching characterid

                long chAppId = persUserApps[0].Id;

                IQueryRepository<PelnevikCharacterSkinTypes> skinTypesRepo = gs.repoFact.Find<PelnevikCharacterSkinTypes>() as IQueryRepository<PelnevikCharacterSkinTypes>;

                // Skins and equipment are keyed by the appearance row id, not by the character
                // string id.
                IList<PelnevikCharacterSkinTypes> cskintypes = skinTypesRepo.QueryOnOneField("CharacterId", chAppId.ToString());

                View.SkinTypes = cskintypes;

                IQueryRepository<PelnevikCharacterEquipment> equipRepo = gs.repoFact.Find<PelnevikCharacterEquipment>() as IQueryRepository<PelnevikCharacterEquipment>;

                IList<PelnevikCharacterEquipment> equip = equipRepo.QueryOnOneField("CharacterId", chAppId.ToString());

                View.Equipment = equip;

            }
            else
            {
                // A user without an appearance row still gets a view, with Data null and only DBID
                // set.
                View.Data = null;
            }

            return View;
        }
        /// <summary>
        /// Returns the zone of the user's first appearance row, or 1 when there is none.
        /// </summary>
        public int LoadZoneIdofChar(GameState gs, string DataBaseUserId)
        {
            int zoneId = 1;           
            IQueryRepository<PelnevikCharacterAppearance> appearanceRepo = gs.repoFact.Find<PelnevikCharacterAppearance>() as IQueryRepository<PelnevikCharacterAppearance>;
            IList<PelnevikCharacterAppearance> persUserApps = appearanceRepo.QueryOnOneField("UserId", DataBaseUserId);

            if (persUserApps.Count > 0)
            {
                zoneId = persUserApps[0].ZoneId;
            }
            return zoneId;
        }
        public bool AddViewingChar(GameState gs, PelnevikCharacterPublicView pv)
        {
            if(gs == null || pv == null)
            {
                return  false;
            }
            else
            {
                // gs.ch is cast without a check, so this expects the current character to be this
                // game's type.
                PelnevikCharacter ch = gs.ch as PelnevikCharacter;
                ch.ViewingChar = pv;
                gs.ch = ch;
                return true;
            }
        }
    }


}

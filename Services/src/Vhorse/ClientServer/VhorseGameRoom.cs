/*
 * Extends the generic RPG game room so the three animal collections follow a player across loads
 * and game-state copies, and so zone moves carry an animal. SetupExtraMoveToZoneData picks that
 * animal in this order: the move data's own, the world monster's, the character's riding animal,
 * then the user's first animal. It saves the character when the riding id changes. The other
 * methods find world animals by Id in each monster's VhorseMonsterGenData, and result handlers
 * call them to destroy or re-id an animal.
 */
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Rpg.ClientServer;
using System.Collections.Generic;

namespace Services.Vhorse.ClientServer
{
    public class VhorseGameRoom
        : RpgGameRoom<VhorseUser, VhorseCharacter, VhorseGame> {
        /// <summary>
        /// The base load runs first. Only when a prior state with a factory is given are its animal
        /// collections put onto the player state found by clientId, and a player that is not found
        /// still gets the character back.
        /// </summary>
        public override VhorseCharacter InnerLoadClient(string clientId, GameState currState = null,
          Dictionary<string, string> args = null) {
          VhorseCharacter rpgCh = base.InnerLoadClient(clientId, currState, args);
          if (currState == null || currState.fact == null) {
            return rpgCh;
          }
          // now bring the data into gamestate
          GameState gameState = this.FindPlayer(clientId);
          if (gameState != null) {
            gameState.animals = currState.animals;
            gameState.fullAnimals = currState.fullAnimals;
            gameState.visitingAnimals = currState.visitingAnimals;
          }
          return rpgCh;
        }
        protected override void CopyExtraGameStateData(GameState start, GameState end) {
            if (start == null || end == null)
            {
                return;
            }
            end.visitingAnimals = start.visitingAnimals;
            end.fullAnimals = start.fullAnimals;
            end.animals = start.animals;
        }
        /// <summary>
        /// SetupExtraMoveToZoneData returns early on any move data that is not a
        /// VhorseMoveToZoneData, so this subtype is what lets an animal be attached.
        /// </summary>
        protected override MoveToZoneData CreateMoveToZoneData() {
            return new VhorseMoveToZoneData();
        }
        protected override void SetupExtraMoveToZoneData(GameState gs, MoveToZoneData mtz, IWorldMonster wm = null) {
            if (gs == null || gs.user == null || gs.ch == null || mtz == null)
            {
                return;
            }
            VhorseMoveToZoneData vmztz = mtz as VhorseMoveToZoneData;
            if (vmztz == null) {
              return;
            }
            // An animal already on the move data is kept, so a second setup call leaves it as it
            // is.
            if (vmztz.Animal != null) {
              return;
            }
            if (wm != null) {
              VhorseMonsterGenData md = wm.GenData as VhorseMonsterGenData;
              if (md != null && md.Animal != null) {
                vmztz.Animal = md.Animal;
                return;
              }
            }
            VhorseCharacter ch = mtz.ch as VhorseCharacter;
            if (ch == null) {
              return;
            }
            var animalDataServ = gs.fact.GetInstance<IAnimalDataService>();
            Animal a = null;
            if (ch.CurrentRidingAnimalId > 0) {
              a = animalDataServ.LoadSimple(gs, ch.CurrentRidingAnimalId);
            }
            // Falls back to the user's first animal when no riding id is set (ids below 1) or the
            // id no longer loads. A null or empty list leaves a null animal on the move data.
            if (ch.CurrentRidingAnimalId < 1 || a == null) {
              // get first user's animal
              var userServ = gs.fact.GetInstance<IUserService>();
              User user1 = userServ.Load(ch.UserId, gs.repoFact);
              if (user1 != null) {
                IList<Animal> animals = animalDataServ.LoadUserAnimals(gs, user1.DatabaseId, "");
                if (animals != null && animals.Count > 0) {
                  a = animals[0];
                }
              }
            }
            // Persists a changed choice: for example, riding id 0 and first animal 7 sets and
            // saves 7, so the next move loads animal 7 directly by id.
            if (a != null && ch.CurrentRidingAnimalId != a.Id) {
              ch.CurrentRidingAnimalId = a.Id;
              var charServ = gs.fact.GetInstance<ICharacterService>();
              charServ.Save(ch, gs.repoFact, "");
            }
            if (a != null) {
              a.OwnerName = ch.Name;
            }
            vmztz.Animal = a;
        }
        /// <summary>
        /// Destroys the first world monster whose animal has this id; with no match, Destroy
        /// receives null.
        /// </summary>
        public void RemoveAnimalById(GameState gs, long id) {
          if (this.Monsters == null || gs == null || gs.fact == null) return;
          IWorldMonster foundWm = null;
          foreach (string key in this.Monsters.Keys) {
            IWorldMonster wm = this.Monsters[key];
            VhorseMonsterGenData vmgd = wm.GenData as VhorseMonsterGenData;
            if (vmgd == null || vmgd.Animal == null) {
              continue;
            }
            if (vmgd.Animal.Id == id) {
              foundWm = wm;
              break;
            }
          }
          var monGenServ = gs.fact.GetInstance<IMonsterGenService>();
          monGenServ.Destroy(gs, foundWm);
        }
        /// <summary>
        /// A copy of the world animal with the given Id; null when none has it.
        /// </summary>
        public Animal FindAnimalById(long id) {
          foreach (IWorldMonster wm in this.Monsters.Values) {
            VhorseMonsterGenData vmgd = wm.GenData as VhorseMonsterGenData;
            if (vmgd != null && vmgd.Animal != null && vmgd.Animal.Id == id) {
              return DomainSerializer.MakeCopy(vmgd.Animal) as Animal;
            }
          }
          return null;
        }
        /// <summary>
        /// Unlike the lookups above, this does not stop at the first match: every world animal with
        /// oldId gets newId.
        /// </summary>
        public void ReplaceAnimalId(GameState gs, long oldId, long newId) {
          if (this.Monsters == null) return;
          foreach (string key in this.Monsters.Keys) {
            IWorldMonster wm = this.Monsters[key];
            VhorseMonsterGenData vmgd = wm.GenData as VhorseMonsterGenData;
            if (vmgd == null || vmgd.Animal == null) {
              continue;
            }
            if (vmgd.Animal.Id == oldId) {
              vmgd.Animal.Id = newId;
            }
          }
        }
    }
}

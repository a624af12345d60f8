using System;
using System.Collections.Generic;
using Domain;
using Common;

namespace Services.Rpg
{
    /// <summary>
    /// Characters of type C are kept in the repository under their Id; the user lists them with
    /// stubs of type S.
    /// </summary>
    public class RpgCharacterService<C, S> : ICharacterService, IService
        where C : Character, new()
        where S : CharacterStub, new()
    {
        public const int MaxCharacters = 3;

        public virtual Character CreateCharacterObject()
        {
            return new C();
        }

        public virtual Character Load(string id, IRepositoryFactory repoFact)
        {
            if (String.IsNullOrEmpty(id) || repoFact == null) return null;
            IRepository<C> repo = repoFact.Find<C>();
            if (repo == null) return null;
            return repo.Load(id);
        }

        public virtual bool Save(Character ch, IRepositoryFactory repoFact, string id = "")
        {
            C cch = ch as C;
            if (cch == null || repoFact == null) return false;
            IRepository<C> repo = repoFact.Find<C>();
            if (repo == null) return false;
            return repo.Save(cch, id ?? "");
        }

        /// <summary>
        /// A new character starts at level 1. Without an id it gets the user's id plus "x" and its
        /// place in the list ("LocalUserIdx1" for the first), and a stub in the user's list.
        /// </summary>
        public virtual void SetupNewCharacter(GameState gs, Character ch)
        {
            if (gs == null) return;
            if (ch == null) ch = gs.ch;
            if (ch == null) return;

            if (ch.Level < 1) ch.Level = 1;
            if (gs.user == null) return;
            if (gs.user.Chars == null) gs.user.Chars = new CharacterList();
            if (String.IsNullOrEmpty(ch.Id))
            {
                int num = gs.user.Chars.GetCount() + 1;
                while (gs.user.Chars.GetStub(gs.user.Id + "x" + num) != null) num++;
                ch.Id = gs.user.Id + "x" + num;
            }
            if (gs.user.Chars.GetStub(ch.Id) == null)
            {
                S stub = new S();
                stub.Id = ch.Id;
                stub.Name = ch.Name;
                gs.user.Chars.Stubs.Add(stub);
            }
        }

        /// <summary>
        /// When gs.ch is the same character, its level, currencies, tutorials, notifications, skins
        /// and pending commands replace the ones just loaded.
        /// </summary>
        public virtual void UpdateFromLocalData(GameState gs, Character ch)
        {
            if (gs == null || gs.ch == null || ch == null || gs.ch == ch || gs.ch.Id != ch.Id) return;
            ch.Level = gs.ch.Level;
            ch.Currencies = gs.ch.Currencies;
            ch.Tutorials = gs.ch.Tutorials;
            ch.CharacterNotifications = gs.ch.CharacterNotifications;
            ch.SkinTypes = gs.ch.SkinTypes;
            ch.UpdateCommands = gs.ch.UpdateCommands;
        }

        /// <summary>
        /// A copy with only what other players see: id, name, level and look.
        /// </summary>
        public virtual Character CreateSimpleCharacter(GameState gs, Character ch)
        {
            if (ch == null) return null;
            C simple = new C();
            simple.Id = ch.Id;
            simple.Name = ch.Name;
            simple.Level = ch.Level;
            simple.SkinTypes = ch.SkinTypes != null ? new List<SkinType>(ch.SkinTypes) : new List<SkinType>();
            return simple;
        }

        /// <summary>
        /// Loads the user's character (the current one when charId is empty) and makes it gs.ch.
        /// </summary>
        public virtual Character LoadMyCharacter(GameState gs, string charId = "")
        {
            if (gs == null || gs.user == null || gs.user.Chars == null) return null;
            if (String.IsNullOrEmpty(charId)) charId = gs.user.Chars.CurrId;
            if (gs.ch != null && gs.ch.Id == charId) return gs.ch;
            if (gs.user.Chars.GetStub(charId) == null) return null;

            Character ch = Load(charId, gs.repoFact);
            if (ch == null) return null;
            gs.prevCh = gs.ch;
            gs.ch = ch;
            gs.user.Chars.CurrId = charId;
            UpdateOnLoad(gs);
            return ch;
        }

        /// <summary>
        /// Readies a character just put in gs.ch.
        /// </summary>
        public virtual void UpdateOnLoad(GameState gs)
        {
            if (gs == null || gs.ch == null) return;
            if (gs.ch.Level < 1) gs.ch.Level = 1;
            if (gs.ch.Tutorials == null) gs.ch.Tutorials = new List<CharacterTutorial>();
            if (gs.ch.SkinTypes == null) gs.ch.SkinTypes = new List<SkinType>();
            if (gs.ch.UpdateCommands == null) gs.ch.UpdateCommands = new List<Command>();
            if (gs.fact != null)
            {
                NotificationService noteServ = gs.fact.GetInstance<NotificationService>();
                noteServ.CheckNotifications(gs);
            }
        }

        /// <summary>
        /// The user's characters, as other players would see them, for the character list.
        /// </summary>
        public Result LoadCharsComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            List<Character> list = new List<Character>();
            if (gs.user.Chars != null)
            {
                foreach (CharacterStub stub in gs.user.Chars.Stubs)
                {
                    if (stub == null) continue;
                    Character ch = (gs.ch != null && gs.ch.Id == stub.Id) ? gs.ch : Load(stub.Id, gs.repoFact);
                    Character simple = CreateSimpleCharacter(gs, ch);
                    if (simple != null) list.Add(simple);
                }
            }
            return new Result() { Ok = true, Name = "LoadChars", Data = list };
        }

        /// <summary>
        /// Adds a character for a subscriber who has fewer than MaxCharacters; the current one
        /// stays in play.
        /// </summary>
        public Result CreateCharComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            if (!gs.user.IsSubscriber(gs)) return new Result("You must be a subscriber to create new characters.", false);
            if (gs.user.Chars == null) gs.user.Chars = new CharacterList();
            if (gs.user.Chars.GetCount() >= MaxCharacters) return new Result("You can only have " + MaxCharacters + " characters.", false);

            Character ch = CreateCharacterObject();
            SetupNewCharacter(gs, ch);
            if (!Save(ch, gs.repoFact)) return new Result("Failed to create the character.", false);
            IUserService userServ = gs.fact.GetInstance<IUserService>();
            if (userServ != null) userServ.Save(gs.user, gs.repoFact);
            return new Result() { Ok = true, Name = "CreateChar", Data = CreateSimpleCharacter(gs, ch) };
        }
    }
}

using System;
using System.Collections.Generic;
using Domain;
using Common;

namespace Services
{
    /// <summary>
    /// Users of type T are kept in the repository under their Id. Each user also has a public
    /// DataUser row under its DatabaseId, which other players see.
    /// </summary>
    public class BaseUserService<T> : IUserService, IService where T : User, new()
    {
        public const int MinPasswordLength = 6;
        public const int MaxPasswordLength = 50;
        public const int MinScreenNameLength = 3;
        public const int MaxScreenNameLength = 20;
        public const int MinRanchNameLength = 4;
        public const int MaxRanchNameLength = 40;

        /// <summary>
        /// A new user with a fresh id and its database row; it is not saved here.
        /// </summary>
        public virtual User CreateNewUser(GameState gs)
        {
            T user = new T();
            user.Id = HashUtils.NewGuid();
            user.CreatedOn = DateTime.UtcNow;
            SetupDatabaseUser(gs, user);
            return user;
        }

        /// <summary>
        /// Gives the user a DatabaseId if it has none and writes its public DataUser row.
        /// </summary>
        protected virtual void SetupDatabaseUser(GameState gs, User user)
        {
            if (gs == null || gs.repoFact == null || user == null) return;

            IQueryRepository<DataUser> repo = gs.repoFact.Find<DataUser>() as IQueryRepository<DataUser>;
            if (repo == null) return;
            DataUser du = null;
            if (user.DatabaseId < 1)
            {
                user.DatabaseId = repo.CreateNewRowId(null, 1);
            }
            else
            {
                du = repo.Load(user.DatabaseId.ToString());
            }
            if (du == null)
            {
                du = new DataUser();
            }
            du.Id = user.DatabaseId;
            du.UserId = user.Id;
            du.Name = user.Name;
            du.SecondName = user.SecondName;
            repo.Save(du, "");
        }

        /// <summary>
        /// Whether logging in with a site account that has no game user yet makes one.
        /// </summary>
        public virtual bool AllowUserCreationFromAccount()
        {
            return false;
        }

        /// <summary>
        /// Gives the newly created gs.user what every user starts with.
        /// </summary>
        public virtual void SetupNewStuff(GameState gs)
        {
            if (gs == null || gs.user == null) return;
            if (gs.user.Chars == null) gs.user.Chars = new CharacterList();
            if (gs.user.CharacterNotification == null) gs.user.CharacterNotification = new List<CharacterNotification>();
            if (gs.user.MonetizationItemsBought == null) gs.user.MonetizationItemsBought = new List<MonetizationItemBought>();
        }

        public virtual User Load(string id, IRepositoryFactory repoFact)
        {
            if (String.IsNullOrEmpty(id) || repoFact == null) return null;
            IRepository<T> repo = repoFact.Find<T>();
            if (repo == null) return null;
            return repo.Load(id);
        }

        public virtual bool Save(User user, IRepositoryFactory repoFact, string id = "")
        {
            T tuser = user as T;
            if (tuser == null || repoFact == null) return false;
            IRepository<T> repo = repoFact.Find<T>();
            if (repo == null) return false;
            return repo.Save(tuser, id ?? "");
        }

        /// <summary>
        /// The first user whose field (e.g. "DatabaseId") has the value, or null.
        /// </summary>
        public virtual IUserStub LoadStubBy(GameState gs, string field, string value)
        {
            if (gs == null || gs.repoFact == null || String.IsNullOrEmpty(field) || String.IsNullOrEmpty(value)) return null;
            IQueryRepository<T> repo = gs.repoFact.Find<T>() as IQueryRepository<T>;
            if (repo == null) return null;
            IList<T> users = repo.QueryOnOneField(field, value, false);
            if (users == null || users.Count < 1) return null;
            return users[0];
        }

        /// <summary>
        /// Counts the first login of each day: LoginDays grows by one, and DailyBonusDays counts the
        /// days in a row, starting again at 1 after a day without login. It grants nothing.
        /// </summary>
        public virtual void CheckDailyBonus(GameState gs)
        {
            if (gs == null || gs.user == null) return;
            DateTime now = DateTime.UtcNow;
            DateTime lastDay = gs.user.LastLoginTime.Date;
            if (gs.user.LoginDays > 0 && lastDay == now.Date) return;

            if (gs.user.LoginDays > 0 && lastDay == now.Date.AddDays(-1))
            {
                gs.user.DailyBonusDays++;
            }
            else
            {
                gs.user.DailyBonusDays = 1;
            }
            gs.user.LoginDays++;
            gs.user.LastLoginTime = now;
        }

        public Result CheckDailyBonusComm(GameState gs, Command comm)
        {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            CheckDailyBonus(gs);
            Save(gs.user, gs.repoFact);
            return new Result()
            {
                Ok = true,
                Name = "CheckDailyBonus",
                Data = gs.user.DailyBonusDays,
            };
        }

        /// <summary>
        /// Only site accounts ("Username") are checked; other networks supply their own e-mail.
        /// </summary>
        public virtual string EmailError(GameState gs, string email, string networkName)
        {
            if (networkName != "Username") return "";
            if (String.IsNullOrEmpty(email)) return "Please enter your e-mail address.";
            email = email.Trim();
            if (email.Length > 100) return "The e-mail address is too long.";
            int at = email.IndexOf('@');
            if (at < 1 || at != email.LastIndexOf('@') || email.IndexOf(' ') >= 0) return "Please enter a valid e-mail address.";
            int dot = email.LastIndexOf('.');
            if (dot < at + 2 || dot == email.Length - 1) return "Please enter a valid e-mail address.";
            return "";
        }

        public virtual string PasswordError(GameState gs, string password)
        {
            if (String.IsNullOrEmpty(password)) return "Please enter a password.";
            if (password.Length < MinPasswordLength) return "Passwords must be at least " + MinPasswordLength + " characters.";
            if (password.Length > MaxPasswordLength) return "Passwords must be at most " + MaxPasswordLength + " characters.";
            return "";
        }

        /// <summary>
        /// Screen names hold letters, digits and underscores (shown as spaces).
        /// </summary>
        public virtual string ScreenNameError(GameState gs, string name, string networkName)
        {
            if (String.IsNullOrEmpty(name)) return "Please enter a screen name.";
            if (name.Length < MinScreenNameLength) return "Screen names must be at least " + MinScreenNameLength + " characters.";
            if (name.Length > MaxScreenNameLength) return "Screen names must be at most " + MaxScreenNameLength + " characters.";
            foreach (char c in name)
            {
                if (!Char.IsLetterOrDigit(c) && c != '_') return "Screen names may only use letters, numbers and _.";
            }
            return "";
        }

        /// <summary>
        /// The ranch name is the user's second name. A server also updates the public row.
        /// </summary>
        public virtual bool SaveRanchName(GameState gs, string name)
        {
            if (gs == null || gs.user == null || String.IsNullOrEmpty(name)) return false;
            name = name.Trim();
            if (name.Length < MinRanchNameLength || name.Length > MaxRanchNameLength) return false;
            gs.user.SecondName = name;
            if (gs.IsServer) SetupDatabaseUser(gs, gs.user);
            return Save(gs.user, gs.repoFact);
        }

        /// <summary>
        /// Pays the user's current character (tokens go to the user). Another user is loaded,
        /// changed and saved; the player of this state is changed in place and told of it.
        /// </summary>
        public virtual bool SendCurrencyToUser(GameState gs, string userId, long currencyTypeId, long quantity, string reason)
        {
            if (gs == null || gs.fact == null || gs.repoFact == null || String.IsNullOrEmpty(userId)) return false;
            CurrencyService currServ = gs.fact.GetInstance<CurrencyService>();
            if (gs.user != null && gs.user.Id == userId)
            {
                return currServ.AddCurrency(gs, currencyTypeId, quantity, 0, 0, 0, quantity, reason, false, false, true, "");
            }

            User other = Load(userId, gs.repoFact);
            if (other == null) return false;
            ICharacterService charServ = gs.fact.GetInstance<ICharacterService>();
            Character otherCh = LoadCurrentCharacter(gs, other);
            GameState otherGs = new GameState()
            {
                fact = gs.fact,
                repoFact = gs.repoFact,
                settings = gs.settings,
                data = gs.data,
                rs = new ResultSet(),
                user = other,
                ch = otherCh,
            };
            if (!currServ.AddCurrency(otherGs, currencyTypeId, quantity, 0, 0, 0, quantity, reason, false, false, false, "")) return false;
            if (otherCh != null && charServ != null) charServ.Save(otherCh, gs.repoFact);
            return Save(other, gs.repoFact);
        }

        /// <summary>
        /// Adds the notification to the player log of the user's current character.
        /// </summary>
        public virtual bool SendNotificationToUser(GameState gs, int notificationTypeId, long actionId1, long actionId2, string userId, string amount)
        {
            if (gs == null || gs.fact == null || gs.repoFact == null || gs.data == null || String.IsNullOrEmpty(userId)) return false;
            if (gs.user != null && gs.user.Id == userId && gs.ch != null)
            {
                NotificationService noteServ = gs.fact.GetInstance<NotificationService>();
                return noteServ.AddNotification(gs, notificationTypeId, actionId1, actionId2, amount);
            }
            if (gs.data.Get<NotificationType>(notificationTypeId) == null) return false;

            User other = Load(userId, gs.repoFact);
            Character otherCh = LoadCurrentCharacter(gs, other);
            if (otherCh == null) return false;
            if (otherCh.CharacterNotifications == null) otherCh.CharacterNotifications = new List<CharacterNotification>();
            long id = 1;
            int count = otherCh.CharacterNotifications.Count;
            if (count > 0 && otherCh.CharacterNotifications[count - 1] != null)
            {
                id = otherCh.CharacterNotifications[count - 1].Id + 1;
            }
            otherCh.CharacterNotifications.Add(new CharacterNotification()
            {
                Id = id,
                NotificationTypeId = notificationTypeId,
                ActionId1 = actionId1,
                ActionId2 = actionId2,
                Amount = amount,
            });
            ICharacterService charServ = gs.fact.GetInstance<ICharacterService>();
            return charServ != null && charServ.Save(otherCh, gs.repoFact);
        }

        /// <summary>
        /// The character the user plays now, or the first one listed when none is marked current.
        /// </summary>
        protected Character LoadCurrentCharacter(GameState gs, User user)
        {
            if (gs == null || gs.fact == null || user == null || user.Chars == null) return null;
            ICharacterService charServ = gs.fact.GetInstance<ICharacterService>();
            if (charServ == null) return null;
            string charId = user.Chars.CurrId;
            if (String.IsNullOrEmpty(charId) && user.Chars.GetCount() > 0)
            {
                charId = user.Chars.Stubs[0].Id;
            }
            if (String.IsNullOrEmpty(charId)) return null;
            return charServ.Load(charId, gs.repoFact);
        }
    }
}

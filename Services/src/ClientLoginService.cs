/*
 * Tracks a client's login state in three flags and moves the game between local play, online login
 * and logout. ShowInitialLoginScreen reads the stored login type from LocalRepositoryService. It
 * then either loads local data, resends stored credentials through LoginToServer, or shows the
 * Login screen. LoginToServer queues a Login batch through ClientCommandService. OnLogin then
 * handles the outcome: on error it changes screens; on success it records the user, loads the
 * game, shows menus, saves the character and marks the session online. OnLogout saves everything,
 * clears the shared GameState and marks the login type as none, so the next start shows the Login
 * screen.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Vhorse;
using Common;

namespace Services
{
    /// <summary>
    /// One instance holds the login flags, so every method here reads and writes the same session
    /// state.
    /// </summary>
    public class ClientLoginService : IService
    {
        public ClientLoginService()
        {
            HaveDownloadedUser = false;
            TriedToLogin = false;
            EverLoadedData = false;
        }

        #region Properties
        /// <summary>
        /// Set by OnLogin only when a real, non-local user id is present, and cleared by OnLogout;
        /// AreLoggedIn and first-login detection depend on it.
        /// </summary>
        public bool HaveDownloadedUser { get; set; }
        /// <summary>
        /// Set once LoginToServer has queued its commands and cleared when OnLogin takes the
        /// success path, so it is true while a reply is outstanding.
        /// </summary>
        public bool TriedToLogin { get; set; }
        /// <summary>
        /// Set by OnLogin when gs.data is present and reset by OnLogout.
        /// </summary>
        public bool EverLoadedData { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// A server state counts as logged in whenever factory, user and character exist. A client
        /// also needs a downloaded user whose id is not "LocalUserId", so local play returns false
        /// here.
        /// </summary>
        public virtual bool AreLoggedIn(GameState gs)
        {
            if (gs == null || gs.fact == null || gs.user == null || gs.ch == null) return false;
            if (gs.IsServer) return true;
            if (HaveDownloadedUser && !String.IsNullOrEmpty(gs.user.Id) && gs.user.Id != "LocalUserId") return true;
            return false;
        }

        /// <summary>
        /// Both msg and screenName must be non-empty for the error branch; if either is empty, the
        /// call is treated as a successful login.
        /// </summary>
        public virtual void OnLogin(GameState gs, string msg = "", string screenName = "")
        {
            if (gs == null || gs.fact == null) return;

            LocalRepositoryService localrepo = gs.fact.GetInstance<LocalRepositoryService>();
            IScreenService ss = gs.fact.GetInstance<IScreenService>();
            ITutorialService tu = gs.fact.GetInstance<ITutorialService>();

            if (!String.IsNullOrEmpty(msg) && !String.IsNullOrEmpty(screenName))
            {
                // We are in a login error mode
                string logintype = localrepo.Load(gs, "LoginTypeDataId");
                // On error, a player already in local mode keeps playing offline with the main
                // menu, the getting-started tutorial and quests. Anyone else sees the requested
                // screen carrying the message.
                if (logintype == "LoginTypeLocal")
                {
                    ss.RemoveAllScreens(gs, true, false, "LocalLoginDownloadDataFailure");
                    ss.ShowScreen(gs, "MainMenu", true);

                    // In this case we don't have a good ch, so we can't save...
                    tu.StartTutorial(gs, "gettingstarted", false);
                    ss.ShowScreen(gs, "Quests", true);
                }
                else
                {
                    ss.RemoveAllScreens(gs, true, false, "ONLOGIN");
                    ss.ShowScreen(gs, screenName, true, msg);
                }
            }
            else
            {
                // The success path needs a user, a character and game data; without them nothing
                // changes.
                if (gs.user == null || gs.ch == null | gs.data==null)
                {
                    return;
                }

                // Handle first time login since it's different
                bool firsttimelogin = false;
                // Only a server-issued id is stored under "OnlineUserId", which is what
                // ShowInitialLoginScreen reloads on the next start. firsttimelogin is true only
                // the first time HaveDownloadedUser flips in this session; OnLogout resets that
                // flag.
                if (gs.user != null && !String.IsNullOrEmpty(gs.user.Id) && gs.user.Id != "LocalUserId")
                {
                    localrepo.Save(gs, "OnlineUserId", gs.user.Id);
                    if (!HaveDownloadedUser) firsttimelogin = true;
                    HaveDownloadedUser = true;
                }

                TriedToLogin = false;
                if (gs.data != null)
                {
                    EverLoadedData = true;
                }

                // Get the game
                // For local Ids we have to do the game thing later
                if (gs.user != null && gs.user.Id!="LocalUserId")
                {
                    IGameService gameserv = gs.fact.GetInstance<IGameService>();
                    BaseGame game = gameserv.LoadGame(gs, gs.user.Id);
                    // Images of the previous game are cleared before the newly loaded game is
                    // assigned and shown.
                    gameserv.ClearGameImages(gs);
                    gs.game = game;
                    gameserv.ShowGame(gs, gs.game);
                }

                // End tutorials that haven't hit something yet
                CharacterTutorial curtut = tu.GetCurrentTutorial(gs);
                if (curtut != null)
                {
                    // A getting-started tutorial left unfinished from local play is closed once
                    // the player is online.
                    if (curtut.TutorialId == (int)TutorialId.GettingStarted && !curtut.Completed)
                    {
                        tu.FinishTutorial(gs, (int)TutorialId.GettingStarted);
                    }
                }

                // Go to start menu
                ss.RemoveAllScreens(gs, true, false, "OnLogin2");
                ss.ShowScreen(gs, "MainMenu", false);
                ss.ShowScreen(gs, "Quests", false);

                // Save it off
                ICharacterService charserv = gs.fact.GetInstance<ICharacterService>();
                // The character is saved after the screens change, so the repository holds the
                // state reached by this login.
                charserv.Save(gs.ch, gs.repoFact);

                // Set that we're in online mode
                localrepo.Save(gs, "LoginTypeDataId", "LoginTypeOnline");
                gs.Dispatch("hud");

                // Friends, requests and current games are fetched only on the first successful
                // login of a session.
                if (firsttimelogin) AfterUserLogin(gs);
            }
        }

        /// <summary>
        /// Sends two separate requests: one batch refreshes current games, the next loads friends,
        /// pending requests and completed app requests.
        /// </summary>
        public virtual void AfterUserLogin(GameState gs)
        {
            if (gs == null || gs.fact == null) return;
            ClientCommandService commserv = gs.fact.GetInstance<ClientCommandService>();
            IList<Command> commands = new List<Command>();
            Command comm = new Command();
            comm.Name = "UpdateCurrentGames";
            commands.Add(comm);
            commserv.GetData(gs, commands, false);

            // These will give the updated log in notifications...
            commands = new List<Command>();
            comm = new Command();
            comm.Name = "LoadFriends";
            commands.Add(comm);
            comm = new Command();
            comm.Name = "UpdateRequestList";
            commands.Add(comm);
            comm = new Command();
            comm.Name = "LoadCompletedAppRequests";
            commands.Add(comm);
            commserv.GetData(gs, commands, false);

        }

        /// <summary>
        /// Servers skip logout entirely. On a client, user, character, game data and game are saved
        /// before the GameState fields are nulled; the saves read those fields, so reversing the
        /// order would save nulls.
        /// </summary>
        public virtual void OnLogout(GameState gs, string errorMsg = "")
        {
            if (gs == null || gs.fact == null) return;

            if (gs.IsServer)
            {
                return;
            }

            // Save
            IUserService userserv = gs.fact.GetInstance<IUserService>();
            userserv.Save(gs.user, gs.repoFact);
            ICharacterService charserv = gs.fact.GetInstance<ICharacterService>();
            charserv.Save(gs.ch, gs.repoFact);
            IGameDataService gameDataService = gs.fact.GetInstance<IGameDataService>();
            gameDataService.SaveGameData(gs.data, gs.repoFact, gs.settings);
            IGameService gameserv = gs.fact.GetInstance<IGameService>();
            gameserv.SaveGame(gs, gs.game, true);
            gameserv.ClearGameImages(gs);

            gs.user = null;
            gs.ch = null;
            gs.game = null;
            gs.data = null;
            gs.friends = null;
            gs.world = null;
            gs.zone = null;
            gs.room = null;
            EverLoadedData = false;
            HaveDownloadedUser = false;
            // The animal collections are replaced with empty lists rather than nulled.
            gs.fullAnimals = new List<AnimalFull>();
            gs.animals = new List<Animal>();

            ClientCommandService commserv = gs.fact.GetInstance<ClientCommandService>();
            // Emptying both the queue and the pending commands stops replies from the old session
            // being applied after logout.
            commserv.ClearQueue();
            commserv.ClearPending();

            LocalRepositoryService localrepo = gs.fact.GetInstance<LocalRepositoryService>();
            // "LoginTypeNone" matches neither branch of ShowInitialLoginScreen, so the next start
            // shows the Login screen.
            localrepo.Save(gs, "LoginTypeDataId", "LoginTypeNone");
            gs.Dispatch("hud");

            IScreenService ss = gs.fact.GetInstance<IScreenService>();
            ss.RemoveAllScreens(gs, true, false, "Logout");
            ss.ShowScreen(gs, "Login", true, errorMsg);
        }

        /// <summary>
        /// Chooses the start-up path from the stored login type: local mode reloads local data, and
        /// online mode resends stored credentials. Anything else, or an incomplete stored user,
        /// clears the session and shows Login.
        /// </summary>
        public virtual void ShowInitialLoginScreen(GameState gs)
        {
            if (gs == null || gs.fact == null) return;

            LocalRepositoryService localrepo = gs.fact.GetInstance<LocalRepositoryService>();
            string logintype = localrepo.Load(gs, "LoginTypeDataId");
            IScreenService ss = gs.fact.GetInstance<IScreenService>();

            if (logintype == "LoginTypeLocal")
            {
                LoadLocalData(gs);
                return;
            }
            else if (logintype == "LoginTypeOnline")
            {
                string userid = localrepo.Load(gs, "OnlineUserId");
                IUserService userserv = gs.fact.GetInstance<IUserService>();
                User user = userserv.Load(userid, gs.repoFact);
                // All four credentials must be present because LoginToServer also returns early
                // without them; the Loading screen stays up while the request runs.
                if (user != null && 
                    !String.IsNullOrEmpty(user.NetworkId) && 
                    !String.IsNullOrEmpty(user.NetworkName) && 
                    !String.IsNullOrEmpty(user.Password) && 
                    !String.IsNullOrEmpty(user.Email))
                {
                    LoginToServer(gs, user.NetworkId, user.NetworkName, user.Password, user.Email, user.Name);
                    ss.ShowScreen(gs, "Loading", true);
                    return;
                }
            }

            // We get here if the above doesn't work...
            gs.user = null;
            gs.ch = null;
            gs.game = null;
            gs.Dispatch("hud");
            ss.ShowScreen(gs, "Login", true);
        }

        // Lets derived games handle the initial login themselves
        public virtual bool InterceptInitialLogin(GameState gs, string networkId, string networkName, string password, string email, string name)
        {
            return false;
        }


        /// <summary>
        /// name may be empty; the other four values are required. Login and three data loads go out
        /// as one batch, with Login listed first.
        /// </summary>
        public void LoginToServer(GameState gs, string networkId, string networkName, string password, string email, string name)
        {
            if (gs == null || gs.fact ==null) return;

            if (String.IsNullOrEmpty(networkId) ||  String.IsNullOrEmpty(networkName) ||  String.IsNullOrEmpty(password) 
                || String.IsNullOrEmpty(email)) return;

            if (InterceptInitialLogin(gs, networkId, networkName, password, email, name))
            {
                return;
            }
            
            ClientCommandService commserv = gs.fact.GetInstance<ClientCommandService>();

            // Send these commands to the network
            List<Command> commlist = new List<Command>();

            // Log in
            Command comm = new Command();
            comm.Name = "Login";
            comm.SetVar("email", email);
            comm.SetVar("networkid", networkId);
            comm.SetVar("networkname", networkName);
            comm.SetVar("password", password);
            comm.SetVar("name", name);
            commlist.Add(comm);

            // Load Data
            comm = new Command();
            comm.Name = "LoadCharData";
            commlist.Add(comm);
            comm = new Command();
            comm.Name = "LoadGameData";
            commlist.Add(comm);
            comm = new Command();
            comm.Name = "CheckDailyBonus";
            commlist.Add(comm);

            commserv.GetData(gs, commlist, false);
            // TriedToLogin is set as soon as the batch is handed over, before any reply; OnLogin
            // clears it.
            TriedToLogin = true;
        }

        /// <summary>
        /// Offline start-up: loads or creates the "LocalUserId" user and its character, then
        /// resumes an unfinished local game. It records local mode and then either requests fresh
        /// game data or goes straight to OnLocalDownloadData.
        /// </summary>
        public void LoadLocalData(GameState gs, bool downloadData=true)
        {
            if (gs == null || gs.fact==null || gs.repoFact==null || gs.settings==null) return;

            ITutorialService tu = gs.fact.GetInstance<ITutorialService>();

            // Load the data - don't need to reload it
            IGameDataService gamedataserv = gs.fact.GetInstance<IGameDataService>();
            // Game data already in memory is kept; SetupAfterLoad runs only on a fresh load.
            if (gs.data == null)
            {
                gs.data = gamedataserv.LoadGameData(gs.repoFact, gs.settings);
                if (gs.data != null)
                {
                    gamedataserv.SetupAfterLoad(gs.data, gs.fact, gs.settings, gs.repoFact, false);
                }
            }

            IScreenService ss = gs.fact.GetInstance<IScreenService>();
            IUserService userserv = gs.fact.GetInstance<IUserService>();
            User user = userserv.Load("LocalUserId", gs.repoFact);
            if (user != null)
            {
                gs.user = user;
            }
            else
            {
                gs.user = userserv.CreateNewUser(gs);
                if (gs.user != null)
                {
                    gs.user.Id = "LocalUserId";
                    gs.user.Name = "Local User";
                    gs.user.CreatedOn = DateTime.UtcNow;
                }
            }

            if (gs.user != null && gs.user.Chars == null)
            {
                gs.user.Chars = new CharacterList();
            }
            // The character id is derived from the user id; for the local user it becomes
            // "LocalUserIdx1".
            if (gs.user != null && gs.user.Chars != null && String.IsNullOrEmpty((gs.user.Chars).CurrId))
            {
                (gs.user.Chars).CurrId = gs.user.Id + "x1";
            }


            ICharacterService charserv = gs.fact.GetInstance<ICharacterService>();
            if (gs.user != null && gs.user.Chars != null)
            {
                Character ch = charserv.Load(gs.user.Chars.CurrId, gs.repoFact);
                if (ch != null)
                {
                    // This has to be done first because there is a lot of dependence on having the data
                    // loaded (ch.GubbinVoidSums, ie)
                    if (gs.ch != null) charserv.UpdateFromLocalData(gs, ch);
                    gs.ch = ch;

                    // If it has a current tutorial we don't want to start the tutorial and
                    // clobber the current state
                    CharacterTutorial curtut = tu.GetCurrentTutorial(gs);
                    // An existing tutorial is left in place, with its arrows and message hidden
                    // and the current game dropped. Otherwise the getting-started tutorial is
                    // requested from the server and started locally.
                    if (curtut != null)
                    {
                        tu.HideAllArrows(gs);
                        tu.HideMessage(gs);
                        gs.game = null;
                    }
                    else
                    {
                        // Start the tutorial
                        Command comm = new Command();
                        comm.Name = "StartTutorial";
                        comm.SetVar("tutorialname", "gettingstarted");
                        IQueueService qserv = gs.fact.GetInstance<IQueueService>();
                        ClientCommandService commserv = gs.fact.GetInstance<ClientCommandService>();
                        commserv.GetData(gs, comm, false);
                        // In this case we don't have a good ch, so we can't save...
                        tu.StartTutorial(gs, "gettingstarted", false);
                    }
                    gs.ch = ch;
                }
                else
                {
                    // With no stored character, a new one is set up, given the derived id, linked
                    // as the user's current character and saved before the tutorial starts.
                    gs.ch = charserv.CreateCharacterObject();
                    charserv.SetupNewCharacter(gs, null);
                    if (gs.ch != null && gs.user != null)
                    {
                        gs.ch.Id = gs.user.Id + "x1";
                        if (gs.user.Chars == null) gs.user.Chars = new CharacterList();
                        gs.user.Chars.CurrId=gs.ch.Id;
                        charserv.Save(gs.ch, gs.repoFact);


                        Command comm = new Command();
                        comm.Name = "StartTutorial";
                        comm.SetVar("tutorialname", "gettingstarted");
                        IQueueService qserv = gs.fact.GetInstance<IQueueService>();
                        ClientCommandService commserv = gs.fact.GetInstance<ClientCommandService>();
                        commserv.GetData(gs, comm, false);
                        // In this case we don't have a good ch, so we can't save...
                        tu.StartTutorial(gs, "gettingstarted", false);
                    }
                }

                // Get the game
                IGameService gameserv = gs.fact.GetInstance<IGameService>();
                if (gs.settings != null)
                {
                    // Only an unfinished game stored under "LocalGameId" is resumed and shown with
                    // the main menu and quests.
                    BaseGame game = gameserv.LoadGame(gs, "LocalGameId");
                    if (game != null && !game.GameIsOver)
                    {
                        gameserv.ClearGameImages(gs);
                        gs.game = game;
                        gameserv.ShowGame(gs, gs.game);
                        ss.ShowScreen(gs, "MainMenu", true);
                        ss.ShowScreen(gs, "Quests", true);
                    }
                }
            }
                
            // Each call checks the daily bonus, increments LoginTimes and saves the user.
            userserv.CheckDailyBonus(gs);
            if (gs.user != null)
            {
                gs.user.LoginTimes++;
            }
            userserv.Save(gs.user, gs.repoFact);

            // Set that we're in local mode
            LocalRepositoryService localrepo = gs.fact.GetInstance<LocalRepositoryService>();
            // Recording "LoginTypeLocal" makes the next ShowInitialLoginScreen call LoadLocalData
            // again.
            localrepo.Save(gs, "LoginTypeDataId", "LoginTypeLocal");

            // With downloadData, the Loading screen is shown and a LoadGameData request sent;
            // otherwise the menu is shown at once through OnLocalDownloadData.
            if (downloadData)
            {
                Command comm = new Command();
                comm.Name = "LoadGameData";
                gs.Dispatch("hud");
                ss.RemoveAllScreens(gs, true, false, "");
                ss.ShowScreen(gs, "Loading", true);
                ClientCommandService commserv = gs.fact.GetInstance<ClientCommandService>();
                commserv.GetData(gs, comm, false);
            }
            else
            {
                OnLocalDownloadData(gs);
            }

        }


        /// <summary>
        /// Completes local start-up by clearing all screens and showing the main menu.
        /// </summary>
        public virtual void OnLocalDownloadData(GameState gs)
        {
            if (gs == null || gs.fact == null) return;

            IScreenService ss = gs.fact.GetInstance<IScreenService>();
            ss.RemoveAllScreens(gs, true, false, "");

            {
                ss.ShowScreen(gs, "MainMenu", true);
            }
        }

        #endregion
    }
}

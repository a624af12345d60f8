using System;
using System.Collections.Generic;
using Domain;

namespace Services
{
    /// <summary>
    /// Keeps the player's saved game in the repository under the game's id. Games without a board
    /// (the RPGs) have nothing to draw; board games override ShowGame and ClearGameImages.
    /// </summary>
    public class GameService : IGameService, IService
    {
        public virtual BaseGame LoadGame(GameState gs, string gameId)
        {
            if (gs == null || gs.repoFact == null || String.IsNullOrEmpty(gameId)) return null;
            IRepository<BaseGame> repo = gs.repoFact.Find<BaseGame>();
            if (repo == null) return null;
            return repo.Load(gameId);
        }

        /// <summary>
        /// An offline game is kept under "LocalGameId", an online one under the user's id.
        /// </summary>
        public virtual bool SaveGame(GameState gs, BaseGame game, bool saveNow)
        {
            if (gs == null || gs.repoFact == null || game == null) return false;
            if (String.IsNullOrEmpty(game.Id))
            {
                if (gs.user == null) return false;
                game.Id = gs.user.Id == "LocalUserId" ? "LocalGameId" : gs.user.Id;
            }
            IRepository<BaseGame> repo = gs.repoFact.Find<BaseGame>();
            if (repo == null) return false;
            return repo.Save(game, "");
        }

        public virtual void ShowGame(GameState gs, BaseGame game)
        {
        }

        public virtual void ClearGameImages(GameState gs)
        {
        }

        /// <summary>
        /// The current team must be played by this user: on one device every human team is, the
        /// computer's teams have no user.
        /// </summary>
        public virtual bool IsMyTurn(GameState gs, BaseGame game, bool showMessage)
        {
            if (gs == null || gs.user == null || game == null) return false;
            string msg = null;
            if (game.GameIsOver)
            {
                msg = "The game is over.";
            }
            else
            {
                BaseTeam team = game.GetTeamById(game.CurrentTeam);
                if (team == null || String.IsNullOrEmpty(team.UserId) || team.UserId != gs.user.Id)
                {
                    msg = "It is not your turn.";
                }
            }
            if (msg != null && showMessage)
            {
                gs.Message(msg);
            }
            return msg == null;
        }

        public virtual bool IsValidUserId(GameState gs, BaseGameStub game, string userId)
        {
            if (game == null || game.Teams == null || String.IsNullOrEmpty(userId)) return false;
            foreach (BaseTeam team in game.Teams)
            {
                if (team != null && team.UserId == userId) return true;
            }
            return false;
        }

        /// <summary>
        /// Every skin of the game data.
        /// </summary>
        public virtual IList<Skin> GetSkinList(GameState gs, BaseGame game, Character ch)
        {
            List<Skin> list = new List<Skin>();
            if (gs == null || gs.data == null || gs.data.Skins == null) return list;
            foreach (Skin skin in gs.data.Skins)
            {
                if (skin != null) list.Add(skin);
            }
            return list;
        }

        /// <summary>
        /// Gives the team the skin, keeps the game and shows it again when it is the one played.
        /// </summary>
        public virtual void SetSkinId(GameState gs, BaseGame game, int skinId, int teamId)
        {
            if (gs == null || game == null) return;
            BaseTeam team = game.GetTeamById(teamId);
            if (team == null || (gs.data != null && gs.data.Get<Skin>(skinId) == null)) return;
            team.SkinId = skinId;
            SaveGame(gs, game, false);
            if (gs.game == game)
            {
                ShowGame(gs, game);
            }
        }
    }
}

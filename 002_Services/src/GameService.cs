using System;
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
    }
}

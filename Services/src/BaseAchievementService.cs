using System;
using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// Keeps the achievements each character of this device has earned (in the local store under
	/// "Achievements" + character id, as space-separated ids) and hands new achievements and scores
	/// to the platform to post.
	/// </summary>
	public abstract class BaseAchievementService : IAchievementService, IService
	{
		public const string AchievementsKey = "Achievements";

		protected abstract void PostScoreActual(GameState gs, long score);
		protected abstract void PostAchievementActual(GameState gs, int achievementId);

		public bool HasAchievement(GameState gs, int achievementId)
		{
			return LoadAchievementIds(gs).Contains(achievementId);
		}

		/// <summary>
		/// Records the achievement for the current character and posts it; one already earned is
		/// neither recorded nor posted again.
		/// </summary>
		public void PostAchievement(GameState gs, int achievementId)
		{
			if (gs == null || gs.fact == null || gs.ch == null)
			{
				return;
			}
			IList<int> ids = LoadAchievementIds(gs);
			if (ids.Contains(achievementId))
			{
				return;
			}
			ids.Add(achievementId);
			LocalRepositoryService repo = gs.fact.GetInstance<LocalRepositoryService>();
			repo.Save(gs, AchievementsKey + gs.ch.Id, string.Join(" ", ids));
			PostAchievementActual(gs, achievementId);
		}

		public void PostScore(GameState gs, long score)
		{
			if (gs == null)
			{
				return;
			}
			PostScoreActual(gs, score);
		}

		private IList<int> LoadAchievementIds(GameState gs)
		{
			List<int> ids = new List<int>();
			if (gs == null || gs.fact == null || gs.ch == null)
			{
				return ids;
			}
			LocalRepositoryService repo = gs.fact.GetInstance<LocalRepositoryService>();
			string text = repo.Load(gs, AchievementsKey + gs.ch.Id);
			if (string.IsNullOrEmpty(text))
			{
				return ids;
			}
			foreach (string part in text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int id;
				if (int.TryParse(part, out id) && !ids.Contains(id))
				{
					ids.Add(id);
				}
			}
			return ids;
		}
	}
}

using Domain;

namespace Services
{
	/// <summary>
	/// A score is the current player's quantity of the currency its score type counts (experience,
	/// money, catches, ...); score types that count none have no score.
	/// </summary>
	public class ScoreService : IScoreService, IService
	{
		public virtual long GetScore(GameState gs, int scoreTypeId)
		{
			if (gs == null || gs.fact == null || gs.data == null)
			{
				return 0;
			}
			ScoreType st = gs.data.Get<ScoreType>(scoreTypeId);
			if (st == null || st.CurrencyTypeId < 1)
			{
				return 0;
			}
			return gs.fact.GetInstance<CurrencyService>().GetQuantity(gs, st.CurrencyTypeId);
		}
	}
}

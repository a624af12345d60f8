using Domain;

namespace Services.Combinat
{
	/// <summary>
	/// Settings and services of the board game Combinat.
	/// </summary>
	public class CombinatSetupService : SetupService
	{
		public override void SetupServiceOverrides(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings)
		{
			new CombinatFactorySetupService().Setup(fact, repoFact, settings);
		}
	}
}

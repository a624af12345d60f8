using Domain;

namespace Services.Combinat
{
	/// <summary>
	/// The services every game uses, with the board game's own game service and play screen.
	/// </summary>
	public class CombinatFactorySetupService : FactorySetupService
	{
		public override void Setup(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings)
		{
			if (fact == null || repoFact == null || settings == null)
			{
				return;
			}
			base.Setup(fact, repoFact, settings);
			fact.Inject<IGameService>(new CombinatService());
			fact.Inject<IGameUIHandler>(new CombinatUIHandler());
		}
	}
}

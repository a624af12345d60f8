/*
 * When the result is Ok and its Data is ProjectileGenData, this handler gives it to the factory's
 * IProjectileService to build. A missing state, factory, data or service returns false with
 * nothing created.
 */
using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// Another player's projectile (Data: its ProjectileGenData) starts flying here too.
	/// </summary>
	public class AddProjectileHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "AddProjectile";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			ProjectileGenData pd = res != null ? res.Data as ProjectileGenData : null;
			if (gs == null || gs.fact == null || pd == null || !res.Ok)
			{
				return false;
			}
			IProjectileService projService = gs.fact.GetInstance<IProjectileService>();
			if (projService == null)
			{
				return false;
			}
			// The bare data is wrapped in a new FullProjectileGenData, which the service fills in
			// as it builds the projectile.
			projService.Create(gs, new FullProjectileGenData() { Pd = pd });
			return true;
		}
	}
}

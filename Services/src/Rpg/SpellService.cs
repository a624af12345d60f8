using Common;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Casting the spells of the game data. The caster's client checks the cast, tells the server
	/// (SendSpellCastCommandToServer) and shoots the spell's projectile, which the projectile
	/// service announces to the zone. The server checks the cast again in CastSpellComm.
	/// </summary>
	public class SpellService : ISpellService, IService
	{
		public const string CastSpellCommand = "CastSpell";

		/// <summary>
		/// The player's character casts the spell at the target (a monster id, or empty to shoot
		/// along rot, degrees). The result carries the projectile shot.
		/// </summary>
		public virtual Result CastSpell(GameState gs, int spellId, string targetId, float rot)
		{
			if (gs == null || gs.fact == null || gs.ch == null)
			{
				return new Result("No character to cast with", false);
			}
			Result check = CheckCast(gs, spellId, targetId);
			if (!check.Ok)
			{
				return check;
			}
			Spell spell = (Spell)check.Data;
			ProjectileGenData pd = new ProjectileGenData()
			{
				Id = HashUtils.NewGuid(),
				AttackerId = gs.ch.Id,
				TargetId = targetId ?? "",
				Rot = rot,
				Spell = spell,
			};
			Command comm = new Command();
			comm.Name = CastSpellCommand;
			comm.SetVar("spellid", spellId.ToString());
			comm.SetVar("targetid", pd.TargetId);
			comm.SetVar("projectileid", pd.Id);
			SendSpellCastCommandToServer(gs, comm);

			IProjectileService projService = gs.fact.GetInstance<IProjectileService>();
			if (projService != null)
			{
				projService.Create(gs, new FullProjectileGenData() { Pd = pd, ArtUrl = spell.ArtUrl });
			}
			return new Result() { Ok = true, Name = CastSpellCommand, Data = pd };
		}

		/// <summary>
		/// Sends the cast through the client command service; clients in a zone send it to the
		/// zone's server instead.
		/// </summary>
		public virtual void SendSpellCastCommandToServer(GameState gs, Command comm)
		{
			if (gs == null || gs.fact == null || comm == null)
			{
				return;
			}
			gs.fact.GetInstance<ClientCommandService>().GetData(gs, comm);
		}

		/// <summary>
		/// The server's check of a cast (spellid at targetid) by the player's character.
		/// </summary>
		public Result CastSpellComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			Result check = CheckCast(gs, comm.GetInt("spellid"), comm.GetVar("targetid"));
			if (!check.Ok)
			{
				return check;
			}
			Spell spell = (Spell)check.Data;
			return new Result() { Ok = true, Msg = "You cast " + spell.Name };
		}

		/// <summary>
		/// A spell of the game data, cast by a living character at nothing or at a living monster
		/// of the zone. The result's Data is the spell.
		/// </summary>
		protected virtual Result CheckCast(GameState gs, int spellId, string targetId)
		{
			Spell spell = gs.data != null ? gs.data.Get<Spell>(spellId) : null;
			if (spell == null)
			{
				return new Result("Unknown spell", false);
			}
			IMonster caster = gs.ch as IMonster;
			if (caster == null)
			{
				return new Result("This character can't cast spells", false);
			}
			if (caster.GetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life) < 1)
			{
				return new Result("You can't cast while dead", false);
			}
			if (!string.IsNullOrEmpty(targetId))
			{
				IMonsterGenService monsterService = gs.fact.GetInstance<IMonsterGenService>();
				IWorldMonster target = monsterService != null ? monsterService.FindMonster(gs, targetId) : null;
				if (target == null || target.DataObject == null)
				{
					return new Result("There is no such target", false);
				}
				if (target.DataObject.GetStat((int)CStatGroupEnum.Primary, (int)CPrimaryStatEnum.Life) < 1)
				{
					return new Result(target.GetName(gs) + " is already dead", false);
				}
			}
			return new Result() { Ok = true, Data = spell };
		}
	}
}

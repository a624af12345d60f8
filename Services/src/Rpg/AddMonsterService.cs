using System;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Fills a zone with monsters when its room first loads: a number of monsters of the game's
	/// monster types, scaled by the zone's monster density, spread over the zone away from its
	/// walls. Games with their own creatures override AddSpecificMonsters.
	/// </summary>
	public class AddMonsterService : IAddMonsterService, IService
	{
		public const int MonstersPerZone = 20;
		public const float WallMarginPercent = 0.1f;

		protected MyRandom dice = new MyRandom();

		public virtual MonsterGenData CreateMonsterGenData()
		{
			return new MonsterGenData();
		}

		public virtual void AddSpecificMonsters(GameState gs, World world, Zone zone, string charid)
		{
			if (gs == null || gs.fact == null || world == null || zone == null)
			{
				return;
			}
			RpgGameData data = gs.data as RpgGameData;
			if (data == null || data.MonsterTypes == null || data.MonsterTypes.Count < 1)
			{
				return;
			}
			IMonsterGenService monS = gs.fact.GetInstance<IMonsterGenService>();
			if (monS == null)
			{
				return;
			}
			float size = ZoneGenService.DefaultZoneSize;
			IZoneGenService zonS = gs.fact.GetInstance<IZoneGenService>();
			if (zonS != null)
			{
				size = zonS.GetZoneSize(gs);
			}
			float margin = size * WallMarginPercent;

			// The zone seed fixes which monsters stand where.
			MyRandom rand = new MyRandom(zone.Seed % 1000000000 + 44117);
			int count = (int)Math.Round(MonstersPerZone * Math.Max(0, zone.MonsterDensity));
			for (int i = 0; i < count; i++)
			{
				MonsterType mtype = data.MonsterTypes[rand.Next() % data.MonsterTypes.Count];
				if (mtype == null)
				{
					continue;
				}
				MonsterGenData md = CreateMonsterGenData();
				md.MonsterTypeId = mtype.Id;
				md.Level = 1;
				md.ZoneTypeId = zone.ZoneTypeId;
				md.Seed = zone.Seed % 1000000 + dice.Next() % 100000000;
				md.X = MathUtils.FloatRange(margin, size - margin, rand);
				md.Z = MathUtils.FloatRange(margin, size - margin, rand);
				md.Rot = MathUtils.FloatRange(0f, 360f, rand);

				Result res = monS.AddMonsterComm(gs, new Command() { Name = "MoveMonster", Data = md });
				if (res != null && gs.rs != null)
				{
					gs.rs.AddResult(res);
				}
			}
		}
	}
}

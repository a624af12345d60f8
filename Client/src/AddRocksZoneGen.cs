using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services;

/// <summary>
/// Pairs a rock type with its zone and zone-type entries, the computed selection weight and the
/// points reserved for it during the special-rock pass.
/// </summary>
class FullRockType
{
	public RockType rockType;
	public string assetCategory = "rockprefabs";	// Set to "rockprefabs" for the default.  Could be anything for other places in the game.
	public string assetName = String.Empty;
	public string fullURL = String.Empty;
	public ZoneRockType zoneTypeRock;
	public ZoneRockType zoneRock;
	public int numPlaced;
	public float minSizeScale;
	public float maxSizeScale;
	public float weight;

	public IList<MyPoint> PlacedRocks;

	public FullRockType()
	{
		PlacedRocks = new List<MyPoint>();
	}
}

public class AddRocksZoneGen : IZoneGenerator
{

	public AddRocksZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null)
			return;
		GenerateOne(gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
	}

	public const float BaseRockChance = .01f;

	public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
	{
		UnityGameState ugs = gs as UnityGameState;
		if (ugs == null)
			return;
		// Zone generation can happen over a couple frames so we can more quickly move to a new scene
		ugs.StartCoroutine(InnerGenerate(gs, zone, zoneType, startx, starty, endx, endy));
	}

	/// <summary>
	/// Runs as a coroutine and places nothing when any input is missing or the range is empty.
	/// Every random stream below is seeded from zone.Seed.
	/// </summary>
	protected IEnumerator InnerGenerate(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
	{
		if (gs == null || gs.zd == null || zone == null || zone.RockTypes == null || zoneType == null || zoneType.RockTypes == null ||
				endx <= startx || endy <= starty)
			yield break;

		int dx = endx - startx;
		int dy = endy - starty;

		IArtService ias = gs.fact.GetInstance<IArtService>();
		IZoneGenService zgs = gs.fact.GetInstance<IZoneGenService>();

		RpgGameData data = gs.data as RpgGameData;
		if (data == null)
			yield break;

		// A type is used only when it is listed on both the zone and the zone type and is found in
		// the game data.
		IList<FullRockType> rockTypes = new List<FullRockType>();
		foreach (ZoneRockType zrt in zone.RockTypes)
		{
			ZoneRockType ztr = null;
			foreach (ZoneRockType zt in zoneType.RockTypes)
			{
				if (zt.RockTypeId == zrt.RockTypeId)
				{
					ztr = zt;
					break;
				}
			}
			if (ztr == null)
				continue;
			RockType rt = data.Get<RockType>(zrt.RockTypeId);
			if (rt == null)
				continue;
			// Zero chance scales are handled here rather than below.
			if (rt.ChanceScale <= 0 || ztr.ChanceScale <= 0)
				continue;

			// Weights are relative and never normalised. For example, scales of 2, 0.5 and 1 give
			// a weight of 1, the same as three scales of 1.
			float weight = rt.ChanceScale * ztr.ChanceScale * zrt.ChanceScale;
			// ChanceScale can be zero, which would cause weight to equal zero.  In that case, it would then be impossible to select the rock type below.  Weight does NOT have to equal one.		
			if (weight <= 0)
				continue;
			FullRockType frt = new FullRockType();
			frt.zoneRock = zrt;
			frt.zoneTypeRock = ztr;
			frt.rockType = rt;
			frt.weight = weight;
			frt.assetName = rt.Name + "Prefab.prefab";
			frt.fullURL = frt.assetName;
			frt.assetCategory = "rockprefabs";
			frt.minSizeScale = MathUtils.Max(0.1f, zrt.MinSizeScale * ztr.MaxSizeScale);
			frt.maxSizeScale = MathUtils.Max(frt.minSizeScale, zrt.MaxSizeScale * ztr.MaxSizeScale);
			rockTypes.Add(frt);
		}

		float chanceScale = 1;

		// Apply any density overrides at the zone/zoneType level.
		chanceScale *= zoneType.RockDensity;
		chanceScale *= gs.zd.zone.RockDensity;

		// Need different randoms for each zone so the overall shape is the same per zone
		// Initially seeded with zone.Seed below however early rand usage made the generated zone look identical to the height map.
		// Could just generate more perlin noise without these initial rand calls, but this will work and it changes the shape
		// of the perlin noise without changing the WorldGenResult.
		MyRandom choiceRand = new MyRandom(zone.Seed % 2000000000 + 0000002382389);
		MyRandom chanceRand = new MyRandom(zone.Seed % 2000000000 + 0000015434454);
		MyRandom cullRand = new MyRandom(zone.Seed % 2000000000 + 0000001532454);
		MyRandom limitRand = new MyRandom(zone.Seed % 2000000000 + 0000002735209);
		// Candidate cells are every third x and y. Special rock points are snapped to this same
		// step so the grid pass lands on them exactly.
		int skipSize = 3;	// Smaller means more rocks and more processing

		int minSpecialRockSeparation = 16;	// Minimum space between the special rocks specified in the rockTypes.

		// Distance from any mountain edge to start looking here
		int edgeSize = (int)((gs.zd.ZoneEdgePercent * gs.zd.hwid));
		// For example, with dx = dy = 512, this gives 1/1024 * 3 * 0.9 ≈ 0.0026 of jitter either
		// way.
		float posDelta = (1f / (dx + dy)) * skipSize * .9f;

		int totalNumPlaced = 0;

		if (UnityZoneGenService.WorldGenTest)
		{
			edgeSize = 4;
		}
		foreach (FullRockType frt in rockTypes)
		{
			if (frt.rockType == null || frt.rockType.MaxPerZone < 1)
				continue;
			// This used to be intended to go from 25% of the MaxPerZone to 100% (random value).
			// However given the quantities (10 in the lowlands for lumber), let the system place more here to respect
			// the random value as a percentage rather than a count.
			// Excessive numbers will be filtered by the distance-separation check, so either way, this is semi-noise dependent.
			int maxCount = Math.Min(10, frt.rockType.MaxPerZone);
			int currNumPlaced = 0;
			for (int i = 0; i < maxCount; i++)
			{
				for (int j = 0; j < 10; j++)	// Try 10 times to place the rock
				{
					// Special rocks draw from limitRand only, so the number of tries does not
					// change the noise, choice or jitter streams.
					int x = MathUtils.IntRange(edgeSize, gs.zd.hwid - edgeSize, limitRand);
					int y = MathUtils.IntRange(edgeSize, gs.zd.hhgt - edgeSize, limitRand);
					// Snapping to multiples of skipSize matches the grid loop below as long as
					// startx and starty are multiples of skipSize. Generate passes 0 for both.
					x = x - (x % skipSize);
					y = y - (y % skipSize);

					WorldObject wo0 = zgs.FindWorldLocation(gs, x, y, 5);
					if (wo0 != null)
						continue;

					// Don't want rocks right next to the the road
					// Trees use 3, rocks should be bigger, but the path is already cleared.
					if (gs.zd.GetDistanceToRoad(y, x) <= minSpecialRockSeparation / 2)
						continue;

					// ok becomes true when a reserved point of any type lies within 16 cells on
					// both axes. The candidate is then dropped and the next try is made.
					bool ok = false;
					foreach (FullRockType frt0 in rockTypes)
					{
						if (ok)
							break;
						foreach (MyPoint cp in frt0.PlacedRocks)
						{
							if (Math.Abs(cp.X - x) <= minSpecialRockSeparation && Math.Abs(cp.Y - y) <= minSpecialRockSeparation)
							{
								ok = true;
								break;
							}
						}
					}
					if (!ok)
					{
						MyPoint pt = new MyPoint(x, y);
						frt.PlacedRocks.Add(pt);
						currNumPlaced++;
						break;
					}
				}
			}
			// The grid pass later adds to this count, and the weighted choice skips types that
			// have reached MaxPerZone.
			frt.numPlaced = currNumPlaced;
		}		

		// Need an rand to match the perlin noise function
		MyRandom rand = new MyRandom(zone.Seed % 2000000000 + 0000015434454);

		// Using these two for perlin, more keys the more detail, while smaller persistence makes the peaks smoother
		NoiseService ns = gs.fact.GetInstance<NoiseService>();
		float pers = .4f;	// Persistence defines the amplitude and frequency for the next octave instance, amp multiplied by pers, freq multiplied by lacunarity.
		float amp = .6f;
		float freq = 15;	// This parameter defines the step in the x coordinate for which the perlin noise iterator is invoked.
														//		Lower values makes the noise smaller and is appropriate for binary and signed noise.
		int octaves = 2;		// This parameter defines how many octaves are used to invoke the perlin noise function.
		// Generate all the perlin data now, one time, for the whole map
		float[,] chances = ns.Perlin(gs, pers, freq, amp, octaves, rand.Next(),
																							endx - startx, endy - starty, (double)0f,
																							0/*xFreq*/, 0/*yFreq*/);

		// Place the default rocks
		// y always goes across the x axis so it can run in large row-sized steps
		for (int x = startx; x < endx; x += skipSize)
		{
			for (int y = starty; y < endy; y += skipSize)
			{
				WorldObject wo0 = zgs.FindWorldLocation(gs, x, y, 5);
				if (wo0 != null)
					continue;

				// Make sure the type matches for the current zone
				if (gs.zd.worldZoneIds[x, y] != zone.Id)
					continue;

				// Do not add rocks where there are roads (this alpha is set with that value)
				// The idea is that this prevents the mesh from looking rocky on the road.
				if (gs.zd.alphas[x, y, 2] > 0)
					continue;

				FullRockType frt = null;
				bool nearPlacedRock = false;
				// FIRST, check the special rocks (those defined in rockTypes) to see if they belong here
				foreach (FullRockType frt0 in rockTypes)
				{
					if (frt0.PlacedRocks == null)	// Make sure nulls don't break the selection logic!
						continue;
					foreach (MyPoint cp in frt0.PlacedRocks)
					{
						if (Math.Abs(cp.X - x) <= minSpecialRockSeparation &&
								Math.Abs(cp.Y - y) <= minSpecialRockSeparation)
						{
							if (cp.X == x && cp.Y == y)
							{
								frt = frt0;
								break;
							}
							else
								nearPlacedRock = true;
						}
					}
				}
				// If we are near a placed rock then move on.
				// This prevents the regular rock code from re-creating the special ones.
				if (nearPlacedRock && frt == null)
					continue;


				// Get any possible perlin noise check
				float currChance = BaseRockChance * chanceScale;
				// The noise magnitude is capped at 1, so the chance never exceeds BaseRockChance *
				// chanceScale. Reserved special rocks skip this roll.
				currChance *= Math.Min(1, Math.Abs(chances[x - startx, y - starty]));
				if (frt == null && chanceRand.NextDouble() > currChance)
					continue;

				// Check for distance to the road
				// NOTE: This AND the chance similarity portion of the generator affect overall rock count significantly,
				//				 especially with the "0" common rocks that only get placed this way.
				if (gs.zd.GetDistanceToRoad(y, x) <= 5 && frt == null)
					continue;

				// Ok, now we find some rock to create
				if (frt == null)
				{
					float totalWeight = 0; ;
					// We will do enough iterations so that each rock has a chance for being chosen and it's chance of being chosen is
					// determined by it's weight.
					for (int j = 0; j < 2; j++)
					{
						foreach (FullRockType frt0 in rockTypes)
						{
							if (frt0.rockType != null
									&& frt0.rockType.MaxPerZone > 0
									&& frt0.numPlaced >= frt0.rockType.MaxPerZone)
								continue;
							if (j == 0)
							{
								totalWeight += frt0.weight;
							}
							else
							{
								totalWeight -= frt0.weight;
								if (totalWeight <= 0)
								{
									frt = frt0;
									break;
								}
							}
						}
						if (j == 0)
							totalWeight = (float)(totalWeight * choiceRand.NextDouble());
					}
				}
				if (frt == null)
					continue;

				// Calculate a random deviation from the center coordinates (valid for both x and z directions)
				float px = x + MathUtils.FloatRange(-posDelta, posDelta, rand);
				float pz = y + MathUtils.FloatRange(-posDelta, posDelta, rand);
				// Samples the ground height under the jittered point.
				float py = gs.zd.SampleHeight((float)px, 1000.0f, (float)pz);

				// Don't place normal rocks below the water line.
				if (!frt.PlacedRocks.Any(p => p.X == x && p.Y == y) && py <= gs.zd.WaterHeight)
					continue;

				// Yields after every 20th rock so placement spreads over frames. The counter
				// increments before the test, so the first yield comes after 20 rocks.
				if (++totalNumPlaced % 20 == 0)
					yield return 1;

				// Create a world location for it
				MyPointF pos = new MyPointF(px, py, pz);

				string name = frt.rockType.Name;
				MyPointF rot = new MyPointF();
				rot.Y = 0;
				rot.X = 0;
				rot.Z = (float)MathUtils.FloatRange(0, 360, rand);

				// Scale is set by the front-end to full size currently
				MyPointF scale = new MyPointF();


				// Save this, whether the placement below succeeds or not.
				// It doesn't hinder retry later.
				frt.numPlaced++;

				// Completely replace the amount normally generated when this special category is set (for now).
				if (frt.rockType.MaxPerZone == 0)
				{
					// Only types with MaxPerZone 0 whose name starts with "Rock" get a tilt on all
					// axes and a non-uniform scale between 0.6 and 1.5.
					if (frt.rockType.Name != null && frt.rockType.Name.IndexOf("Rock") == 0)
					{
						rot.X = (float)MathUtils.FloatRange(0, 360, rand);
						rot.Z = (float)MathUtils.FloatRange(0, 360, rand);
						scale.X = (float)MathUtils.FloatRange((float)0.6, (float)1.5, rand);
						scale.Y = (float)MathUtils.FloatRange((float)0.6, (float)1.5, rand);
						scale.Z = (float)MathUtils.FloatRange((float)0.6, (float)1.5, rand);
					}
				}




				// Start high for all rocks.
				// This appears to be the best setting for static world objects.
				float cullDistMult = (float)MathUtils.FloatRange(0.9f, 1.8f, cullRand);
				if (gs.IsMobile())
				{
					cullDistMult *= 0.5f;  // Since the detail distance is fairly far.
				}

				// Set the position in alphamaps consistently, since the shaders rely upon them.
				// We store this as a translated world coordinate since it does not need rotation (prefab does it).
				// Will need to be fixed if we ever apply skew.
				int ipy = (int)px + (int)((px) / 128f);
				int ipx = (int)pz + (int)((pz) / 128f);
				// Drops rocks whose mapped cell falls outside the height grid before the cell is
				// marked or the stub is added.
				if (ipx < 0 || ipy < 0 || ipx >= gs.zd.hwid || ipy >= gs.zd.hhgt)
					continue;
				if (gs.zd.worldObjects != null)
					gs.zd.worldObjects[ipx, ipy] = 1000 + frt.rockType.Id;
				StaticWorldObjectStub stub = new StaticWorldObjectStub(frt.fullURL, name, pos, rot, frt.assetCategory, cullDistMult, scale);

				// This handler will set the default shader and colormap stuff
				stub.OnPlacedHandler = new OnWorldStubPlaced(OnRockPlaced);
				zgs.AddStaticWorldObject(gs, stub);
			}
		}
	}

	/// <summary>
	/// Callback run once the stub is instantiated. It always replaces the rock's shader with
	/// BaseRockMaterial.
	/// </summary>
	public void OnRockPlaced(GameState gs, StaticWorldObjectStub stub, object placedObj)
	{
		if (gs == null || gs.fact == null) // the zonegen service can load stuff when saving a game so we need to handle null I think
			return;
		GameObject a = placedObj as GameObject;

		// This needs to always die, we don't want the main shader overriding stuff on a rock.
		IZoneGenService genService = gs.fact.GetInstance<IZoneGenService>();
		genService.ReplaceShader(gs, stub, placedObj, "BaseRockMaterial");
	}
}

/*
 * Places trees, bushes and water plants over a zone's terrain grid and turns each placement into a
 * static world object. Generate empties every terrain cell's tree instances and then has
 * GenerateOne start InnerGenerate as a coroutine on the Unity game state. InnerGenerate builds the
 * tree and bush categories, maps the zone's tree types onto the current zone type, trims each
 * category, adds water plants and gives each prototype either a Perlin chance grid or a flat
 * chance. AddTreeListToZone then walks the grid for trees, bushes and water items in turn, and
 * AddTreeActual picks each object's variant, position, rotation and scale. Every random generator
 * is seeded from zone.Seed plus fixed offsets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services;

//------------------------------------------------------------------------------
// add trees
//------------------------------------------------------------------------------
public class AddTreesZoneGen : IZoneGenerator
{
		/// <summary>
		/// Suffixes that mark art variants of a base tree. SetupTreeTypeOverrides removes each of
		/// them from other tree types' ArtUrl, and a result equal to the base ArtUrl records that
		/// type under the matching suffix.
		/// </summary>
		public static String [] TreeOverrideNames = {
    // main season bare and young overrides
"Fall", "Young", "Bare", "FallYoung"
    };
    /// <summary>
    /// Counts the grid cells written to worldObjects in world-gen test mode. It is static, so it
    /// adds up across zones and instances and is never reset here.
    /// </summary>
    public static int numTreesAdded = 0;

/// <summary>
/// How many spaces between trees that we're skipping when doing small terrains.
/// So, space size of 4, will have to skip 4 spaces in both directions.
/// </summary>
public const int TreePlacementSkipSize = 12;
/// <summary>
/// Passed as the starting skip size for the bush pass. Trees use TreePlacementSkipSize, which is
/// also the bridge clearance radius and the tree category's skipSize.
/// </summary>
public const int BushPlacementSkipSize = 3;
/// <summary>
/// Starting skip size for the water item pass. At 2 it is not above AddTreeListToZone's base step,
/// so water cells get no thinning.
/// </summary>
public const int WaterItemPlacementSkipSize = 2;

/// <summary>
/// How many spaces between trees that we're skipping when doing non-mobile terrains.
/// So, space size of 4, will have to skip 4 spaces in both directions.
/// </summary>
public const int FinalSkipSize = 2;

/// <summary>
/// Tree category size scale, multiplied by BushSizeScale on mobile (2.0 * 1.5 = 3.0). It caps the
/// random height scale drawn in AddTreeActual.
/// </summary>
public const float BaseSizeScale = 2.0f;
public const float BushSizeScale = 1.5f;
public const float MaxBushPlaceChance = 0.25f;

public static int bushesMissed = 0;
public static int bushesAdded = 0;

public AddTreesZoneGen ()
{
}

/// <summary>
/// Runs over the whole map, from (0,0) to (hwid, hhgt). If TerrainGridSize is zero, no cells are
/// cleared but generation still starts.
/// </summary>
public void Generate(GameState gs)
{
	if (gs == null || gs.zd == null)
	{
		return;
	}

	for (int j = 0; j < gs.zd.TerrainGridSize; j++)
	{
		for (int i = 0; i < gs.zd.TerrainGridSize; i++)
		{
			// Clears any tree instances left on each terrain cell before new placement, so
			// repeated runs do not add to old ones.
			gs.zd.SetTerrainData(j, i, "treeInstances", new TreeInstance[0]);
		}
	}

	GenerateOne(gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
}

/// <summary>
/// Generates within the rectangle startx..endx, starty..endy. Placement runs as a coroutine, so it
/// finishes after this returns.
/// </summary>
public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
{
	UnityGameState ugs = gs as UnityGameState;
	// A coroutine needs the Unity game state as host. Any other GameState means nothing is
	// generated.
	if (ugs == null)
	{
		return;
	}

	ugs.StartCoroutine(InnerGenerate(gs, zone, zoneType, startx, starty, endx, endy));
}

private IEnumerator InnerGenerate(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy)
{
	if (gs == null || gs.zd == null || zone == null || zoneType == null)
	{
		yield break;
	}

	// An empty or inverted rectangle yields nothing.
	if (endx <= startx || endy <= starty)
	{
		yield break;
	}

	// Noise grid side length, at least 513. For example, a 1024-wide region gives 1024, while a
	// 300-wide region still gives 513. It also scales frequency later by size/513.
	int size = Math.Max(513, Math.Max(endx - startx, endy - starty));
	RpgGameData data = gs.data as RpgGameData;
	if (data == null)
	{
		yield break;
	}
	// Used only to pick which surplus prototypes to drop when trimming categories to numItems.
	MyRandom choiceRand = new MyRandom(zone.Seed + 3241 + zone.Id * 13 + zone.ZoneTypeId * 5);
	IZoneGenService zgs = gs.fact.GetInstance<IZoneGenService>();

	IList<TreeCategory> categories = SetupTreeCategories(gs, zone, zoneType);
	if (categories == null)
	{
		yield break;
	}

    IList<FullTreePrototype> fullList = new List<FullTreePrototype>();

	if (zone.TreeTypes == null)
	{
		yield break;
	}
	// Working copy, so entries replaced in the remapping step below leave zone.TreeTypes
	// untouched.
	IList<ZoneTreeType> tlist = new List<ZoneTreeType>(zone.TreeTypes);

    float overrideChance = 0;
    IList<FullZoneOverride> treeOverrides = new List<FullZoneOverride>();
    IList<FullZoneOverride> bushOverrides = new List<FullZoneOverride>();

    // Each current override gets two entries with the same zone type and scale: one to receive a
    // tree pick and one to receive a bush pick. overrideChance sums their scales.
    if (gs.zd.currOverrides != null)
    {
        foreach (ZoneOverride zo in gs.zd.currOverrides)
        {
            FullZoneOverride full2 = new FullZoneOverride();
            full2.ZoneTypeId = zo.ZoneTypeId;
            full2.Scale = zo.Scale;
            treeOverrides.Add(full2);

            full2 = new FullZoneOverride();
            full2.ZoneTypeId = zo.ZoneTypeId;
            full2.Scale = zo.Scale;
            bushOverrides.Add(full2);
        }

        foreach (ZoneOverride zo2 in gs.zd.currOverrides)
        {
            overrideChance += zo2.Scale;
        }
    }

    overrideChance *= gs.zd.OverrideTreeZoneChance;
    overrideChance = 0;

    // Pass 0 fills the tree overrides and pass 1 the bush overrides. Within one override zone
    // type, a type counts as a bush only when its name starts with "Bush".
    for (int k = 0; k < 2; k++)
    {
        IList<FullZoneOverride> list2 = k == 0 ? treeOverrides : bushOverrides;
        bool bushes = k == 1;
        foreach (FullZoneOverride full in list2)
        {
            ZoneType ztype = data.Get<ZoneType>(full.ZoneTypeId);
            if (ztype == null || ztype.TreeTypes == null)
            {
                continue;
            }

            // Seed differs per override zone type and per pass, so the tree and bush picks draw
            // separate sequences.
            MyRandom rand2 = new MyRandom(zone.Seed + 313 + full.ZoneTypeId * 13 + k * 23);
            // first figure out the amount of scale
            float scaleBushes = 0;
            float pickBushes = -1;
            // Two-pass weighted pick by ChanceScale. Pass 0 sums the weights of matching types,
            // then a value in [0, sum) is drawn. Pass 1 subtracts each weight and assigns
            // TreeTypeId, treeType and variant overrides once the running value is zero or below.
            // Example: weights 1 and 3 with a draw of 2.5 give 1.5, then -1.5 at the second type.
            for (int kk = 0; kk < 2; kk++)
            {
                foreach (ZoneTreeType ztt in ztype.TreeTypes)
                {
                    TreeType tmp = data.Get<TreeType>(ztt.TreeTypeId);
                    if (tmp != null && tmp.Name != null)
                    {
                        bool isBush = tmp.Name.IndexOf("Bush") == 0;
                        if (isBush != bushes)
                        {
                            continue;
                        }
                        if (kk == 0)
                        {
                            scaleBushes += ztt.ChanceScale;
                        }
                        else
                        {
                            pickBushes -= ztt.ChanceScale;
                            if (pickBushes <= 0)
                            {
                                full.TreeTypeId = ztt.TreeTypeId;
                                full.treeType = tmp;
                                SetupTreeTypeOverrides(gs, full, tmp);
                            }
                        }
                    }
                }
                if (kk == 0 && scaleBushes > 0)
                {
                    pickBushes = (float)MathUtils.FloatRange(0, scaleBushes, rand2);
                }
            }
        }
    }

    // The world-gen test adopts the requested zone type as the current one. Otherwise the existing
    // current type is kept, and both it and the requested type must list tree types.
    if (UnityZoneGenService.WorldGenTest)
    {
        gs.zd.currentZoneType = zoneType;
    }

    // use the zone's existing types
    if (!UnityZoneGenService.WorldGenTest)
    {
	    if (gs.zd.currentZoneType == null || gs.zd.currentZoneType.TreeTypes == null || gs.zd.currentZoneType.TreeTypes.Count < 1
			|| zoneType.TreeTypes == null || zoneType.TreeTypes.Count < 1)
	    {
	    	yield break;
	   	}
	}

    // Remaps by position. For example, if an entry's id is at index 2 of zoneType.TreeTypes, it
    // takes the id at index 2 of currentZoneType.TreeTypes, or index 0 if the current list has
    // fewer than 3 entries. Ids not found in zoneType are left as they are.
    for (int i = 0; i < tlist.Count; i++)
    {
        ZoneTreeType ztt = tlist[i];
        // see what overall tree type this refers to. then find the index of that tree type in our current zone, and get the overall tree type
        // to use from there instead at this same index
        int index = -1;
        for (int j = 0; j < zoneType.TreeTypes.Count; j++)
        {
            if (zoneType.TreeTypes[j].TreeTypeId == ztt.TreeTypeId)
            {
                index = j;
                break;
            }
        }
        if (index >= 0 && gs.zd.currentZoneType != null)
        {
            tlist[i] = DomainSerializer.MakeCopy(ztt) as ZoneTreeType;
            if (index < gs.zd.currentZoneType.TreeTypes.Count)
            {
                // This writes into a local copy of the entry, so zone.TreeTypes is left as it was.
                tlist[i].TreeTypeId = gs.zd.currentZoneType.TreeTypes[index].TreeTypeId;
            }
            else
            {
                tlist[i].TreeTypeId = gs.zd.currentZoneType.TreeTypes[0].TreeTypeId;
            }
        }
    }

    // Builds one prototype per remaining entry that has art and also appears in the current zone
    // type. That current-zone-type entry (ztt2) supplies the zone-type frequency, amplitude and
    // chance scales.
    for (int i = 0; i < tlist.Count; i++)
    {
        ZoneTreeType ztt = tlist[i];
        TreeType ttype = data.Get<TreeType>(ztt.TreeTypeId);
        if (ttype == null || String.IsNullOrEmpty(ttype.ArtUrl))
        {
            continue;
        }

        // find the zone tree type
        ZoneTreeType ztt2 = null;
        if (gs.zd.currentZoneType.TreeTypes != null)
        {
            foreach (ZoneTreeType ztt3 in gs.zd.currentZoneType.TreeTypes)
            {
                if (ztt3.TreeTypeId == ztt.TreeTypeId)
                {
                    ztt2 = ztt3;
                    break;
                }
            }
        }
        if (ztt2 == null)
        {
            continue;
        }

	    // Construct our prototype
	    TreePrototype proto = new TreePrototype();
	    proto.bendFactor = 0.0f;

	    FullTreePrototype full = new FullTreePrototype();
	    full.zoneTree = ztt;
	    full.zoneTypeTree = ztt2;

	    full.treeType = ttype;
	    full.proto = proto;
	    // Index into tlist, not the prototype's final position in fullList.
	    full.prototypeIndex = i;

	    full.Name = full.treeType.Name;
	    // posRand drives jitter, rotation, height and width in AddTreeActual, and bareRand drives
	    // the variant choice in GetFinalTreeOverride. Both are seeded per tree type, so two
	    // prototypes of the same type share seeds.
	    full.posRand = new MyRandom(zone.Seed + ttype.Id * 23423 + 324);
        full.chanceRand = new MyRandom(zone.Seed + ttype.Id * 23 + 43535);
        full.bareRand = new MyRandom(zone.Seed % 23423243 + ttype.Id * 234231);
        SetupTreeTypeOverrides(gs, full, ttype);
        if (full.Name == null)
        {
            full.Name = "Tree";
        }
	    // A name starting with "Bush" goes to the bush category and any other name to the
	    // blank-prefix tree category. A null result only happens when there are no categories, for
	    // example when SetupTreeCategories got null input and returned an empty list.
	    TreeCategory tc = GetTreeCategoryFromName(categories, full.Name);
	    if (tc == null)
	    {
	    	continue;
	    }
	    if (tc.list == null)
	    {
	    	tc.list = new List<FullTreePrototype>();
	    }
	    tc.list.Add(full);
    }

    // How many of each we want
    foreach (TreeCategory cat in categories)
    {
    	if (cat.list == null)
	    {
	    	continue;
	    }
	    // Trims at random down to numItems, which is 2 trees and 3 bushes. For example, 5 tree
	    // prototypes lose 3 randomly chosen entries. Water plants are added after this, so they do
	    // not count toward the bush limit.
	    while (cat.list.Count > cat.numItems)
	    {
	        cat.list.RemoveAt(choiceRand.Next() % cat.list.Count);
	    }
        // Bushes get the bush override list at half the override chance. The blank-prefix tree
        // category gets the tree list at the full chance.
        if (cat.NamePrefix == "Bush")
        {
            cat.overrides = bushOverrides;
            cat.overrideChance = overrideChance * 0.5f;
        }
        else if (String.IsNullOrEmpty(cat.NamePrefix))
        {
            cat.overrides = treeOverrides;
            cat.overrideChance = overrideChance;
        }
	}

	// Flattened in category order, tree prototypes first and then bushes, and that order decides
	// the Perlin seeds below.
	fullList = new List<FullTreePrototype>();
	foreach (TreeCategory cat in categories)
    {
    	if (cat.list == null)
	    {
	    	continue;
	    }
	    foreach (FullTreePrototype full in cat.list)
	    {
	    	fullList.Add(full);
	    }
    }

    int numfull = fullList.Count;
    TreePrototype[] protos = new TreePrototype[numfull];
    for (int j = 0; j < numfull; j++)
    {
    	protos[j] = fullList[j].proto;
    }

    float waterHeight = gs.zd.WaterHeight;
    float densityMult = 1;

    // Appends up to two water item prototypes to fullList and to the bush category, so the loop
    // below covers them too.
    AddWaterPlants(gs, fullList, categories, zone, zoneType);

    NoiseService ns = gs.fact.GetInstance<NoiseService>();
    List<FullTreePrototype> treeList = new List<FullTreePrototype>();
    List<FullTreePrototype> bushList = new List<FullTreePrototype>();
    List<FullTreePrototype> waterList = new List<FullTreePrototype>();
    for (int i = 0; i < fullList.Count; i++)
    {
        FullTreePrototype full = fullList[i];
        // Water items always resolve to the Bush category whatever their name, so bushes below is
        // true for them as well.
        TreeCategory tcat = (full.treeType != null && full.treeType.IsWaterItem) ? GetTreeCategoryFromName(categories, "Bush") : GetTreeCategoryFromName(categories, full.Name);
        if (tcat == null || tcat.list == null)
        {
            continue;
        }

        if (full.zoneTree == null || full.zoneTypeTree == null || full.treeType == null)
        {
            continue;
        }

        bool bushes = tcat.NamePrefix == "Bush";
        // Each prototype goes to exactly one pass list, with water checked before bushes because
        // water items also count as bushes here.
        if (full.treeType.IsWaterItem)
        {
            waterList.Add(full);
        }
        else if (bushes)
        {
            bushList.Add(full);
        }
        else
        {
            treeList.Add(full);
        }

	    // final calculated vars
    	float wmod = (float) 0.4;
    	float mod = (float) 0.69;
    	float freq = 25;
    	int octaves = 2;
        // Bushes ignore multipliers that are zero or below, so their frequency stays positive. For
        // trees any multiplier applies, and a result of zero or below selects the flat-chance path
        // further down.
        if (!bushes || tcat.freqMult > 0)
        {
            freq *= tcat.freqMult;
        }
        mod *= tcat.ampMult;

	    // Assigned, not multiplied, so each prototype starts from its own category's density.
	    densityMult = tcat.densityMult; // this is basically clumpinessfactor

	    // make a perlin noise filter
    	int div = Math.Max(1, tcat.list.Count);

        {
            // Multiplies frequency by the zone entry, tree type and zone-type entry scales, with
            // the same positive-only rule for bushes, and then doubles it again for bushes.
            if (!bushes || full.zoneTree.FrequencyScale > 0)
            {
                freq *= full.zoneTree.FrequencyScale;
            }
            if (!bushes || full.treeType.FrequencyScale > 0)
            {
                freq *= full.treeType.FrequencyScale;
            }
            if (full.zoneTypeTree != null)
            {
                if (!bushes || full.zoneTypeTree.FrequencyScale > 0)
                {
                    freq *= full.zoneTypeTree.FrequencyScale;
                }
            }
            if (bushes)
            {
                freq *= 2;
            }

            // scale frequency for size differences (do this only at top of tree loop)
            if (size > 513)
            {
                // Example: size 1026 multiplies freq by 2, while at 513 it is unchanged.
                freq *= (1.0f * size / 513);
            }
        }

	    mod *= full.zoneTree.AmplitudeScale;
	    mod *= full.treeType.AmplitudeScale;

        if (full.zoneTypeTree != null)
        {
            mod *= full.zoneTypeTree.AmplitudeScale;
        }

        if (!UnityZoneGenService.WorldGenTest)
        {
            // Outside world-gen test mode the noise amplitude is cut to a fifth.
            mod *= 0.2f;
        }

	    // Mobile roughly doubles spacing, e.g. skip 12 becomes 26, and skips bushes entirely;
	    // water items use the bush category, so they are skipped too.
	    int skipSize = Math.Max(1, tcat.skipSize);
        if (gs.IsMobile())
        {
            skipSize++;
            skipSize *= 2;

            if (bushes)
            {
                continue;
            }
        }
        if (bushes)
    	{
            // Water items use a much higher frequency and amplitude and a step of 2. Other bushes
            // double frequency again and get a fifth of the amplitude.
            if (full.treeType.IsWaterItem)
            {
                mod *= 5.2f;
                freq *= 14.4f;
                skipSize = 2 + (gs.IsMobile() ? 1 : 0);
            }
            else
            {
                freq *= 2;
                mod *= 0.2f;
            }
	    }
    	// Density grows with skipSize to the power 1.5 when noise is used, or with its square root
    	// for the flat chance. Skip 12 gives 12 * 3.46 ≈ 41.6 or 3.46.
    	if (freq > 0)
    	{
    		densityMult *= skipSize * Mathf.Sqrt(skipSize);
    	}
    	else
    	{
			densityMult *= Mathf.Sqrt(skipSize);
		}

	    if (freq <= 0)
	    {
            // Flat per-cell chance. With unit density and scales at skip 12, this is 3.46 / 45 ≈
            // 0.077.
            full.chanceMult = densityMult * full.zoneTree.ChanceScale * full.zoneTypeTree.ChanceScale / 45;

            if (full.treeType.IsWaterItem)
            {
                // Water items on the flat path are offered at every candidate cell with chance 1
                // before the shoreline multiplier.
                full.chanceMult = 1;
            }
	    }
    	else
    	{
	    	full.chanceMult = densityMult * full.zoneTree.ChanceScale * full.zoneTypeTree.ChanceScale;

	    	// The seed depends on the prototype's position in fullList and grows quadratically, so
	    	// neighbouring prototypes get well-separated noise fields.
	    	int seed = zone.Seed + 563 * i + 67564 + 172341 * i * i;
	    	// A size × size grid. AddTreeListToZone reads it at [i - startx, j - starty].
	    	full.treeChances = ns.Perlin(gs, wmod, freq, mod, octaves, seed, size, size, -0, 0, 0);
	    }

	    // AddTreeListToZone uses freq zero or below to choose chanceMult over the noise lookup.
	    full.freq = freq;
    }
    // Three passes with list indexes 1 to 3, which seed distinct generators. The tree pass picks
    // at most one prototype per cell, while bushes and water place every prototype that wins its
    // own roll. The yields spread the passes across frames.
    AddTreeListToZone(gs, zone, zoneType, 1, treeList, TreePlacementSkipSize, startx, endx, starty, endy, false, false);
    yield return 1;
    AddTreeListToZone(gs, zone, zoneType, 2, bushList, BushPlacementSkipSize, startx, endx, starty, endy, true, false);
    yield return 1;
    AddTreeListToZone(gs, zone, zoneType, 3, waterList, WaterItemPlacementSkipSize, startx, endx, starty, endy, true, true);
    // add road trees, but only with final zone gen (indicated by the unity gs service WorldGenTest member, set in the world gen)
    if (!UnityZoneGenService.WorldGenTest)
    {
    	// Runs only after the three passes, and only outside world-gen test mode.
    	AddTreesAtZoneEdge(gs, fullList, categories, zone);
	}
}

/// <summary>
/// Walks the rectangle on a thinned grid and, at each surviving cell, weighs the list's prototypes
/// and hands the chosen ones to AddTreeActual. placeAllItems switches from a single weighted pick
/// to independent rolls. isWaterItem requires shoreline and bypasses the thinning, bridge, road,
/// zone and spawn checks.
/// </summary>
protected void AddTreeListToZone(GameState gs, Zone zone, ZoneType zoneType, int listIndex, List<FullTreePrototype> list, int startSkipSize, int startx, int endx, int starty, int endy, bool placeAllItems, bool isWaterItem)
{
    if (gs == null || gs.zd == null || zone == null || list == null || list.Count < 1)
    {
        return;
    }
    // New category objects, so their lists, overrides and override chance are the values
    // SetupTreeCategories sets, not the ones InnerGenerate filled in.
    IList<TreeCategory> categories = SetupTreeCategories(gs, zone, zoneType);
    IZoneGenService zgs = gs.fact.GetInstance<IZoneGenService>();

    float waterHeight = gs.zd.WaterHeight;
	// Seeded from gs.zone rather than the zone parameter, offset by the pass index.
	MyRandom rand = new MyRandom(gs.zone.Seed % 1000000000 + listIndex * 13254);
	MyRandom pickRand = new MyRandom(gs.zone.Seed % 1000000000 + listIndex * 2341983);
    // Step and keep chance. A start skip above 8 gives step = skip/4, otherwise the step stays 2.
    // The chance is (step/skip)^2. Trees at 12 give step 3 and chance 0.0625, and bushes at 3 give
    // step 2 and chance about 0.444. If zoneType.TreePerlinFrequencyScale is zero or below, the
    // chance is multiplied by 8.5.
    int skipSize = 2;
    double chance = 1.0;
    if (startSkipSize > skipSize)
    {
        int mult = 4;
        if (startSkipSize > (skipSize * mult))
        {
        	skipSize = startSkipSize / mult;
	    }
	    double factor = 1.0 * skipSize / startSkipSize;
	    chance *= factor * factor;

	    if (zoneType.TreePerlinFrequencyScale <= 0)
	    {
	    	chance *= 8.5;
	    }
	}
	// Half-width of the 5 × 5 shoreline check for water items.
	int r = 2;

	for (int i = startx; i < endx; i += skipSize)
	{
        if (i < 0 || i >= gs.zd.hwid)
        {
            continue;
        }
        for (int j = starty; j < endy; j += skipSize)
        {
            if (j < 0 || j >= gs.zd.hhgt)
            {
                continue;
            }
            // Thinning applies only to non-water lists, but rand is drawn for every cell either
            // way, which keeps the sequence the same.
            if (rand.NextDouble() > chance && !isWaterItem)
            {
                continue;
    	    }
    	    double skipChance = 1;
    	    if (isWaterItem)
    	    {
                int i2 = i;
                int j2 = j;
                bool canPlace = false;
                bool grounded = false;
                // A water item needs both a neighbouring cell more than 0.3 below the water level
                // and one more than 0.3 above it, that is, a shoreline. Passing cells get a
                // fivefold chance.
                for (int a = i2 - r; a <= i2 + r; a++)
                {
                    if (a < 0 || a >= gs.zd.hwid)
                    {
                        continue;
                    }
                    for (int b = j2 - r; b <= j2 + r; b++)
                    {
                        if (b < 0 || b >= gs.zd.hhgt)
                        {
                            continue;
                        }
                        float ht = gs.zd.GetInterpolatedHeight(b, a);
                        if (ht < waterHeight - 0.300f)
                        {
                            grounded = true;
                        }
                        if (ht > waterHeight + 0.300f)
                        {
                            canPlace = true;
                        }
                    }
                }
                if (!canPlace || !grounded)
                {
                    continue;
                }
                skipChance *= 5;
            }

            // skip placing trees on a bridge

            if (gs.zd.currBridges != null && !isWaterItem)
            {
                bool skip = false;
                // Clears a square of ±12 cells around every bridge point, for bushes as well as
                // trees.
                int r2 = TreePlacementSkipSize;

                foreach (MyPointF bp in gs.zd.currBridges)
                {
                    if (Math.Abs(i - bp.X) <= r2 && Math.Abs(j - bp.Y) <= r2)
                    {
                        skip = true;
                        break;
                    }
                }
                if (skip)
                {
                    continue;
                }
            }

            // want a straight road here
            if (UnityZoneGenService.WorldGenTest)
            {
	            // World-gen test only. Cells within 5 of a road stay clear.
	            if (gs.zd.roadDistances[i, j] <= 5 && !isWaterItem)
	            {
	                continue;
	            }

                // outside zone
                if (gs.zd.worldZoneIds[i, j] != zone.Id && !isWaterItem)
                {
                    int dist = 25;
                    int step = 4;
                    float fdist = 100000;
                    for (int r1 = i - dist; r1 <= (i + dist); r1 += step)
                    {
                        if (r1 < 0 || r1 >= gs.zd.hwid - 1)
                        {
                            continue;
                        }
                        for (int r2 = j - dist; r2 <= (j + dist); r2 += step)
                        {
                            if (r2 < 0 || r2 > gs.zd.hhgt - 1)
                            {
                                continue;
                            }
                            if (gs.zd.worldZoneIds[r1,r2] == zone.Id)
                            {
                                float dist1 = (float) Math.Sqrt(1.0f * (r1 - i) * (r1 - i) + (r2 - j) * (r2 - j));
                                if (dist1 < dist && dist1 < fdist)
                                {
                                    fdist = dist1;
                                }
                            }
                        }
                    }
                    if (fdist > dist)
                    {
                        continue;
                    }
                    skipChance *= (1 - fdist / dist);
                }
            }

        	// don't put trees near spawn points. that'll cause save/load issues because the system won't remember to neab out
        	// the tree
			Location wo = zgs.FindWorldLocation(gs, i, j, 5);
			// Any world location found within 5 of the cell blocks land items, but water items
			// ignore it.
			if (wo != null && !isWaterItem)
			{
				continue;
			}

            // Per-prototype chance: noise × chanceMult / list size, clamped at 0 and then
            // multiplied by skipChance. Example: noise 0.6, chanceMult 2 and two prototypes give
            // 0.6, or 3.0 with the water factor of 5.
            double tot = 0;
            for (int jj = 0; jj < list.Count; jj++)
            {
            	if (list[jj].freq <= 0)
            	{
                	list[jj].currChance = list[jj].chanceMult;
				}
				else
				{
            		list[jj].currChance = list[jj].treeChances[i - startx, j - starty] * list[jj].chanceMult / list.Count;
				}
            	if (list[jj].currChance < 0)
            	{
            		list[jj].currChance = 0;
            	}
            	list[jj].currChance *= skipChance;
            	tot += list[jj].currChance;
            }
            List<FullTreePrototype> toAdd = new List<FullTreePrototype>();
			if (!placeAllItems)
			{
	            // normalize
	            if (tot < 1)
	            {
	                // Raising the total to 1 leaves the remainder as the chance of placing
	                // nothing. For chances 0.2 and 0.1, a pick in [0,1) selects the first below
	                // 0.2, the second up to 0.3, and nothing otherwise. A total above 1 always
	                // picks one, in proportion to the chances.
	                tot = 1;
	            }
	            // get choice
	            double pick = rand.NextDouble() * tot;
	            // select
	            for (int jj = 0; jj < list.Count; jj++)
	            {
	                pick -= list[jj].currChance;
	                if (pick <= 0)
	                {
	                    toAdd.Add(list[jj]);
	                    break;
	                }
	            }
			}
			else
			{
				// place all items that have a good perlin chance
	            for (int jj = 0; jj < list.Count; jj++)
	            {
	                // Each prototype is rolled on its own, so several can land in one cell, and a
	                // chance of 1 or more always places.
	                double di = list[jj].currChance;

	                if (rand.NextDouble() < di)
	                {
	                    toAdd.Add(list[jj]);
	                }
	            }
			}
            foreach (FullTreePrototype full in toAdd)
            {
                // Water items go through the Bush category so that the bush height and size rules
                // apply.
                TreeCategory tcat = (full.treeType != null && full.treeType.IsWaterItem) ? GetTreeCategoryFromName(categories, "Bush") : GetTreeCategoryFromName(categories, full.Name);
                AddTreeActual(gs, zone, full, tcat, i, j);
            }
        }
    }
}

/*
Adds extra trees near roads along the edge of the map.
*/
private void AddTreesAtZoneEdge(GameState gs, IList<FullTreePrototype> fullList, IList<TreeCategory> categories, Zone zone)
{
	// Also off on mobile. Each tree prototype, but not bushes or water items, is scattered over
	// the whole awid × ahgt grid limited to a border band.
	if (UnityZoneGenService.WorldGenTest)
	{
		return;
	}

    if (gs == null || gs.zd == null || fullList == null || zone == null || categories == null)
    {
        return;
    }
    if (gs.IsMobile())
    {
        return;
    }

	MyRandom rand = new MyRandom(zone.Seed + 4234931);
	float maxDistFromRoad = 13;
	float chance = 0.20f;
    // Width of the border band. With awid 513, columns 0 to 7 and 507 to 512 qualify, and the same
    // holds for rows with ahgt.
    int skipTot = 7;

	// skip the trees in the middle of the map
	for (int jj = 0; jj < fullList.Count; jj++)
	{
        // only add trees, not bushes
        FullTreePrototype full = fullList[jj];
        // ignore water items
        if (full.treeType == null || full.treeType.IsWaterItem)
        {
            continue;
        }
        TreeCategory tcat = GetTreeCategoryFromName(categories, full.Name);
        if (tcat == null || tcat.list == null)
        {
            continue;
        }
        bool bushes = tcat.NamePrefix == "Bush";
        // skip bushes
        if (bushes)
        {
            continue;
        }

		for (int j = 0; j < gs.zd.awid; j++)
		{
			for (int jh = 0; jh < gs.zd.ahgt; jh++)
			{
				// Keeps a cell only if at least one coordinate is in the band, so interior cells
				// are skipped.
				if (j > skipTot && (gs.zd.awid - j) >= skipTot && jh > skipTot && (gs.zd.ahgt - jh) >= skipTot)
				{
					continue;
				}
				// 20% of border cells are tried, and of those only cells closer than 13 to a road
				// receive the prototype. Prototypes roll independently, so several can land on the
				// same cell.
				if (rand.NextDouble() > chance)
				{
					continue;
				}

				float distFromRoad = gs.zd.GetDistanceToRoad(j, jh);
				if (distFromRoad >= maxDistFromRoad)
				{
					continue;
				}

				// add at this spot
		        AddTreeActual(gs, zone, full, tcat, j, jh);
			}
		}
	}
}

/// <summary>
/// Returns two categories in this order: the blank-prefix tree category and the "Bush" category.
/// Null input returns an empty list, which later leaves every prototype without a category, so
/// nothing is placed.
/// </summary>
internal IList<TreeCategory> SetupTreeCategories(GameState gs, Zone zone, ZoneType zoneType)
{
    if (gs == null || gs.zd == null || zone == null || zoneType == null)
    {
        return new List<TreeCategory>();
    }
    List<TreeCategory> list = new List<TreeCategory> ();
    TreeCategory tcat = null;
	ZoneType currType = zoneType;

	tcat = new TreeCategory();
	// Tree density is the product of zone and zone-type density. Frequency multiplier is likewise
	// a product, with 2 items kept, skip 12 and size 2, or 3 on mobile.
	tcat.densityMult = zone.TreeDensity * zoneType.TreeDensity;
    tcat.NamePrefix = String.Empty;
    tcat.freqMult = zone.TreePerlinFrequencyScale * zoneType.TreePerlinFrequencyScale;
    tcat.numItems = 2;
    tcat.skipSize = TreePlacementSkipSize;
    tcat.sizeScale = BaseSizeScale;

    if (gs.IsMobile())
    {
        tcat.sizeScale *= BushSizeScale;
    }

    list.Add(tcat);

	// The bush category keeps its default densityMult and ampMult, multiplied by the bush density
	// and by 2. Its frequency is the zone's bush scale doubled, and it keeps 3 items with skip 3
	// and size 1.5.
	tcat = new TreeCategory();
    tcat.NamePrefix = "Bush";
    tcat.freqMult = zone.BushPerlinFrequencyScale;
    tcat.densityMult *= zone.BushDensity;
    tcat.freqMult *= 2;
    tcat.ampMult *= 2;
    tcat.posDeltaScale = 2;
    tcat.skipSize = 3;
    tcat.sizeScale = BushSizeScale;
    tcat.numItems = 3;
	list.Add(tcat);
	return list;
}

/// <summary>
/// Returns the container's base type unless an override is chosen. The chance is itself random,
/// rand × MaxOverrideTreeTypeChance, and a second roll must fall within it.
/// </summary>
private TreeType GetFinalTreeOverride(GameState gs, ITreeTypeContainer cont, int treeTypeId, Zone zone, MyRandom rand)
{
    if (gs == null || gs.zd == null || zone == null || cont == null)
    {
        return new TreeType();
    }
    TreeType ttype = cont.treeType;
    if (ttype == null)
    {
        return new TreeType();
    }

    // see if it has been chosen to be overridden
    double overrideChance = GetOverrideTreeChance(gs, treeTypeId, zone, rand);
    if (rand.NextDouble() > overrideChance)
    {
        return ttype;
    }

    int num = cont.overrideTreeTypes.Keys.Count;
    if (num < 1)
    {
        return ttype;
    }

    // override scales up to this number
    int testmax = 20;
    // Each variant gets a random weight from 0 to 19, and a pick from 1 to the total walks the
    // keys in enumeration order. Weights 3 and 7 map picks 1 to 3 to the first variant and 4 to 10
    // to the second. All-zero weights keep the base.
    int[] layerPick = new int[num];

    // pick random scales for arbitrary number of layers
    int totalscale = 0;
    for (int i = 0; i < layerPick.Length; i++)
    {
        layerPick[i] = rand.Next() % testmax;
        totalscale += layerPick[i];
    }

    if (totalscale == 0)
    {
        return ttype;
    }

    // see where it falls in the scale
    int pick = rand.Next() % totalscale + 1;
    int count = 0;
    foreach (string layerName in cont.overrideTreeTypes.Keys)
    {
        if (count >= layerPick.Length)
        {
            break;
        }
        pick -= layerPick[count];
        if (pick <= 0)
        {
            // this one!
            return cont.overrideTreeTypes[layerName];
        }
        count++;
    }
    return ttype;
}

private void SetupTreeTypeOverrides(GameState gs, ITreeTypeContainer cont, TreeType ttype)
{
    // Compares the base ArtUrl with "Winter" removed against each other type's ArtUrl with one
    // suffix removed. For example, base "PineWinter" gives "Pine", so "PineFall" is stored under
    // "Fall", and "PineFallYoung" matches only under "FallYoung". A later match for the same key
    // overwrites the earlier one.
    if (gs == null || ttype == null || ttype.ArtUrl == null || cont == null)
    {
        return;
    }
    RpgGameData data = gs.data as RpgGameData;
    if (data == null || data.TreeTypes == null)
    {
        return;
    }
    string str = ttype.ArtUrl;
    str = str.Replace("Winter", String.Empty);

    foreach (TreeType tt2 in data.TreeTypes)
    {
        if (tt2.ArtUrl != null && tt2.ArtUrl != ttype.ArtUrl)
        {
            foreach (string name in TreeOverrideNames)
            {
                if (tt2.ArtUrl.Replace(name, String.Empty) == str)
                {
                    cont.overrideTreeTypes[name] = tt2;
                }
            }
        }
    }
}

/// <summary>
/// The first blank-prefix category is the fallback. Otherwise the first category whose prefix
/// starts the name wins, so "BushFern" resolves to Bush and "Cattail" falls back to the tree
/// category.
/// </summary>
internal TreeCategory GetTreeCategoryFromName(IList<TreeCategory> list, String name)
{
    if (list == null)
    {
        return null;
    }

    // make sure to always return "blank" prefix when no bushes, etc is in the name
    TreeCategory retval = null;
    foreach (TreeCategory tc in list)
    {
        if (String.IsNullOrEmpty(tc.NamePrefix))
        {
            retval = tc;
            break;
        }
    }

    if (String.IsNullOrEmpty(name))
    {
        return retval;
    }


    foreach (TreeCategory tc in list)
    {
        if (!String.IsNullOrEmpty(tc.NamePrefix))
        {
            if (name.IndexOf(tc.NamePrefix) == 0)
            {
                return tc;
            }
        }
    }

    return retval;
}

//------------------------------------------------------------------------------

private void AddTreeActual(GameState gs, Zone zone, FullTreePrototype full, TreeCategory tcat, int x, int y)
{
    // posRand must be set, since every jitter, rotation and scale draw in this method uses it.
    if (gs == null || gs.zd == null || zone == null || full == null || tcat == null || full.posRand == null)
    {
        return;
    }

    // Pick random tree
    TreeType treetype = full.treeType;
    int ttid = 0;
    if (full.treeType != null)
    {
        ttid = full.treeType.Id;
    }
    // First-stage variant choice from the prototype's own overrides, using the shared bareRand.
    treetype = GetFinalTreeOverride(gs, full, full.treeType.Id, zone, full.bareRand);

    if (ttid == 0 || treetype == null)
    {
    	return;
    }

    {
        // pick a different tree type for a chance of overriding, but don't do it based on the first random pick, so that way we don't get
        // a potential infinite loop in the random number generator based on the perlin noise
        MyRandom bareRand = new MyRandom(zone.Seed + 214546 + x * 13 + y * 47);
        // bare trees
        if (bareRand.NextDouble() < tcat.overrideChance)
        {
            if (tcat.overrides != null && tcat.overrides.Count > 0)
            {
                // first figure out the amount of scale
                float scaleBushes = 0;
                float pickBushes = 0;
                for (int kk = 0; kk < 2; kk++)
                {
                    foreach (FullZoneOverride fzt in tcat.overrides)
                    {
                        if (fzt.treeType != null)
                        {
                            if (kk == 0)
                            {
                                scaleBushes += fzt.Scale;
                            }
                            else
                            {
                                pickBushes -= fzt.Scale;
                                if (pickBushes <= 0)
                                {
                                    treetype = GetFinalTreeOverride(gs, fzt, treetype.Id, zone, full.bareRand);
                                    break;
                                }
                            }
                        }
                    }
                    if (kk == 0 && scaleBushes > 0)
                    {
                        pickBushes = (float)MathUtils.FloatRange(0, scaleBushes, bareRand);
                    }
                }
            }
        }
    }

    float treeXRand = 0.5f;
    float treeZRand = 0.5f;

    // put pos in the middle-ish of where the map location is, so we don't have tree trunks halved by map spatialization
    float xx = x + (float)MathUtils.FloatRange(-treeXRand, treeXRand, full.posRand) + x / 128;
    float yy = y + (float)MathUtils.FloatRange(-treeZRand, treeZRand, full.posRand) + y / 128;
    float height = gs.zd.GetInterpolatedHeight(yy, xx);
    float waterHeight = gs.zd.WaterHeight;
    // Bushes below water - 0.1 are dropped unless they are water items, and trees below water -
    // 0.5 are dropped.
    if (tcat.NamePrefix == "Bush")
    {
        if (!full.treeType.IsWaterItem && height < waterHeight - 0.1f)
        {
            return;
        }
    }
    else if (height < waterHeight - 0.5f)
    {
        return;
    }
    float heightMod = 1;
    if (tcat.NamePrefix == "Bush")
    {
        heightMod = 0;
    }

    if (treetype == null)
    {
        return;
    }
    // ax × size.Y cancels back to height - heightMod, so trees sit one unit lower and bushes sit
    // at ground level. For example, height 20 gives a tree at 19.
    float ax = (1.0f * height - heightMod) / (gs.zd.size.Y);
    // The point's X comes from the jittered row value yy and its Z from xx. The world-gen record
    // below reads them back in the same order.
    MyPointF treePos = new MyPointF(yy, ax * gs.zd.size.Y, xx);
    // limit to a few degrees extra rotation
    float randDeg = 10;
    // All three angles are always drawn, which keeps posRand in step. Tilt of ±10 degrees survives
    // only for names containing "Bush", while every item gets a full random yaw.
    float rotx = (float) MathUtils.FloatRange(-randDeg, randDeg, full.posRand);
    float roty = (float) MathUtils.FloatRange(-randDeg, randDeg, full.posRand);
    float rot = (float) MathUtils.FloatRange(0, 360, full.posRand);
    if (full.Name.IndexOf("Bush") < 0)
    {
        rotx = 0;
        roty = 0;
    }
    MyPointF rot2 = new MyPointF(rotx, rot, roty);

    float steep = gs.zd.GetSteepness(xx, yy);
    if (steep < 45)
    {
        steep = 0;
    }

    // The index is appended to the art path, so ArtUrl "Trees/Oak" with index 2 gives
    // "Trees/Oak2Prefab.prefab".
    int fid = gs.zd.GetIndexForTree(gs, zone, treetype);

    string url = treetype.ArtUrl + fid + "Prefab.prefab";
    string name = treetype.Name;

    float heightS0 = 1.0f;
    if (full.treeType.IsWaterItem)
    {
        heightS0 = MathUtils.FloatRange(0.300f, 1.5f, full.posRand);
    }
    // The scale is uniform between 1 and max(0.5, sizeScale) × heightS0, then multiplied by a draw
    // from the type's MinScale..MaxScale. A tree category at 2 gives 1 to 2 before the type range
    // is applied.
    float heightS = Mathf.Max(0.5f, tcat.sizeScale) * heightS0;
    heightS = (float) MathUtils.FloatRange(1, heightS, full.posRand);
    heightS *= (float) MathUtils.FloatRange(treetype.MinScale, treetype.MaxScale, full.posRand);

    MyPointF lastScale = new MyPointF(heightS, heightS, heightS);

    {
	    // These two draws only advance posRand. The width that is used comes from the later draws:
	    // 1.875 to 2.5 for trees or 0.5 to 0.75 for bushes, times 3, and capped at 1 on mobile.
	    float width1 = MathUtils.FloatRange(2.4f, 2.9f, full.posRand);
	    float width2 = MathUtils.FloatRange(1.1f, width1, full.posRand);
	        // reset
	    width1 = 2.5f;
	        width2 = MathUtils.FloatRange(width1 * 0.75f, width1, full.posRand);
	    string folder = "treeprefabs";

	    if (tcat.NamePrefix == "Bush")
	    {
	        width2 = MathUtils.FloatRange(0.5f, 0.75f, full.posRand);
	        folder = "bushprefabs";
	    }
	    width2 *= 3;

        if (gs.IsMobile())
        {
            width2 = Mathf.Min(1, width2);
        }

        StaticWorldObjectStub stub = new StaticWorldObjectStub(url, name, treePos, rot2, folder, width2, lastScale);
        // Carries the prototype so OnDownloadTree can apply the type's height offset and collider
        // settings.
        stub.ExtraData = full;
        stub.CanFade = false;
        stub.OnPlacedHandler = OnDownloadTree;

        // World-gen test mode only records the tree id in worldObjects, with the first item in a
        // cell winning and counting toward numTreesAdded. Only outside that mode is the stub
        // handed to the zone gen service.
        if (UnityZoneGenService.WorldGenTest)
        {
            if (full.treeType != null)
            {
                int x2att = (int)treePos.X + 0 * (int)(treePos.X / 128);
                int y2att = (int)treePos.Z + 0 * (int)(treePos.Z / 128);
                if (x2att >= 0 && y2att >= 0 && x2att < gs.zd.hwid && y2att < gs.zd.hhgt)
                {
                    if (gs.zd.worldObjects[x2att, y2att] == 0)
                    {
                        gs.zd.worldObjects[x2att, y2att] = treetype.Id;
                        ++numTreesAdded;
                    }
                }
            }
        }

        if (!UnityZoneGenService.WorldGenTest)
        {
	        IZoneGenService zgs = gs.fact.GetInstance<IZoneGenService>();
	        zgs.AddStaticWorldObject(gs, stub);
	    }
    }
}

/// <summary>
/// Uniform between 0 and MaxOverrideTreeTypeChance, or a fixed 0.1 when input is missing.
/// </summary>
private double GetOverrideTreeChance(GameState gs, int treeTypeId, Zone zone, MyRandom rand)
{
    if (gs == null || gs.zd == null || zone == null || rand == null)
    {
        return 0.100f;
    }
    return rand.NextDouble() * gs.zd.MaxOverrideTreeTypeChance;
}

/// <summary>
/// Placement callback. It raises the object by the type's OffsetHeight and adjusts the capsule
/// collider that GameObjectUtils finds with an empty name. The radius is set only when
/// ColliderRadius is positive, and the X and Z offsets are added to the existing center.
/// </summary>
private void OnDownloadTree(GameState gs, StaticWorldObjectStub stub, object obj)
{
    if (gs == null || stub == null)
    {
        return;
    }
    GameObject go = obj as GameObject;
    if (go == null)
    {
        return;
    }
    FullTreePrototype ftp = stub.ExtraData as FullTreePrototype;
    if (ftp != null && ftp.treeType != null)
    {
      	go.transform.localPosition += new Vector3(0, ftp.treeType.OffsetHeight, 0);

      	CapsuleCollider cc = GameObjectUtils.GetComponentNamed<CapsuleCollider>(go, String.Empty);
      	if (cc != null)
      	{
            if (ftp.treeType.ColliderRadius > 0)
            {
              cc.radius = ftp.treeType.ColliderRadius;
            }
      		cc.center += new Vector3(ftp.treeType.ColliderOffsetX, 0, ftp.treeType.ColliderOffsetZ);
      	}
    }
}

/// <summary>
/// Random per-entry scales: frequency 0.2 to 1.4, amplitude 0.5 to 1.5 and chance 0.5 to 1.5.
/// Without a generator the entry keeps its default scales.
/// </summary>
private ZoneTreeType GetRandomZoneTreeType(int treeTypeId, MyRandom rand)
{
    if (rand == null)
    {
        ZoneTreeType ztt = new ZoneTreeType(); 
        ztt.TreeTypeId = treeTypeId;
        return ztt;
    }
	ZoneTreeType wtt = new ZoneTreeType ();
	wtt.TreeTypeId = treeTypeId;

	wtt.FrequencyScale = (float) MathUtils.FloatRange(0.2f, 1.4f, rand);
	wtt.AmplitudeScale = (float) MathUtils.FloatRange(0.5f, 1.5f, rand);
	wtt.ChanceScale = (float) MathUtils.FloatRange(0.5f, 1.5f, rand);

	return wtt;
}

/// <summary>
/// Adds up to two water item types that are not yet in fullList, appending each one to fullList
/// and, without duplicates, to the bush category. Both of its scale entries and its random seeds
/// come from this zone.
/// </summary>
private void AddWaterPlants(GameState gs, IList<FullTreePrototype> fullList, IList<TreeCategory> categories, Zone zone, ZoneType zoneType)
{
    if (gs == null || gs.data == null || gs.zd == null || zone == null || zoneType == null || fullList == null || categories == null)
    {
        return;
    }

    RpgGameData data = gs.data as RpgGameData;
    if (data == null || data.TreeTypes == null)
    {
        return;
    }

    MyRandom rand = new MyRandom(zone.Seed % 1412422412 + 23123);
    // get water item types
    List<TreeType> ttlist = new List<TreeType>();
    foreach (TreeType tt in data.TreeTypes)
    {
        if (tt.IsWaterItem)
        {
            ttlist.Add(tt);
        }
    }
	TreeCategory tcat2 = GetTreeCategoryFromName(categories, "Bush");
    // only add two maximum water plants for now
    for (int i = 0; i < 2; i++)
    {
        if (ttlist.Count == 0)
        {
            break;
        }
        // pick a random water type
        int index = rand.Next() % ttlist.Count;
        // on the first one, put in a cattail because a lot of 
        // scenes will use that one
        if (i == 0)
        {
            for (int j = 0; j < ttlist.Count; j++)
            {
                if (ttlist[j].Name.IndexOf("Cattail") >= 0)
                {
                    index = j;
                    break;
                }
            }
        }
        TreeType tt = ttlist[index];
        // Removed from the candidates, so the second pick cannot repeat it. A type already present
        // is skipped but still uses up one of the two tries.
        ttlist.RemoveAt(index);

        // see if it's already added as any type of tree
        bool exists = false;
        foreach (FullTreePrototype ftp in fullList)
        {
            if (ftp.treeType != null && ftp.treeType.Id == tt.Id)
            {
                exists = true;
                break;
            }
        }
        if (exists)
        {
            continue;
        }

        // add it!
        FullTreePrototype full = new FullTreePrototype();
        full.Name = tt.Name;
        full.treeType = tt;
        full.proto = new TreePrototype();


	    full.zoneTree = GetRandomZoneTreeType(tt.Id, rand);
	    full.zoneTypeTree = GetRandomZoneTreeType(tt.Id, rand);
	    full.posRand = new MyRandom(zone.Seed + tt.Id * 23423 + 324);
        full.chanceRand = new MyRandom(zone.Seed + tt.Id * 432 + 43);
        full.bareRand = new MyRandom(zone.Seed % 73432433 + tt.Id * 67721);

        fullList.Add(full);

        // make sure to add to all categories
        if (tcat2 != null)
        {
            if (tcat2.list == null)
            {
                tcat2.list = new List<FullTreePrototype>();
            }
            bool exists2 = false;
            foreach (FullTreePrototype ftp in tcat2.list)
            {
                if (ftp.treeType != null && ftp.treeType.Id == tt.Id)
                {
                    exists2 = true;
                    break;
                }
            }
            if (!exists2)
            {
                tcat2.list.Add(full);
            }
        }

        if (rand.Next() % 7 == 0)
        {
            // so it doesn't always get them both and put in redundancy sometimes
            break;
        }
    }
}

}

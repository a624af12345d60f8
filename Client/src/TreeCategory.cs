/*
 * Groups tree prototypes and zone overrides under a name prefix with scaling multipliers that
 * default to 1 and a skip size of 12. The constructor creates both lists empty, while numItems and
 * overrideChance start at 0.
 */
using System.Collections.Generic;
using Domain.Rpg;
using UnityEngine;

// TreeCategory
internal class TreeCategory
{
    public string NamePrefix = string.Empty;

    public float freqMult = 1f;

    public float ampMult = 1f;

    public float densityMult = 1f;

    public float chanceMult = 1f;

    public int skipSize = 12;

    public float posDeltaScale = 1f;

    public float sizeScale = 1f;

    public TreeCategory()
    {
        list = new List<FullTreePrototype>();
        overrides = new List<FullZoneOverride>();
    }
    public IList<FullTreePrototype> list;
    public int numItems;
    public float overrideChance;
    public IList<FullZoneOverride> overrides;
}

/*
 * Holds the state for placing one tree prototype: the zone and zone-type tree settings, a Unity
 * TreePrototype and its index, three random generators, a per-cell chance grid and running chance
 * and frequency values. The constructor creates an empty override dictionary, so it is not null
 * after construction.
 */
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using UnityEngine;

// FullTreePrototype
public class FullTreePrototype : ITreeTypeContainer
{
    public string Name = string.Empty;

    public FullTreePrototype()
    {
        overrideTreeTypes = new Dictionary<string, TreeType>();
    }
    public ZoneTreeType zoneTree;
    public ZoneTreeType zoneTypeTree;
    public TreePrototype proto;
    public int prototypeIndex;
    public MyRandom posRand;
    public MyRandom chanceRand;
    public MyRandom bareRand;
    public string prefabName;
    public float chanceMult;
    public float[,] treeChances;
    public double currChance;
    public double freq;
    public TreeType treeType { get; set; }
    public IDictionary<string, TreeType> overrideTreeTypes { get; set; }
}

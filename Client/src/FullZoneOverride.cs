/*
 * ZoneOverride extended with a tree type id, a TreeType and a name-keyed dictionary of override
 * tree types that the constructor creates empty.
 */
using System.Collections.Generic;
using Domain.Rpg;
using UnityEngine;

// FullZoneOverride
internal class FullZoneOverride : ZoneOverride, ITreeTypeContainer
{
    public int TreeTypeId;
    public FullZoneOverride()
    {
        overrideTreeTypes = new Dictionary<string, TreeType>();
    }
    public TreeType treeType { get; set; }
    public IDictionary<string, TreeType> overrideTreeTypes { get; set; }
}

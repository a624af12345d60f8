/*
 * Holds a tree type plus a string-keyed map of alternative tree types.
 */
using Domain.Rpg;
using System.Collections.Generic;

public interface ITreeTypeContainer
{
    TreeType treeType { get; set; }
    IDictionary<string, TreeType> overrideTreeTypes { get; set; }
}

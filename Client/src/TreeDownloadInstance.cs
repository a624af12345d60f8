/*
 * Plain holder pairing a tree type with a parent GameObject and a new GameObject.
 */
using Domain.Rpg;
using UnityEngine;
public class TreeDownloadInstance
{
    public TreeType treeType;
    public GameObject parent;
    public GameObject newObject;
}

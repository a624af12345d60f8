/*
 * Starts asset-bundle loads for the current zone's tree types before they are needed. GenerateOne
 * looks up each zone tree type, builds a prefab name from its ArtUrl and puts it in the tree or
 * bush list by its name. For each prefab it then builds the bundle path and asks the art service
 * to load any bundle whose version is not cached yet. The load callback destroys any object it
 * gets back.
 */
using Domain;
using Domain.Rpg;
using System.Collections.Generic;
using UnityEngine;

//Start the loading of asset bundles as early as possible 
public class InitialAssetLoadZoneGen : IZoneGenerator
{
    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null)
            return;
        GenerateOne(gs, gs.zd.zone, gs.zd.zoneType);
    }

    public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType)
    {            
        if (gs == null || gs.data == null || gs.zd == null || zone == null || zoneType == null)
            return;

    	if(zone.TreeTypes == null)
			return;

        RpgGameData rpgData = gs.data as RpgGameData;
        if (rpgData == null)
            return;

        //for now just downloading all trees without carea
        IArtService artService = gs.fact.GetInstance<IArtService>();
        List<string> treePrefabNames = new List<string>();
        List<string> largeObjectPrefabNames = new List<string>();
        foreach (var tt in zone.TreeTypes)
        {
            // A tree type id with no data entry is skipped.
            TreeType t = gs.data.Get<TreeType>(tt.TreeTypeId);
            if (t == null)
                continue;
            if (!string.IsNullOrEmpty(t.ArtUrl))
            {
                // The prefab name is the ArtUrl plus "1Prefab.prefab", so an ArtUrl of "oak" gives
                // "oak1Prefab.prefab".
                string prefabName = t.ArtUrl + "1Prefab.prefab";
                // Any name containing "bush", in any letter case, goes in the large-object list.
                if (!string.IsNullOrEmpty(t.Name) && t.Name.ToLower().IndexOf("bush") >= 0)
                    largeObjectPrefabNames.Add(prefabName);
                else
                    treePrefabNames.Add(prefabName);
            }
        }

        string artUrlPrefix = artService.GetArtURLPrefix(gs);
        string runtimePrefix = UnityArtService.GetRuntimePrefix();
        string fullPrefix = artUrlPrefix + runtimePrefix;
        // Pass 0 handles the tree list under "treeprefabs", and pass 1 handles the large-object
        // list under "bushprefabs".
        for (int n=0; n<2; ++n)
        { 
            var prefabs = n == 0 ? treePrefabNames : largeObjectPrefabNames;
            for (int i=0; i<prefabs.Count; i++) 
            {
                string bundleName = artService.GetBundleNameForAsset(gs, prefabs[i], n == 0 ? "treeprefabs" : "bushprefabs");
                string fullPath = fullPrefix + bundleName;
                if (Caching.IsVersionCached(fullPath, gs.data.AssetBundleVersion))
                    continue;//already cached so no need to download
                artService.Load(gs,  n == 0 ? "treeprefabs" : "bushprefabs", prefabs[i], OnDownloadAsset);
            }
        }
    }

    /// <summary>
    /// Any loaded GameObject is destroyed right away, so these loads leave no instance in the
    /// scene.
    /// </summary>
    void OnDownloadAsset(GameState gs, string url, object obj, object data = null)
    {
        GameObject go = obj as GameObject;
        if (go != null)
            GameObject.Destroy(go);
    }
}

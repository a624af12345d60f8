/*
 * Unity asset holding the patcher's settings; MGPatcherScript loads it from Resources by name,
 * copies every field in Awake, then unloads it.
 */
using UnityEngine;

[System.Serializable]
public class MGPatcherDatabase : ScriptableObject
{
    public string game_name;
    public int game_scene;
    public string start_patch_filename;
    public bool direct_update;
    public string current_version_string = "1.0.0.0";
    public string patches_url = "http://host/Win/x64/";
    public string version_url = "http://host/Win/x64/";
    public string format_patch_name = ".patch";
}

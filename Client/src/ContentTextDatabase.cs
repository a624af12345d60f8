/*
 * Unity asset type holding four string arrays of status and error texts, each created with 50
 * slots.
 */
using UnityEngine;

[System.Serializable]
public class ContentTextDatabase : ScriptableObject
{
    public string[] mgp_status_lang = new string[50];
    public string[] mgp_error_lang = new string[50];
    public string[] mgpb_status_lang = new string[50];
    public string[] mgpb_error_lang = new string[50];
}

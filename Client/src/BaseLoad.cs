/*
 * Loads the scene named BaseInit.GamePrefix plus "Main", e.g. "GenrpgMain", on Awake.
 */
using Domain;
using UnityEngine;

public class BaseLoad : MonoBehaviour {

    public virtual void Awake()
    {
        Application.LoadLevel(BaseInit.GamePrefix + "Main");
    }

}

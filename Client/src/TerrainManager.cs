/*
 * When destroyed, it empties the splat prototypes of the Terrain on the same GameObject, if there
 * is one with terrain data. Start and Update do nothing.
 */
using UnityEngine;

public class TerrainManager : MonoBehaviour
{

    public TerrainManager()
        : base()
    {
    }

    void Start()
    {
    }

	void Update () {
	    
	}

    void OnDestroy()
    {
        Terrain terrain = this.gameObject.GetComponent<Terrain>();
        if(terrain == null || terrain.terrainData == null) { return; }
        terrain.terrainData.splatPrototypes = new SplatPrototype[0];
    }


}

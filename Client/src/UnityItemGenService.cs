/*
 * Builds and manages the Unity objects for world items. CreateWorldItem runs generation in a
 * coroutine. LoadArtInstance can create a primitive and then asks IArtService to load the art from
 * "clutterprefabs". OnDownloadItem stores the loaded object and passes it to AfterLoadArtInstance.
 * SetupWorldItem turns off shadows, sets ItemLayer, adds a trigger sphere of radius 2 and attaches
 * a UnityWorldItem. SetInitialState places the item at terrain height, never below water.
 * SetActive moves items between ItemRoot and a hidden ItemPool, and a repeating coroutine calls
 * OnCleanupStep.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services.Rpg;
using UnityEngine;
using UnityEngine.Rendering;

public class UnityItemGenService : BaseItemGenService<UnityWorldItem, GameObject, Item>
{
	/// <summary>
	/// The ItemPool singleton, looked up on the first deactivation and cached after a successful
	/// lookup.
	/// </summary>
	GameObject pool;

	#region IItemGenService implementation

	public override void CreateWorldItem (GameState gs, ItemWorldGenData iwd, GameStateObjectDelegate handler)
	{
	    var uggs = gs as UnityGameState;
        if (uggs == null) return;
	    // Nothing happens unless gs is a UnityGameState, because the coroutine needs its
	    // StartCoroutine.
	    uggs.StartCoroutine(MiddleCreateWorldItem(gs, iwd, handler));
	}

	public override Result MonsterHitItemComm (GameState gs, Command comm)
	{
		return new Result();
	}

	#endregion

    protected IEnumerator MiddleCreateWorldItem(GameState gs, ItemWorldGenData iwd, GameStateObjectDelegate handler)
    {
        // All the work runs synchronously on the first step, and the coroutine then yields once
        // and ends.
        InnerCreateWorldItem(gs, iwd, handler);
        yield return false;
    }

	protected override void SetupWorldItem (GameState gs, FullItemGenData idata)
	{
		if (gs == null || idata == null) return;

        // ArtInstance is the object assigned by LoadArtInstance or OnDownloadItem.
        var prefab = idata.ArtInstance as GameObject;
        if(prefab == null) return;
		
		// turn off shadows on any renderer
		if(prefab.GetComponent<Renderer>() != null)
		{
			prefab.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.Off;
			prefab.GetComponent<Renderer>().receiveShadows = false;
		}
		
		prefab.layer = LayerMask.NameToLayer("ItemLayer");
		
		var sc = prefab.GetComponent<SphereCollider>();
		
		if(sc == null)
		{
			sc = prefab.AddComponent<SphereCollider>();

		}
		
		// A trigger collider reports overlaps without physical collision.
		sc.isTrigger = true;
		sc.radius = 2;
		
		var worldItem = prefab.GetComponent<UnityWorldItem>() as UnityWorldItem;
		
		// An existing UnityWorldItem is reused, so running setup again adds no duplicate
		// component.
		if(worldItem == null)
		{
			worldItem = prefab.AddComponent<UnityWorldItem>();
		}
		
		worldItem.WorldObject = prefab;
		
		worldItem.GenData = idata.Iwd;
	}
	
	
	public override void DestroyAllActive (GameState gs)
	{
		var itemRoot = GameObjectUtils.FindSingleton("ItemRoot");
		if(itemRoot == null) return;
		
		// Children are copied to a list first, so the Destroy calls don't run while the transform
		// is being enumerated.
		IList<GameObject> destroyCheck = new List<GameObject>();
		
		foreach(var a in itemRoot.transform) 
		{
			var child = a as Transform;
			if(child != null && child.gameObject != null) destroyCheck.Add(child.gameObject);
		}
		
		foreach(var child in destroyCheck)
		{
			var wi = child.GetComponent<UnityWorldItem>() as UnityWorldItem;
			if(wi != null)
			{
				// We can call base.Destroy here because we're not actually destroying the future grabbable item itself.
				base.Destroy(gs, wi);
			}

		}
		
		// All children are removed at the end, including those without a UnityWorldItem.
		GameObjectUtils.DestroyAllChildren(  itemRoot);
	}
	
	protected override void LoadArtInstance (GameState gs, FullItemGenData idata)
	{
		if(idata == null) return;
		
		if(String.IsNullOrEmpty(idata.ArtUrl)) return;

		// ArtUrl is matched without regard to case, and the art service Load below still runs for
		// primitive names.
		if(idata.ArtUrl.ToLower() == "cube")
		{
			idata.ArtInstance = GameObject.CreatePrimitive(PrimitiveType.Cube);
		}

		if (idata.ArtUrl.ToLower() == "cylinder")
		{
			idata.ArtInstance = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
		}

		if (idata.ArtUrl.ToLower() == "sphere")
		{
			idata.ArtInstance = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		}



        var ads = gs.fact.GetInstance<IArtService>();
        ads.Load(gs, "clutterprefabs", idata.ArtUrl, OnDownloadItem, idata, null);
	}
	
	private void OnDownloadItem(GameState gs, string url, object obj, object data)
	{
		var idata = data as FullItemGenData;
		var go = obj as GameObject;
		// Results that are not a GameObject, or that lack FullItemGenData, are ignored.
		if(idata == null || go == null) return;
		
		idata.ArtInstance = go;
		
		AfterLoadArtInstance(gs, idata);
	}

	protected override void SetActive (GameState gsIn, IWorldItem wi, bool active)
	{
		if(wi == null) return;
		
		// wi is cast to IWorldArtObject<Item> to reach its GameObject.
		var tgShuffle = (wi as IWorldArtObject<Item>).WorldObject as GameObject;
		
		if(tgShuffle == null) return;
		
		if(active)
		{
			var root = GameObjectUtils.FindSingleton("ItemRoot");
			if(root != null) tgShuffle.transform.parent = root.transform;		
			tgShuffle.SetActive(true);
			(wi as IWorldArtObject<Item>).StartUpdates(gsIn);

		}
		else
		{
			
			(wi as IWorldArtObject<Item>).StopUpdates(gsIn);
			
			if(pool == null)
			{
				pool = GameObjectUtils.FindSingleton("ItemPool");
			}
			
			if(pool != null)
			{
				// The pool itself is deactivated, so items parked under it stay hidden.
				pool.SetActive(false);
				tgShuffle.SetActive(false);
				tgShuffle.transform.parent = pool.transform;
			}
		}
	}

	protected override void DestroyWorldObject (GameState gs, GameObject art)
	{
		if(art == null) return;
		
		art.transform.parent = null;
		UnityEngine.Object.Destroy(art);
	}



	/// <summary>
	/// Allows one cleanup coroutine per instance, and is set only after the coroutine starts, so a
	/// call with a non-Unity state can be retried.
	/// </summary>
	private bool _startedCleanup;

	protected override void StartCleanupProcess (GameState gs)
	{
		if(_startedCleanup) return;
		
		var uggs = gs as UnityGameState;
		
		if(uggs != null)
		{
			uggs.StartCoroutine(InnerCleanupProcess(gs));
			_startedCleanup = true;
		}
	}
	
	IEnumerator InnerCleanupProcess(GameState gs)
	{
		while(true)
		{
			// The loop never exits and calls OnCleanupStep after each 1.1428572-second wait in
			// scaled time.
			yield return new WaitForSeconds(1.1428572f);
			OnCleanupStep( gs);
		}
	}
	
	protected override void SetInitialState (GameState gs, IWorldItem wm, float x, float y, float rotDegrees)
	{
		if(gs == null || wm == null || gs.zd == null) return;
		
		var tgShuffle = (wm as IWorldArtObject<Item>).WorldObject as GameObject;
		
		if(tgShuffle == null) return;
		
		float h = 200;
		
		// Coordinates are swapped: y becomes world X and x becomes world Z.
		h = gs.zd.SampleHeight(y, 100, x);
		
		// For example, a sample of 3 with WaterHeight 5 gives 5, so the item sits at 5.1.
		if(h < gs.zd.WaterHeight) h = gs.zd.WaterHeight;
		
		var pos = new Vector3(y, h+0.1f, x);
		
		// The item is activated and placed under ItemRoot before its position is set.
		SetActive(gs, wm, true);
		
		tgShuffle.transform.position = pos;
		
		tgShuffle.transform.localScale = new Vector3(1, 1, 1);
		
		var quatRot = Quaternion.AngleAxis( rotDegrees, new Vector3(0, 1, 0));
		
		tgShuffle.transform.rotation = quatRot;
	}
}

/*
 * Rebuilds and saves user-placed map tiles against a zone location. Setup turns each saved Tile
 * into a static world object positioned on the height map, and OnPlacedTile attaches that Tile to
 * the placed GameObject through a UserTile component. Save walks the user tile objects back,
 * converts their world positions to location-relative coordinates in hundredths, and sends the map
 * to the server in a SaveMap command. Both directions use the same corner and the same offset of
 * 10, so coordinates round-trip.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Services;
using Services.Rpg;
using UnityEngine;
using UnityEngine.Networking;

public class UnityMapService : MapService
{
	public UnityMapService()
	{
	}

	public override bool Save(GameState gs, Map map)
	{
		if (gs == null || gs.fact == null || gs.repoFact == null || map == null || string.IsNullOrEmpty(map.Id))
		{
			return false;
		}
		// Tiles is replaced before the zone and location checks, so a false return below still
		// leaves the map with an empty tile list.
		map.Tiles = new List<Tile>();
		var ov = gs.fact.GetInstance<ObjectVisibilityService>();
		var list = ov.GetUserTileObjects(gs);
		if (gs.zone == null || gs.zone.Locations == null || gs.zone.HeightMapSize < 1)
		{
			return false;
		}
		Location oloc = null;
		// The first tile found inside any location decides which location is used, and the outer
		// break ends the search there.
		foreach (var ut in list)
		{
			if (oloc != null) { break; }
			var gobj = ut.gameObject;
			var pos = gobj.transform.localPosition;
			foreach (var loc in gs.zone.Locations)
			{
				// The X range is built from CenterY and XSize and the Z range from CenterX and
				// YSize; the conversion below and Setup use the same pairing.
				var minx = loc.CenterY - loc.XSize;
				var minz = loc.CenterX - loc.YSize;
				var maxx = loc.CenterY + loc.XSize;
				var maxz = loc.CenterX + loc.YSize;
				if (pos.x >= minx && pos.x <= maxx && pos.z >= minz && pos.z <= maxz)
				{
					oloc = loc;
					break;
				}
			}
		}
		if (oloc == null) { return false; }
		var cx = oloc.CenterX;
		var cy = oloc.CenterY;
		var miny = cy - oloc.XSize;
		var minx2 = cx - oloc.YSize;
		if (list != null && list.Count > 0)
		{
			foreach (var ut in list)
			{
				var go = ut.gameObject;
				if (go == null)
				{
					continue;
				}
				var otile = ut.TileData;
				if (otile == null)
				{
					continue;
				}
				// tile is the same object as the component's TileData, so the new coordinates are
				// written back onto that object as well.
				var tile = otile;
				// Example: CenterY 50 and XSize 20 give miny 30; a local x of 45.5 becomes (45.5 -
				// 30 - 10) * 100 = 550, which Setup turns back into 45.5.
				tile.X = (int)(((go.transform.localPosition.x - miny) - 10) * 100);
				tile.Y = (int)(((go.transform.localPosition.z - minx2) - 10) * 100);
				// Rotation is stored in hundredths of a degree, so 90 degrees is saved as 9000.
				tile.Rotation = go.transform.localRotation.eulerAngles.y * 100;
				map.Tiles.Add(tile);
			}
		}
		var cs = gs.fact.GetInstance<ClientCommandService>();
		var cgs = gs;
		var comm = new Command();
		comm.Name = "SaveMap";
		comm.Data = map;
		cs.GetData(cgs, comm);
		return true;
	}

	/// <summary>
	/// Each map is placed against the first rectangular location; if there is none, the method
	/// returns and no later map is placed.
	/// </summary>
	public override void Setup(GameState gs, List<Map> mapList)
	{
		if (gs == null || gs.fact == null || mapList == null || mapList.Count < 1 || gs.zd == null)
		{
			return;
		}
		var llSvc = gs.fact.GetInstance<IZoneGenService>();
		if (gs.zone == null || gs.zone.Locations == null)
		{
			return;
		}
		foreach (var map in mapList)
		{
			Location rloc = null;
			foreach (var loc in gs.zone.Locations)
			{
				if (loc.IsRectangular())
				{
					rloc = loc;
					break;
				}
			}
			if (rloc == null)
			{
				return;
			}
			var terWidthF = gs.zd.size.X;
			var cx = rloc.CenterX;
			var cy = rloc.CenterY;
			var uly = cy - rloc.XSize;
			var ulx = cx - rloc.YSize;
			// next_id starts at the largest existing Id so new Ids don't collide; with Ids 3, 0
			// and 5, the zero tile becomes 6.
			var next_id = 0;
			foreach (var ntile in map.Tiles)
			{
				if (ntile.Id > next_id)
				{
					next_id = ntile.Id;
				}
			}
			foreach (var tile in map.Tiles)
			{
				if (tile.Id == 0)
				{
					tile.Id = ++next_id;
				}
				var tileXF = (float) tile.X * 1f / 100f;
				var tileYF = (float) tile.Y * 1f / 100f;
				var rot = (float)tile.Rotation * 1f / 100f;
				var ttype = gs.data.Get<TileType>(tile.TileTypeId);
				if (ttype == null)
				{ 
					continue; 
				}
				IIndexedGameItem entity = null;
				var pname = "clutterprefabs";
				// pname selects the prefab group passed to the stub; unmatched entity types keep
				// clutterprefabs.
				if (ttype.EntityTypeId == 22) // fence
				{
					entity = gs.data.Get<FenceType>(ttype.EntityKey);
					pname = "clutterprefabs";
				}
				else if(ttype.EntityTypeId == 20) // bridge
				{
					entity = gs.data.Get<BridgeType>(ttype.EntityKey);
					pname = "clutterprefabs";
				}
				else if (ttype.EntityTypeId == 19) // rock
				{ 
					entity = gs.data.Get<RockType>(ttype.EntityKey); 
					pname = "rockprefabs";
				}
				else if (ttype.EntityTypeId == 16) // tree
				{ 
					entity = gs.data.Get<TreeType>(ttype.EntityKey); 
					// Matching ignores case, so any tree type whose name contains bush uses the
					// bush prefabs.
					if (ttype.Name.ToLower().IndexOf("bush") >= 0)
					{
						pname = "bushprefabs";
					}
					else
					{
						pname = "treeprefabs";
					}
				}
				var artUrl = ttype.ArtUrl;
				// A URL such as OakTree becomes OakTreePrefab; one that already contains Prefab is
				// kept as is.
				if(artUrl.IndexOf("Prefab") < 0)
				{
					artUrl += "Prefab";
				}
				// This is the inverse of Save: 5.5 stored units plus a corner of 30 plus 10 gives
				// 45.5.
				var x = tileXF + uly + 10;
				var y = tileYF + ulx + 10;
				// The height comes from the zone's interpolated height map at that point and goes
				// in the middle component of MyPointF.
				var h = gs.zd.GetInterpolatedHeight(x, y);
				var stub = new StaticWorldObjectStub(artUrl, ttype.Name + tile.Id, new MyPointF(x, h, y), 
					new MyPointF(0, rot, 0), 
					pname, 4, null);
				stub.ExtraData = tile;
				// The handler receives the stub once the object is placed and links the Tile back
				// to it.
				stub.OnPlacedHandler = OnPlacedTile;
				llSvc.AddStaticWorldObject(gs, stub);
			}
		}
	}

	/// <summary>
	/// Does nothing unless the placed object is a GameObject and the stub carries a Domain.Tile; an
	/// existing UserTile is reused rather than added twice.
	/// </summary>
	private void OnPlacedTile(GameState gs, StaticWorldObjectStub stub, object obj)
	{
        var go = obj as GameObject;
		if (gs == null || stub == null || go == null)
		{
			return;
		}
		var tile = stub.ExtraData as Domain.Tile;
		if (tile == null)
		{
			return;
		}
		var ut = go.GetComponent<UserTile>();
		if (ut == null)
		{
			ut = go.AddComponent<UserTile>();
		}
		ut.TileData = tile;
	}
}

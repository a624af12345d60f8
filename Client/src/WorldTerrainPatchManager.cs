/*
 * Streams terrain patches in and out around the player. A coroutine started in the constructor
 * periodically scans a 128 by 128 grid of patch cells. Missing cells within 4 of the player's cell
 * are queued for loading, and loaded cells farther away are queued for removal. On some frames it
 * processes one queued cell: loading comes before removal, and removed terrain is either cached
 * through UnityZoneGenData or destroyed. The two queues live on the zone data.
 */
using System.Collections;
using System.Collections.Generic;
using Domain;
using UnityEngine;
using System; // Math.ABS


public class WorldTerrainPatchManager : IService
{
  public WorldTerrainPatchManager(UnityGameState ugsIn)
  {
    if (ugsIn != null)
    {
      // With no game state there is no coroutine, so nothing is ever streamed.
      ugsIn.StartCoroutine(UpdateVisibility(ugsIn));
    }
  }

  /// <summary>
  /// Adds the cell only if no entry has the same coordinates. It always removes the first matching
  /// entry from the opposite list, so a cell is never queued for both loading and removal.
  /// </summary>
  protected void AddCellToListIfNotThere(List<MyPoint> addList, List<MyPoint> otherList, int gx, int gy)
  {
    if (addList == null)
      return;

    var found = false;
    foreach (var p in addList)
    {
      if (p.X == gx && p.Y == gy)
      {
        found = true;
        break;
      }
    }

    if (!found)
      addList.Add(new MyPoint { X = gx, Y = gy });
    if (otherList != null)
    {
      foreach (var p in otherList)
      {
        if (p.X == gx && p.Y == gy)
        {
          otherList.Remove(p);
          break;
        }
      }
    }
  }

  /// <summary>
  /// True only while the load queue exists and has at least one cell waiting.
  /// </summary>
  public bool AddingZones(GameState gs)
  {
    if (gs == null || gs.zd == null) return false;
    if (gs.zd.addTerrainPatchList == null || gs.zd.addTerrainPatchList.Count < 1) return false;
    return true;
  }

  private IEnumerator UpdateVisibility(UnityGameState ugs)
  {
    // The player's grid cell is kept across iterations because the removal step re-checks distance
    // against the last scan.
    int XGrid = 1;
    int YGrid = 1;
    int ticksUntilCheck = 0;
    if (ugs == null)
      yield break;
    // Streaming starts after a one-second delay.
    yield return new WaitForSeconds(1);
    var lgz = new LoadGeneratedWorldZoneGen();
    while (true)
    {
      // When WorldGenTest is off or a minimap is generating, the loop checks again once a second
      // and does nothing else.
      if (!UnityZoneGenService.WorldGenTest || UnityZoneGenService.GeneratingMinimap)
      {
        yield return new WaitForSeconds(1);
        continue;
      }
      // Yields one frame per iteration.
      yield return 1;
      var player = PlayerObject.Get();
      if (player == null || ugs.zd == null || ugs.zd.world == null)
        continue;
      // The countdown starts at 0, so the first active frame scans immediately, then every 37
      // frames.
      ticksUntilCheck--;
      if (ticksUntilCheck <= 0)
      {
        ticksUntilCheck = 37;

        var pos = player.transform.localPosition;
        // Cells are 129 units apart. At x = 300, 300/129 = 2.3, which truncates to cell 2. The int
        // cast truncates toward zero, so -50 also maps to cell 0.
        XGrid = (int)(pos.x / 129);
        YGrid = (int)(pos.z / 129);

        for (var x = 0; x < 128; x++)
        {
          for (var y = 0; y < 128; y++)
          {
            var dx = System.Math.Abs(x - XGrid);
            var dy = System.Math.Abs(y - YGrid);
            // The window is 9 by 9 cells around the player's cell.
            if (dx <= 4 && dy <= 4)
            {
              // Cells past the world's TerrainBlockCount are never queued for loading.
              if (ugs.zd.terrains[x, y] == null && x < ((Domain.Rpg.WorldStub)ugs.zd.world).TerrainBlockCount && y < ((Domain.Rpg.WorldStub)ugs.zd.world).TerrainBlockCount)
              {
                if (ugs.zd.addTerrainPatchList == null)
                  ugs.zd.addTerrainPatchList = new List<MyPoint>();

                AddCellToListIfNotThere(ugs.zd.addTerrainPatchList, ugs.zd.removeTerrainPatchList, x, y);
              }
            }
            else
            {
              var t = ugs.zd.terrains[x, y];
              if (t != null)
              {
                if (ugs.zd.removeTerrainPatchList == null)
                  ugs.zd.removeTerrainPatchList = new List<MyPoint>();
                AddCellToListIfNotThere(ugs.zd.removeTerrainPatchList, ugs.zd.addTerrainPatchList, x, y);
                // A loaded cell out of range skips the patch clearing below until it has been
                // removed.
                continue;
              }
              // Patch data is dropped only 6 or more cells away. A cell 5 away stays, which leaves
              // a band so a short step back doesn't lose it.
              if (dx >= 4 + 2 || dy >= 4 + 2)
                ugs.zd.terrainPatches[x, y] = null;
            }
          }
        }
      }

      // After each scan the countdown runs from 37 down to 1. Values 36, 31, 26, 21, 16, 11, 6 and
      // 1 pass, so 8 queued cells are handled per 37-frame cycle, or one every frame while initial
      // terrain loads.
      if (ticksUntilCheck % 5 == 1 || UnityZoneGenService.LoadingInitialTerrain)
      {
        if (ugs.zd.addTerrainPatchList != null && ugs.zd.addTerrainPatchList.Count > 0)
        {
          // Loads are taken first, oldest first, one per step. Removals wait until the load queue
          // is empty.
          var p = ugs.zd.addTerrainPatchList[0];
          ugs.zd.addTerrainPatchList.RemoveAt(0);
          lgz.LoadOneTerrainPatch(ugs, p.X, p.Y, true);
        }
        else if (ugs.zd.removeTerrainPatchList != null && ugs.zd.removeTerrainPatchList.Count > 0)
        {
          var p = ugs.zd.removeTerrainPatchList[0];
          ugs.zd.removeTerrainPatchList.Remove(p);
          var t = ugs.zd.terrains[p.X, p.Y] as Terrain;
          if (t != null)
          {
            // check to see if we have come back in the meantime and cancel removal if so
            var dx = System.Math.Abs(p.X - XGrid);
            var dy = System.Math.Abs(p.Y - YGrid);
            // The player is back in range, so skipping on leaves the terrain loaded and its array
            // entries intact.
            if (dx <= 4 && dy <= 4)
              continue;

            // cache it
            var ugzd = ugs.zd as UnityZoneGenData;
            // UnityZoneGenData keeps the object for reuse. Any other zone data type has it
            // destroyed.
            if (ugzd != null)
              ugzd.CacheTerrain(ugs, t.gameObject);
            else
              UnityEngine.Object.Destroy(t.gameObject);
          }
          // Both arrays are cleared even when the stored entry was not a Terrain.
          ugs.zd.terrains[p.X, p.Y] = null;
          ugs.zd.terrainData[p.X, p.Y] = null;
        }
      }
    }
  }
}

/*
 * Cuts ramps into the terrain between wall segments and nearby paths. Generate walks each wall
 * segment of the zone and tries up to five random spots along it, keeping at most two. For each
 * spot it searches outward in square rings for the nearest alpha cell whose layer 2 is set, and it
 * rejects targets under 75 cells away. AddRamp then traces a line to that target and records it in
 * bridgeRoads and allRoads. It writes a linear height slope along the line's non-bridge points,
 * blends the surrounding heights toward the ramp, smooths the touched cells and stores the
 * endpoints in RampTops and RampBottoms.
 */
using Domain.Rpg;
using Services.Rpg;
using Domain;
using System;
using System.Collections.Generic;


public class AddRampsZoneGen : IZoneGenerator
{
    public AddRampsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        // Returns without change when any required part of the zone data is missing, or when
        // gs.IsMobile() is true.
        if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zone.WallSegments == null) { return; }
        if (gs.IsMobile()) { return; }
        // The seed mixes the world and zone seeds, so the same seeds and terrain reproduce the
        // same ramp choices.
        MyRandom rand = new MyRandom(gs.zd.world.Seed / 3 + gs.zd.zone.Seed % 1000000000 + 23273);
        IZoneGenService myGen = gs.fact.GetInstance<IZoneGenService> ();
        int wallHillWidth = myGen.GetWallHillWidth (gs);
        // Jitter applied to the ramp start is one sixth of the wall hill width; for example, a
        // width of 30 allows up to ±5 cells.
        int wallHillWidth2 = wallHillWidth / 6;
        // rowClear keeps starts away from the heightmap border and is scaled by 1.2 below;
        // rowClearForRamp keeps search targets away from the alpha border.
        float rowClear = gs.zd.ZoneEdgePercent * gs.zd.hwid;
        float rowClearForRamp = gs.zd.ZoneEdgePercent * gs.zd.awid * 1.6f;
        float rowClearScale = 1.2f;
        foreach (var ws in gs.zd.zone.WallSegments) {
            float wdx = ws.EX - ws.SX;
            float wdy = ws.EY - ws.SY;
            // At most two ramps per segment from five attempts; an attempt that fails (edge, no
            // path, too close) still uses up a try.
            int numRamps = 0;
            for (int n = 0; n < 5; n++) {
                if (numRamps >= 2) { break; }
                // Picks a point between 10% and 90% along the segment, and the segment coordinates
                // are scaled by hwid into cells.
                float per = MathUtils.FloatRange (0.1, 0.9, rand);
                int sx = (int)((ws.SX + wdx * per) * gs.zd.hwid);
                int sy = (int)((ws.SY + wdy * per) * gs.zd.hwid);
                if (sx < rowClear * rowClearScale || sx >= gs.zd.hwid - rowClear * rowClearScale) { continue; }
                if (sy < rowClear * rowClearScale || sy >= gs.zd.hhgt - rowClear * rowClearScale) { continue; }
                sx += MathUtils.IntRange (-wallHillWidth2, wallHillWidth2, rand);
                sy += MathUtils.IntRange (-wallHillWidth2, wallHillWidth2, rand);
                int alx = (int)(1f * sx * gs.zd.hwid / gs.zd.awid);
                int aly = (int)(1f * sy * gs.zd.hhgt / gs.zd.ahgt);
                MyPointF closestPath = null;
                float minDist = 10000000f;
                int searchIncrament = 3;
                // Rings grow by 3 up to half the width, and the first ring with any layer-2 alpha
                // cell wins, keeping its nearest hit. The break sits at the top of the loop, so
                // the whole ring is scanned before the search stops.
                for (int trySize = searchIncrament; trySize <= gs.zd.hwid / 2; trySize += searchIncrament) {
                    if (closestPath != null) { break; }
                    int[] tryYs = new int[]{ aly - trySize, aly + trySize };
                    int[] tryXs = new int[]{ alx - trySize, alx + trySize };
                    // Top and bottom edges of the ring, sampled every third cell.
                    foreach (int ty in tryYs) {
                        if (ty < rowClearForRamp || ty >= gs.zd.ahgt - rowClearForRamp) { continue; }
                        for (int tx = tryXs [0]; tx <= tryXs [1]; tx += searchIncrament) {
                            if (tx < rowClearForRamp || tx >= gs.zd.awid - rowClearForRamp) { continue; }
                            if (gs.zd.alphas [tx, ty, 2] > 0) {
                                float dx = alx - tx;
                                float dy = aly - ty;
                                float dist = Domain.MathUtils.Sqrt (dx * dx + dy * dy);
                                if (dist < minDist) {
                                    closestPath = new MyPointF(tx, ty, 0);
                                    minDist = dist;
                                }
                            }
                        }
                    }
                    // Left and right edges of the ring, sampled the same way.
                    foreach (int tx in tryXs) {
                        if (tx < rowClearForRamp || tx >= gs.zd.awid - rowClearForRamp) { continue; }
                        for (int ty = tryYs [0]; ty <= tryYs [1]; ty += searchIncrament) {
                            if (ty < rowClearForRamp || ty >= gs.zd.ahgt - rowClearForRamp) { continue; }
                            if (gs.zd.alphas [tx, ty, 2] > 0) {
                                float dx = alx - tx;
                                float dy = aly - ty;
                                float dist = Domain.MathUtils.Sqrt (dx * dx + dy * dy);
                                if (dist < minDist) {
                                    closestPath = new MyPointF(tx, ty, 0);
                                    minDist = dist;
                                }
                            }
                        }
                    }
                }
                if (closestPath == null) { continue; }
                float dx0 = alx - closestPath.X;
                float dy0 = aly - closestPath.Y;
                float dist1 = Domain.MathUtils.Sqrt (dx0 * dx0 + dy0 * dy0);
                // Paths closer than 75 cells are rejected; such an attempt counts toward the five
                // but not toward the two ramps.
                if (dist1 < 75f) { continue; }
                numRamps++;
                // Each ramp gets its own seed drawn from the shared generator, which also advances
                // it for later attempts.
                AddRamp (gs, sx, sy, (int)closestPath.X, (int)closestPath.Y, rand.Next());
            }
        }
    }
    /// <summary>
    /// Draws one ramp from (sx, sy) to (ex, ey) and reshapes the terrain around it. It changes
    /// nothing if the bounds checks fail, and it records the path but shapes no slope when fewer
    /// than two non-bridge points remain.
    /// </summary>
    void AddRamp(GameState gs, int sx, int sy, int ex, int ey, int seed) {
        if (gs == null || gs.fact == null || gs.zd == null || gs.zd.zone == null) { return; }
        if (sx < 0 || sx >= gs.zd.hwid || sy < 0 || sy >= gs.zd.hwid) { return; }
        if (ex < 0 || ex >= gs.zd.hhgt || ey < 0 || ey >= gs.zd.hhgt) { return; }
        LineGenService lgs = gs.fact.GetInstance<LineGenService> ();
        LineGenParameters ps = new LineGenParameters ();
        // Line width starts at 10 and may wander between 8 and 12, with small per-step chances to
        // change width or shift sideways.
        ps.MinWidthSize = 8;
        ps.WidthSize = ps.MinWidthSize + 2;
        ps.MaxWidthSize = ps.WidthSize + 2;
        ps.WidthSizeChangeAmount = 1;
        ps.WidthSizeChangeChance = 0.05f;
        ps.MaxWidthPosDrift = 10;
        ps.WidthPosShiftChance = 0.03f;
        ps.WidthPosShiftSize = 1;
        ps.Seed = seed;
        MyPoint start = new MyPoint (sx, sy);
        MyPoint end = new MyPoint (ex, ey);
        // Seeded only from the zone seed, so every ramp in a zone draws the same sequence of
        // smoothing radii below.
        MyRandom rand = new MyRandom(gs.zd.zone.Seed + 11247);
        IList<MyPointF> path = lgs.GetBressenhamLine (gs, start, end, ps);
        // Endpoint heights are read before any edits, so the slope runs between the original
        // terrain levels.
        float startH = gs.zd.heights [sx, sy];
        float endH = gs.zd.heights [ex, ey];
        if (path == null) { return; }
        // The path is registered as a road before shaping, bridge points included.
        if (gs.zd.bridgeRoads == null) { gs.zd.bridgeRoads = new List<IList<MyPointF>> (); }
        gs.zd.bridgeRoads.Add (path);
        if (gs.zd.allRoads == null) { gs.zd.allRoads = new List<IList<MyPointF>> (); }
        gs.zd.allRoads.Add (path);
        IList<MyPointF> ramp = new List<MyPointF>();
        // Remove bridges from this ramp path
        foreach (var pt in path) {
            if (pt.Z > 0) { ramp.Add (pt); }
        }
        // Minimum ramp
        if (ramp.Count < 2) { return; }
        // Linear slope: for example, startH 0.2, endH 0.5 and 11 ramp points give 0.03 per point,
        // reaching 0.5 at the last point.
        float heightPer = (endH - startH) / (ramp.Count - 1);
        float curH = startH;
        float minX = gs.zd.hwid;
        float maxX = 0;
        float minY = gs.zd.hhgt;
        float maxY = 0;
        // Writes the slope, clears each point's alphas and marks it in layer 2, and grows a
        // bounding box that limits the flatten pass; a skipped point does not advance curH.
        foreach (var pt in ramp) {
            int x = (int)pt.X;
            int y = (int)pt.Y;
            if (x < 0 || x >= gs.zd.hwid || y < 0 || y >= gs.zd.hhgt) { continue; }
            if (pt.X < minX) { minX = pt.X; }
            if (pt.X > maxX) { maxX = pt.X; }
            if (pt.Y < minY) { minY = pt.Y; }
            if (pt.Y > maxY) { maxY = pt.Y; }
            int nx = (int)(pt.X * gs.zd.hwid / gs.zd.awid);
            int ny = (int)(pt.Y * gs.zd.hhgt / gs.zd.ahgt);
            if (nx < 0 || nx >= gs.zd.awid || ny < 0 || ny >= gs.zd.ahgt) { continue; }
            gs.zd.heights [x, y] = curH;
            gs.zd.ClearAlphasAt (gs, nx, ny);
            gs.zd.alphas [nx, ny, 2] = 1f;
            curH += heightPer;
        }
        // Each path point, bridges included, takes the height of the nearest ramp point so bridge
        // sections sit level with the ramp; ramp points are clamped into the heightmap in place
        // during the search.
        for (int n = 0; n < path.Count; n++) {
            MyPointF pt = path [n];
            int hx = (int)(pt.X * gs.zd.hwid / gs.zd.awid);
            int hy = (int)(pt.Y * gs.zd.hhgt / gs.zd.ahgt);
            if (hx < 0 || hx >= gs.zd.awid || hy < 0 || hy >= gs.zd.ahgt) { continue; }
            gs.zd.ClearAlphasAt (gs, hx, hy);
            gs.zd.alphas [hx, hy, 2] = 1;
            MyPointF closest = null;
            float minDist = 1000000f;
            foreach (var rpt in ramp) {
                rpt.X = Domain.MathUtils.Clamp (0f, rpt.X, gs.zd.hwid - 1);
                rpt.Y = Domain.MathUtils.Clamp (0f, rpt.Y, gs.zd.hhgt - 1);
                float dist = Domain.MathUtils.Sqrt ((rpt.X - pt.X) * (rpt.X - pt.X) + (rpt.Y - pt.Y) * (rpt.Y - pt.Y));
                if (dist < minDist) {
                    minDist = dist;
                    closest = rpt;
                }
            }
            if (closest != null) {
                gs.zd.heights [(int)pt.X, (int)pt.Y] = gs.zd.heights [(int)closest.X, (int)closest.Y];
            }
        }
        // Blending works on a copy: it reads untouched heights from gs.zd.heights and writes hs,
        // so blended cells never feed into their neighbours.
        float[,] hs = new float[gs.zd.hwid, gs.zd.hhgt];
        for (int x = 0; x < gs.zd.hwid; x++) {
            for (int y = 0; y < gs.zd.hhgt; y++) {
                hs [x, y] = gs.zd.heights [x, y];
            }
        }
        float rowClear = 5;
        float ddiff = Domain.MathUtils.Abs (endH - startH);
        // The flatten radius grows with the height change: a difference of 0.1 gives 60 cells, and
        // anything below about 0.042 uses the floor of 25.
        float flattenDist = Domain.MathUtils.Max (25, ddiff * 600);
        // Performance
        IList<MyPointF> flattened = new List<MyPointF> ();
        // The box is padded by the radius and clamped to the alpha grid, so only cells near the
        // ramp are scanned.
        minX -= flattenDist;
        maxX += flattenDist;
        minY -= flattenDist;
        maxY += flattenDist;
        if (minX < 0) { minX = 0; }
        if (maxX > (gs.zd.awid - 1)) { maxX = gs.zd.awid - 1; }
        if (minY < 0) { minY = 0; }
        if (maxY >= (gs.zd.ahgt - 1)) { maxY = gs.zd.ahgt - 1; }
        for (int x = 0; x < gs.zd.hwid; x++) {
            int ax = x * gs.zd.hwid / gs.zd.awid;
            if (ax < minX || ax > maxX) { continue; }
            for (int y = 0; y < gs.zd.hhgt; y++) {
                int ay = y * gs.zd.hhgt / gs.zd.ahgt;
                if (ay < minY || ay > maxY) { continue; }
                float min = 100000;
                float mh = 10000;
                bool found = false;
                // Finds the nearest in-bounds ramp point and takes its height.
                foreach (var spt in ramp) {
                    float dx = x - spt.X;
                    float dy = y - spt.Y;
                    float dist = Domain.MathUtils.Sqrt (dx * dx + dy * dy);
                    if (dist < min) {
                        int ix = (int)spt.X;
                        int iy = (int)spt.Y;
                        if (ix >= 0 && ix < gs.zd.hwid && iy >= 0 && iy < gs.zd.hhgt) {
                            mh = gs.zd.heights [ix, iy];
                            found = true;
                            min = dist;
                        }
                    }
                }
                // Cells with no ramp point, cells already on a path and cells beyond the radius
                // keep their height.
                if (!found || gs.zd.alphas [x, y, 2] > 0 || min > flattenDist) {
                    hs [x, y] = gs.zd.heights [x, y];
                    continue;
                }
                // Blend weight: with flattenDist 25 and min 15, per is 0.5, giving half the
                // original height and half the ramp height; at the radius per is 1 and the terrain
                // is unchanged.
                float per = (min - rowClear) / (flattenDist - rowClear);
                hs [x, y] = gs.zd.heights [x, y] * per + mh * (1f - per);
                flattened.Add (new MyPointF (x, y, 0));
            }
        }
        gs.zd.heights = hs;
        // A second copy lets the smoothing below average the flattened heights without reading its
        // own output.
        hs = new float[gs.zd.hwid, gs.zd.hhgt];
        for (int x = 0; x < gs.zd.hwid; x++) {
            for (int y = 0; y < gs.zd.hhgt; y++) {
                hs [x, y] = gs.zd.heights [x, y];
            }
        }
        IList<MyPointF> addPts = new List<MyPointF> ();
        foreach (var pt in path) {
            addPts.Add (pt);
        }
        foreach (var pt in flattened) {
            addPts.Add (pt);
        }
        // Data pass
        foreach (var pt in addPts) {
            int x = (int)pt.X;
            int y = (int)pt.Y;
            // Cells within 4 of a road average over radius 1 so the road shape holds; other cells
            // use a random radius of 3 to 5.
            if (x < 0 || x >= gs.zd.hwid || y < 0 || y >= gs.zd.hhgt) { continue; }
            if (gs.zd.GetDistanceToRoad (x, y) <= 4) {
                float v = gs.zd.GetAverageHeightNear (x, y, 1);
                hs [x, y] = v;
            } else {
                int size = MathUtils.IntRange (3, 5, rand);
                float v = gs.zd.GetAverageHeightNear (x, y, size);
                hs [x, y] = v;
            }
        }
        gs.zd.heights = hs;
        // Start and end are appended as a pair, start to RampTops and end to RampBottoms.
        if (gs.zd.RampTops == null) { gs.zd.RampTops = new List<MyPoint> (); }
        gs.zd.RampTops.Add (new MyPoint (sx, sy));
        if (gs.zd.RampBottoms == null) { gs.zd.RampBottoms = new List<MyPoint> (); }
        gs.zd.RampBottoms.Add (new MyPoint (ex, ey));
    }
}

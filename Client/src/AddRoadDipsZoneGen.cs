/*
 * Lowers terrain heights in a band around roads so roads sit in shallow dips. For each cell within
 * a randomly chosen distance of a road, the dip fades linearly with distance, is jittered and
 * capped by MaxRoadDipPercent, and is scaled by RoadDipHeight and the zone and zone-type dip
 * scales. It is also reduced near wall centres.
 */
using Domain.Rpg;
using Domain;

public class AddRoadDipsZoneGen : IZoneGenerator
{
    public AddRoadDipsZoneGen()
    {
    }

    public void Generate(GameState gs)
    {
        if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null) { return; }
        GenerateOne (gs, gs.zd.zone, gs.zd.zoneType, 0, 0, gs.zd.hwid, gs.zd.hhgt);
    }
    public void GenerateOne(GameState gs, Zone zone, ZoneType zoneType, int startx, int starty, int endx, int endy) {
        if (gs == null || gs.zd == null || zone == null || zoneType == null || startx >= endx || starty >= endy) { return; }
        IZoneGenService gen = gs.fact.GetInstance<IZoneGenService> ();
        int wallHillWidth = gen.GetWallHillWidth (gs);
        float scale = zone.RoadDipScale * zoneType.RoadDipScale;
        MyRandom rand = new MyRandom(zone.Seed % 23422423);
        // The band is 2 to 10 cells wide, and scale grows with it: a width of 6 leaves scale
        // unchanged and 3 halves it.
        int maxRoadDist = MathUtils.IntRange (2, 10, rand);
        scale *= 1f * maxRoadDist / 6f;
        float wallPer = 1f * wallHillWidth / gs.zd.hwid;
        for (int x = startx; x < endx; x++) {
            for (int y = starty; y < endy; y++) {
                float px = 1f * x / gs.zd.hwid;
                float py = 1f * y / gs.zd.hhgt;
                float wallDist = gs.zd.DistanceToWallCenter (px, py);
                float wallHillMin = 1f;
                // Within wallPer of a wall centre, the dip shrinks linearly to zero at the centre.
                if (wallDist <= wallPer) {
                    wallHillMin = wallDist / wallPer;
                }
                // With UnityZoneGenService.WorldGenTest set, the wall fade becomes one minus the
                // clamped wall hill height, and only this zone's cells are processed.
                if (UnityZoneGenService.WorldGenTest) {
                    wallHillMin = 1;
                    wallHillMin *= (float)(1f - MathUtils.Clamp (0f, gs.zd.wallHillHeights [x, y], 1f));
                    if (gs.zd.worldZoneIds [x, y] != zone.Id) { continue; }
                }
                float dist = gs.zd.GetDistanceToRoad (x, y);
                if (dist > maxRoadDist) { continue; }
                float per = 1f;
                if (dist > 0) {
                    // For example, with maxRoadDist 6 a cell 3 away gets per 0.5 before jitter,
                    // and cells on the road get 1.
                    per = MathUtils.Clamp (0f, 1f - dist / maxRoadDist, 1f);
                }
                // One random draw per cell in x-then-y order, so the same seed and area reproduce
                // the same dips.
                per *= MathUtils.FloatRange (0.8f, 1.2f, rand);
                if (per > gs.zd.MaxRoadDipPercent) {
                    per = gs.zd.MaxRoadDipPercent;
                }
                float multiplier = 1f;
                if (scale < 0) {
                    multiplier = 1f;
                }
                float height = gs.zd.RoadDipHeight * per * scale * multiplier;
                height *= wallHillMin;
                gs.zd.heights [x, y] -= height;
            }
        }
    }
}

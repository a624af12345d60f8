/*
 * Raises mountain walls along the edges of the world's Voronoi diagram and then divides the land
 * between them into zones. Generate runs a fixed sequence. AddLine draws walls into
 * wallHillHeights, isWallCenter, wallDistancePercent and worldZoneIds, and further lines run from
 * wall endpoints to the map border. Flood fills then give enclosed regions zone ids, wall-patch
 * cells are absorbed by neighbouring zones, and zone bounds are recomputed. Finally noise is added
 * to the hill heights and the hills are added to the heightmap. Order matters: ConnectZone stops
 * at walls laid earlier, and bounds must be measured after RemoveWallPatches reassigns wall cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Rpg;
using Services.Rpg;
using BenTools.Mathematics;
using Services;
using UnityEngine;

public class WorldAddEdgeMountainsZoneGen : IZoneGenerator {
	/// <summary>
	/// Value marking wall cells in worldZoneIds; 0 means unassigned and ids above 1 are real zones,
	/// so tests of "&gt; WallPatchId" select zone cells.
	/// </summary>
	public const int WallPatchId = 1;
	public WorldAddEdgeMountainsZoneGen() {

	}

	public void Generate(GameState gs) {
		// Returns silently if any required array is missing; later steps also read roadDistances,
		// wallDistancePercent, heights and alphas, which are not checked here.
		if(gs == null || gs.zd == null || gs.zd.worldZoneIds == null || gs.zd.zoneCenters == null || gs.zd.wallHillHeights == null || gs.zd.isWallCenter == null) {
			return;	
		}

		SetupVoronoiEdgeMountains(gs);		
		DrawLinesToWalls(gs);

		CreateConnectedZones(gs);
		AddMiddleWalls(gs);		

		RemoveWallPatches(gs);

		SetMinMaxSizes(gs);

		AddBaseHillNoise(gs);


		SetWallHeights(gs);

	}

	/// <summary>
	/// For each cell with positive hill height, it flattens the hill near roads and at its outer
	/// rim, then adds it to the terrain heightmap and clears the cell's alphas.
	/// </summary>
	private void SetWallHeights(GameState gs) {
		float fadeStartPercent = 0.9f;

		for(int x = 0; x < gs.zd.hwid; x++) {
			for(int y = 0; y < gs.zd.hhgt; y++) {
				if(gs.zd.wallHillHeights[x, y] <= 0) {
					continue;
				}
					
				int trueX = Math.Min(x, gs.zd.hwid - 1);
				int trueY = Math.Min(y, gs.zd.hhgt - 1);

				float hillHeight = gs.zd.wallHillHeights[x,y];


				// Within 50 cells of a road the hill is scaled by a curve of p = distance/50: 2p²
				// up to p = 0.3 (reaching 0.18), then linear from 0.18 to 1. Example: distance 10
				// gives p 0.2 and factor 0.08; distance 30 gives p 0.6 and factor 0.18 +
				// (0.3/0.7)·0.82 ≈ 0.53.
				if(gs.zd.roadDistances[x,y] < 50) {
					float p = gs.zd.roadDistances[x,y] / 50.0f;

					float boringPortion = 0.3f;
					float boringParabola = boringPortion * boringPortion * 2;
					float interestingParabola = 2 * p * p;


					if(p <= boringPortion)
					        hillHeight *= interestingParabola;
					else if(p < 1.0f) {
						hillHeight *= boringParabola + (p - boringPortion) / (1f - boringPortion) * ( 1.0f - boringParabola );
					}
				}
					
				// Near the outer edge of a hill (distance percent from 0.9 to 1.0), the height is
				// multiplied by (1.0 - dpval) / 0.1.
				float dpval = gs.zd.wallDistancePercent[x,y];
				// Example: dpval 0.95 halves the height, and dpval 1.0 zeroes it.
				if(dpval >= fadeStartPercent && dpval <= 1.0f)
					hillHeight *= (1.0f - dpval) / (1.0f - fadeStartPercent);
							
				if(hillHeight != 0f) {
						
					// A hill height of 1 adds 45/size.Y to the stored height before the per-cell
					// edge adjustment factor is applied.
					gs.zd.heights[x,y] = (gs.zd.heights[x,y])  + ((45f / gs.zd.size.Y) * hillHeight * gs.zd.EdgeHeightmapAdjustPercent(gs,x,y));
					//Update the alphamap at this point to more accurately represent the terrain.

					gs.zd.ClearAlphasAt(gs,x,y);
				}
			}
		}
	}

	/// <summary>
	/// Repeatedly gives each cell with id 0 or WallPatchId the id of a random 4-neighbour zone,
	/// until a pass changes nothing. Each pass reads one buffer and writes the other, so ids spread
	/// only one cell per pass and a thick wall fills in from both sides over several passes.
	/// </summary>
	private void RemoveWallPatches(GameState gs) {
		MyRandom ra = new MyRandom(gs.world.Seed + 6324);

		short[,] nextIds = new short[gs.zd.heights.GetLength(0), gs.zd.heights.GetLength(1)];
		List<short[,]> zoneOscillator = new List<short[,]>();
		zoneOscillator.Add(gs.zd.worldZoneIds);
		zoneOscillator.Add(nextIds);

		bool changesMade = false;
		int pass = 0;

		do {		
			changesMade = false;
			// Pass 0 reads worldZoneIds and writes nextIds, pass 1 reads nextIds back into
			// worldZoneIds, and so on.
			short[,] zoneIds = zoneOscillator[pass%2];
			short[,] nextZoneIds = zoneOscillator[(pass+1)%2];
			for(int x = 0; x < gs.zd.hwid; x++) {
				for(int y = 0; y < gs.zd.hhgt; y++) {
					if(zoneIds[x,y] > WallPatchId) {
						nextZoneIds[x,y] = zoneIds[x,y];
						continue;
					}

					List<short> choiceList = new List<short>();
					CheckAddZone(x-1,y,zoneIds, choiceList);
					CheckAddZone(x+1,y,zoneIds, choiceList);
					CheckAddZone(x,y-1,zoneIds, choiceList);
					CheckAddZone(x,y+1,zoneIds, choiceList);
					if(choiceList.Count < 1)
						continue;

					// choiceList can hold the same zone several times, so a zone touching the cell
					// on more sides is proportionally more likely to be picked.
					short newZoneId = choiceList[ra.Next() % choiceList.Count];
					nextZoneIds[x,y] = newZoneId;
					changesMade = true;
				}
			}
			pass++;
		} while(changesMade);
		// pass has already been incremented, so this selects the buffer the final, unchanged pass
		// wrote into. Example: if pass 0 changes nothing, pass becomes 1 and nextIds is kept.
		gs.zd.worldZoneIds = zoneOscillator[pass%2];
	}


	/// <summary>
	/// Adds the neighbour's id only when it is inside the grid and a real zone (above WallPatchId);
	/// duplicates are allowed.
	/// </summary>
	private void CheckAddZone(int x, int y, short[,] zoneIds, List<short> choiceList) {
		if(zoneIds == null || choiceList == null) return;
		if(x < 0 || x >= zoneIds.GetLength(0) || y < 0 || y >= zoneIds.GetLength(1))
			return;

		if(zoneIds[x,y] > WallPatchId)
			choiceList.Add(zoneIds[x,y]);
	}
	/// <summary>
	/// For every Voronoi edge with finite vertices, draws a wall between its two vertices clamped
	/// to the map. Each wall has a random height multiplier, and both endpoints are recorded in
	/// wallEndpoints for DrawLinesToWalls.
	/// </summary>
	private void SetupVoronoiEdgeMountains(GameState gs) {
		if(gs == null || gs.zd == null || gs.zd.world == null || gs.zd.zoneCenters == null) {
			return;	
		}

		MyRandom ra = new MyRandom(gs.world.Seed + 2342);

		VoronoiGraph vg = gs.zd.Voronoi as VoronoiGraph;
		if(vg == null)
			return;

		gs.zd.wallEdgeCount = 0;
		gs.zd.wallEdgeCount = 0;

		foreach(VoronoiEdge oldEdge in vg.Edges) {
			VoronoiEdge edge = oldEdge;
			if(edge == null) continue;

			gs.zd.CenterConnectChance = 1.0f;
			// The draw happens for every edge, so it shifts all later values from ra.
			if(ra.NextDouble() > gs.zd.CenterConnectChance)
				continue;


			Vector center;
			Vector otherCenter;

			center = edge.LeftData;
			otherCenter = edge.RightData;

			center = edge.VVertexA;
			otherCenter = edge.VVertexB;

			// Edges with a NaN vertex coordinate are skipped before any clamping.
			if(Double.IsNaN(center[0]) || Double.IsNaN(center[1]) ||
				Double.IsNaN(otherCenter[0]) || Double.IsNaN(otherCenter[1]))
				continue;

			// MathUtils.Clamp is called as (min, value, max) here, so a vertex outside the map is
			// pulled onto its border.
			int minx = MathUtils.Clamp(0, (int)center[0], gs.zd.hwid - 1);
			int miny = MathUtils.Clamp(0, (int)center[1], gs.zd.hhgt - 1);
			int maxx = MathUtils.Clamp(0, (int)otherCenter[0], gs.zd.hwid - 1);
			int maxy = MathUtils.Clamp(0, (int)otherCenter[1], gs.zd.hhgt - 1);

			int dx = Math.Abs(minx - maxx);
			int dy = Math.Abs(miny - maxy);
			int d = Math.Max(dx, dy);

			int diff = ra.Next()%60+60;


			int wallClipCount = d / diff;
			if(wallClipCount < 1)
				wallClipCount = 1;
			if(wallClipCount > 4)
				wallClipCount = ra.Next()%(4) + 2;
			
			wallClipCount = 1;

			for(int pass = 0; pass < wallClipCount; pass++) {
					
				float heightMultiplyer = 1.0f;	
				float ZeroHeightPoint = (gs.zd.WallZeroHeightChance + gs.zd.WallRandomHeightChance);

				double randVal = ra.NextDouble();
				if(randVal < gs.zd.WallZeroHeightChance)
				{
					heightMultiplyer = 0.0f;
				}
				else if(randVal < ZeroHeightPoint)
				{
				}

				heightMultiplyer = MathUtils.FloatRange(0.1f, 1.0f, ra);

				int startx = minx + (pass * (maxx - minx)) / wallClipCount;
				int starty = miny + (pass * (maxy - miny)) / wallClipCount;
				int endx = minx + ((pass+1) * (maxx - minx)) / wallClipCount;
				int endy = maxy + ((pass+1) * (maxy - miny)) / wallClipCount;

				startx = minx;
				starty = miny;
				endx = maxx;
				endy = maxy;

				// The pre-increment gives each line a distinct index, which AddLine uses to seed
				// its own random sequence.
				AddLine(gs, startx, starty, endx, endy, ++gs.zd.wallEdgeCount, false, heightMultiplyer);

				if(gs.zd.wallEndpoints == null)
					gs.zd.wallEndpoints = new List<int[]>();
				// Endpoints are appended in start/end pairs.
				gs.zd.wallEndpoints.Add(new int[] {startx, starty});
				gs.zd.wallEndpoints.Add(new int[] {endx, endy});
			}

		}
	}

	/// <summary>
	/// From each recorded wall endpoint, walks straight toward the nearest map border. If the walk
	/// leaves the map without touching a wall-center cell, it draws a full-height wall along that
	/// path, so walls connect to the border.
	/// </summary>
	private void DrawLinesToWalls(GameState gs) {
		if(gs == null || gs.zd == null || gs.zd.wallEndpoints == null)
			return;

		MyRandom ra = new MyRandom(gs.world.Seed%10000000 + 322395);
		List<int[]> finalPoints = new List<int[]>();
		foreach(int[] point in gs.zd.wallEndpoints) {
			int x = point[0];
			int y = point[1];

			// Endpoints within 3 cells of the border are ignored.
			if(x < 3 || y < 3 || x >= gs.zd.hwid - 3 || y >= gs.zd.hhgt - 3)
				continue;

			bool tooClose = false;
			foreach(int[] fpoint in finalPoints) {
				int diffx = fpoint[0] - point[0];
				int diffy = fpoint[1] - point[1];
				// A point within Manhattan distance 40 of an endpoint that already got a border
				// line is skipped; only drawn points are added to finalPoints.
				if(Math.Abs(diffx) + Math.Abs(diffy) <= 40) {
					tooClose = true;
					break;
				}
			}
			if(tooClose)
				continue;

			int xdir = 0;
			int ydir = 0;
			// The axis whose nearest border is closer wins. Example on a 512×512 map: point
			// (20,300) gives 20 against 212, so xdir = -1 and the walk heads to x = 0.
			int smallDist = Math.Min(x, gs.zd.hwid - x);
			int largeDist = Math.Min(y, gs.zd.hhgt - y);
			if(Math.Abs(smallDist) < Math.Abs(largeDist)) {
				if(Math.Abs(x) < Math.Abs(gs.zd.hwid - x)) {
					xdir = -1;
				}
				else {
					xdir = 1;
				}
			}
			else {
				if(Math.Abs(y) < Math.Abs(gs.zd.hhgt - y)) {
					ydir = -1;
				}
				else {
					ydir = 1;
				}
			}

			if(xdir == 0 && ydir == 0)
				continue;
			int nx = x;
			int ny = y;
			bool hitWall = false;

			for(int i = 0; i < gs.zd.hhgt + 1; i++) {
				nx += xdir;
				ny += ydir;
				if(nx < 0 || ny < 0 || nx >= gs.zd.hwid || ny >= gs.zd.hhgt) {
					break;
				}
					
				// Reaching an existing wall center means this endpoint is already closed off in
				// that direction, so no line is drawn.
				if(gs.zd.isWallCenter[nx, ny]) {
					hitWall = true;
					break;
				}
			}
			if(hitWall) 
				continue;

			float height = 1.0f;

			// nx,ny is the first cell past the map edge here; AddLine skips off-map points when
			// stamping.
			AddLine(gs, x,y, nx, ny, ++gs.zd.wallEdgeCount, false, height);
			finalPoints.Add(point);

		}
	}

	/// <summary>
	/// Gets a rasterized path from LineGenService, either drifting ("interesting") or straight
	/// ("boring"), and stamps a round hill on every point. Cells keep the largest height, the
	/// smallest distance fraction and the wall-patch id. If the path stops short of the end, the
	/// rest is drawn by recursion with a boring line. Both ends are then capped with cone-shaped
	/// hills of radius hillWidth.
	/// </summary>
	private void AddLine(GameState gs, int sx, int sy, int ex, int ey, int index, bool boring, float heightMult) {
		LineGenService linegen = gs.fact.GetInstance<LineGenService>();

		// A floor of 0.01 keeps stamped heights positive, so the cval < lenSqr test below can
		// still mark cells even for zero-height walls.
		if(heightMult < 0.01f)
			heightMult = 0.01f;

		LineGenParameters boringLine = new LineGenParameters();
		boringLine.MaxWidthPosDrift = 0;
		boringLine.MinWidthSize = 1;
		boringLine.MaxWidthSize = 1;

		boringLine.WidthPosShiftChance = 0;
		boringLine.WidthPosShiftSize = 0;

		boringLine.WidthSizeChangeAmount = 0;
		boringLine.WidthSizeChangeChance = 0;
		boringLine.LinePathNoiseScale = 0f;	//subtle path noise amount

		LineGenParameters interestingLine = new LineGenParameters();

		UnityZoneGenService genService = gs.fact.GetInstance<IZoneGenService>() as UnityZoneGenService;

		int hillWidth = genService.GetWallHillWidth(gs);

		// Lines spanning at least 4/5 of the map width or height are dropped entirely. Example:
		// with hwid 512, a horizontal span of 409 or more returns here.
		if(Math.Abs(sx - ex) >= (gs.zd.hwid * 4 / 5) || Math.Abs(sy - ey) >= (gs.zd.hhgt*4 / 5) ) {
			return;
		}

		// Seeded by index, so the boring recursion for the same line replays the same random
		// sequence.
		MyRandom ra = new MyRandom (gs.zd.world.Seed % 1283233289 + index);

		interestingLine.MaxWidthPosDrift = ra.Next () % 100 + 100;
		interestingLine.MinWidthSize = 1;
		interestingLine.MaxWidthSize = 1;

		interestingLine.WidthPosShiftChance = MathUtils.FloatRange (0.12f, 0.23f, ra);
		interestingLine.WidthPosShiftChance = 0;

		interestingLine.WidthSize = 1;
		interestingLine.WidthSizeChangeAmount = 0;
		interestingLine.WidthSizeChangeChance = 0;
		interestingLine.LinePathNoiseScale = MathUtils.FloatRange(0, 0.1f, ra);	//subtle path noise amount

		interestingLine.Seed = ra.Next();

		IList<MyPointF> linePoints = linegen.GetBressenhamLine(gs, new MyPoint(sx, sy), new MyPoint(ex, ey), boring == false ? interestingLine : boringLine);

		int width = Math.Abs(sx - ex);
		int height = Math.Abs(sy - ey); 

		// Base radius lies roughly between half and one and a half hillWidth, never below 1.
		int maxradius = Math.Max(1, ra.Next(hillWidth/2, hillWidth*3/2));
		if (linePoints == null || linePoints.Count < 1)
			return;
		NoiseService noiseserve = gs.fact.GetInstance<NoiseService> ();
		float intensity = MathUtils.FloatRange(0.1f, 0.2f, ra);
		float vwidth = MathUtils.FloatRange (0.2f, 0.3f, ra) * gs.zd.hwid * 0.02f;
		vwidth = 0;

		int roughness = 2;	//this controls how many octaves are passed in
		float verticalValue = 0.3f;
		// One noise value per line point, read below as noiseVal[i,0]; it scales each stamped hill
		// along the line.
		float[,] noiseVal = noiseserve.Perlin (gs, verticalValue, vwidth, intensity, roughness, ra.Next (), linePoints.Count, 1, 0, 0, 0);
		intensity = 0;

		int prevX = (int)linePoints [0].X;
		int prevY = (int)linePoints [0].Y;
		int movedPointCount = 0;
		float adjustedHeightMult = MathUtils.FloatRange (0.8f, 1.2f, ra);
		// Starting radius is maxradius shifted by up to ±2; in the loop it moves one step per
		// point back into about 4/5 to 5/4 of maxradius. Example: with maxradius 4 the band is
		// 3..5, so a start of 6 drops to 5 at the first point.
		int mrb = Math.Max (1, maxradius + ra.Next () % 3 - ra.Next () % 3);

		for (int i = 0; i < linePoints.Count; i++) {

			MyPointF point = linePoints [i];
			float noise = noiseVal [i,0];
			int nx = (int)point.X;
			int ny = (int)point.Y;

			if (nx != prevX && ny != prevY) {
				movedPointCount++;
			}
			ra.NextDouble ();
			ra.NextDouble ();
			if (mrb > maxradius * 5 / 4) {
				mrb--;
			}
			if (mrb < maxradius * 4 / 5) {
				mrb++;
			}

			if (mrb < 1)
				mrb = 1;



			if (nx < 0 || ny < 0 || nx >= gs.zd.hwid || ny >= gs.zd.hhgt)
				continue;


			// The path cell itself always becomes a wall center at distance 0, whatever its
			// height.
			gs.zd.worldZoneIds [nx, ny] = WallPatchId;
			float thisHillHeight = 1.2f * (1.0f + noise) * adjustedHeightMult * heightMult;

			if (gs.zd.wallHillHeights [nx, ny] < thisHillHeight)
				gs.zd.wallHillHeights [nx, ny] = thisHillHeight;
			gs.zd.isWallCenter [nx, ny] = true;
			gs.zd.wallDistancePercent [nx, ny] = 0.0f;

			int midx = Math.Min (gs.zd.hwid / 2, nx);
			int mmidx = Math.Max (gs.zd.hwid / 2, nx);
			int midy = Math.Min (gs.zd.hhgt / 2, ny);
			int mmidy = Math.Max (gs.zd.hhgt / 2, ny);

			for (int cy = Math.Max (0, ny - mrb); cy <= Math.Min (gs.zd.hhgt - 1, ny + mrb); cy++) {
				int lengthy = Math.Abs (cy - ny);
				for (int cx = Math.Max (0, nx - mrb); cx <= Math.Min (gs.zd.hwid - 1, nx + mrb); cx++) {
					int lengthx = Math.Abs (cx - nx);

					if (lengthx <= 1 && lengthy <= 1)
					{
						// Within the 3×3 block, only cells not strictly between the point and the
						// map center on both axes become wall centers, so the line is thickened on
						// the side away from the center.
						if (cx <= midx || cx >= mmidx)
						{
							if (cy <= midy || cy >= mmidy)
							{
								gs.zd.isWallCenter [cx, cy] = true;
								gs.zd.worldZoneIds [cx, cy] = WallPatchId;

							}
						}
					}

					// Distance from the point as a fraction of the radius; cells at 1 or beyond
					// are outside the stamp.
					double length = Math.Sqrt (lengthx * lengthx + lengthy * lengthy) / mrb;

					if (length >= 1)
						continue;

					// Each cell keeps the smallest fraction from any line, which is then used for
					// fading in SetWallHeights.
					if (gs.zd.wallDistancePercent [cx, cy] > length) {
						gs.zd.wallDistancePercent [cx, cy] = (float)length;
					}

					// Height falls off as 1 − d². Example: radius 4 and offset (2,2) gives d ≈
					// 0.71 and a base height of 0.5 before the noise and multipliers.
					float lenSqr = (float)(1 - length*length);
					lenSqr *= (1.0f + noise) * adjustedHeightMult;
					//calc current height, then only overwrite if larger
					float cval = gs.zd.wallHillHeights [cx, cy];
					lenSqr = lenSqr * heightMult;
					if (cval < lenSqr) {
						// Only unassigned cells (id 0) are relabelled; cells that already hold an
						// id keep it.
						if (gs.zd.worldZoneIds [cx, cy] == 0)
							gs.zd.worldZoneIds [cx, cy] = WallPatchId;
						gs.zd.wallHillHeights [cx, cy] = lenSqr;
					}
				}
			}


		}

		bool foundEnd = false;
		for(int i = linePoints.Count -1; i >= 0; i--) {
			int nx = (int)linePoints[i].X;
			int ny = (int)linePoints[i].Y;

			// The line counts as complete only if some path point lands exactly on the requested
			// end cell.
			if(nx == ex && ny == ey) {
				foundEnd = true;
				break;
			}
		
		}
		if(!foundEnd) {
			// A boring line does not recurse again, so the recursion stops after one level.
			if(!boring) {
				int nx = MathUtils.Clamp(0, (int)linePoints[linePoints.Count-1].X, gs.zd.hwid-1);
				int ny = MathUtils.Clamp(0, (int)linePoints[linePoints.Count-1].Y, gs.zd.hhgt-1);
				AddLine(gs, nx, ny, ex, ey, index, true, heightMult);
				//recurse, catch the rest of the line with a more boring line
			}
			else {
				float nx = linePoints[linePoints.Count-1].X;
				float ny = linePoints[linePoints.Count-1].Y;
			}
		}


		List<MyPointF> linesToCheck = new List<MyPointF>();
		linesToCheck.Add (linePoints[0]);
		linesToCheck.Add (linePoints[linePoints.Count-1]);

		foreach(MyPointF point in linesToCheck) {
			int cx = (int)point.X;
			int cy = (int)point.Y;

			// Both end caps use the first point's noise magnitude, so their height factor is at
			// least 1.
			float yEnd = Math.Abs (noiseVal [0, 0]);
			//generate them pretty end hills
			int xs = Math.Max (0, cx - hillWidth);
			int xe = Math.Min (gs.zd.hwid - 1, cx + hillWidth);

			int ys = Math.Max (0, cy - hillWidth);
			int ye = Math.Min (gs.zd.hhgt - 1, cy + hillWidth);

			for (int ecounter = xs; ecounter <= xe; ecounter++) {
				for (int ycounter = ys; ycounter <= ye; ycounter++) {
					// The cone falls off linearly: with hillWidth 20, a cell 5 away gets 0.75
					// before multipliers. Cells it raises are set to WallPatchId whatever their id
					// was.
					float percent = (float)(1.0f * Math.Sqrt ((ecounter - cx) * (ecounter - cx) + (ycounter - cy) * (ycounter - cy)) / hillWidth);
					float hillPercent = 1.0f - percent;
					hillPercent *= (1.0f + yEnd) * adjustedHeightMult * heightMult;
					if (hillPercent <= 0)
						continue;

						
					if (gs.zd.wallHillHeights [ecounter, ycounter] < hillPercent) {
						gs.zd.worldZoneIds [ecounter, ycounter] = WallPatchId;
						gs.zd.wallHillHeights [ecounter, ycounter] = hillPercent;
					}
				}
			}
		}
	}

	/// <summary>
	/// Grows every zone into the cells of its 3×3 neighbourhood that hold 0 or WallPatchId, in
	/// passes, until a pass assigns nothing, then logs the pass count.
	/// </summary>
	private void FillOutNonConnectedZones(GameState gs) {
		if(gs == null || gs.zd == null || gs.zd.worldZoneIds == null)
			return;

		int step = 1;
		int count = 0;
		int passes = 0;
		do {
			count = 0; 
			for(int x = 0; x < gs.zd.hwid; x++) {
				for(int y = 0; y < gs.zd.hhgt; y++) {
					if(gs.zd.worldZoneIds[x,y] > WallPatchId) {
						bool anyAssigned = false;
						for(int zx = x-step; zx <= x+step; zx++) {
							if(zx < 0 || zx >= gs.zd.hwid)
								continue;
							
							for(int zy = y-step; zy <= y+step; zy++) {
								if(zy < 0 || zy >= gs.zd.hhgt)
									continue;

								if(gs.zd.worldZoneIds[zx,zy] <= WallPatchId)
								{
									gs.zd.worldZoneIds[zx,zy] = gs.zd.worldZoneIds[x,y];
									anyAssigned = true;
									count++;
								}
							}
						}		
					}
				}
			}
			passes++;
		} while(count > 0);

		UnityEngine.Debug.Log("Passes needed: " + passes);

	}

	/// <summary>
	/// Resets zone bounds to sentinels (1000000 for minimums, 0 for maximums) so SetMinMaxSizes can
	/// shrink and grow them. It then flood-fills a randomly drawn free zone id from each zone
	/// center, and then from a 10-cell grid of still-unassigned cells, until the id pool runs out.
	/// </summary>
	private void CreateConnectedZones(GameState gs) {
		if(gs == null || gs.zd == null || gs.zd.worldZoneIds == null)
			return;
		//reset all zone dimensions
		if(gs.zoneList != null) {
			foreach(Zone z in gs.zoneList.Data) {
				z.XMin = 1000000;
				z.XMax = 0;
				z.YMin = 1000000;
				z.YMax = 0;
			}
		}

		List<int> availableZoneForSpawning = new List<int>();
		foreach(Zone z in gs.zoneList.Data) {
			if(z.Id > 1)
				availableZoneForSpawning.Add(z.Id);
		}

		gs.zd.checkedAdjacencies = new bool[gs.zd.hwid, gs.zd.hhgt];

		// Zone assignment is seeded from the world seed, so it repeats for the same world seed.
		MyRandom zrand = new MyRandom(gs.zd.world.Seed);
		int zoneId = -1;
		foreach(Location center in gs.zd.zoneCenters) {
			if(availableZoneForSpawning.Count < 1)
				throw new Exception("Not enough zones!");

			// The draw happens before the skip test below, so skipped centers still advance zrand
			// and keep their drawn id in the pool.
			int x = zrand.Next() % availableZoneForSpawning.Count;
			zoneId = availableZoneForSpawning[x];

			int cx = center.CenterX;
			int cy = center.CenterY;
			if((gs.zd.isWallCenter[cx,cy] == true) || gs.zd.worldZoneIds[cx,cy] > WallPatchId)
				continue;

			if(ConnectZone(gs, cx, cy, zoneId))
			{
				availableZoneForSpawning.Remove(zoneId);
				continue;
			}

		}
		for(int x = 0; x < gs.zd.hwid; x+= 10) {
			if(availableZoneForSpawning.Count < 1)
				break;
			for(int y = 0; y < gs.zd.hhgt; y+=10) {
				if(availableZoneForSpawning.Count < 1)
					break;

				// Only cells still at 0 (or below) can seed a fill here.
				if(gs.zd.worldZoneIds[x,y] >= WallPatchId)
					continue;
				
				int tx = zrand.Next() % availableZoneForSpawning.Count;
				zoneId = availableZoneForSpawning[tx];

				if(ConnectZone(gs, x, y, zoneId))
				{
					availableZoneForSpawning.Remove(zoneId);
					continue;
				}
			}
		}
	}

	// Flook Fill
	private bool ConnectZone(GameState gs, int startx, int starty, int zoneId)
	{
		//Fill out the world array to flood fill out the zone such that all points are on the walls...
		int x = startx;
		int y = starty;

		// Returns false without filling when the start is off the map, the id is not a real zone,
		// or the zone list has no such zone.
		if(gs == null || gs.zd == null || gs.zd.worldZoneIds == null || x < 0 || y < 0 || x >= gs.zd.hwid || y >= gs.zd.hhgt)
			return false;
		if(zoneId <= WallPatchId)
			return false;


		Zone checkZone = gs.zoneList.GetZone(zoneId);
		if(checkZone == null)
			return false;

		

		Queue<int[]> queue = new Queue<int[]>();

		// The start must be unassigned; a wall-patch start is refused, although the fill below
		// spreads into wall-patch cells that are not wall centers.
		if(gs.zd.worldZoneIds[x,y] > 0)
			return false;

		List<int[]> totalPixels = new List<int[]>();
		int minX = 1000000;
		int maxX = 0;
		int minY = 1000000;
		int maxY = 0;

		int terrainId = zoneId % 16;
		AddQueuedElement(gs, queue, x, y, zoneId, terrainId);

		List<Location> centerCopy = new List<Location>(gs.zd.zoneCenters);

		// Breadth-first, 4-connected fill bounded by wall-center cells. Each cell receives the
		// zone id as it is queued, which makes it fail the "<= WallPatchId" test and so keeps it
		// from being queued twice.
		while(queue.Count > 0)
		{
			int[] cur = queue.Dequeue();
			x = cur[0];
			y = cur[1];

			if(x < minX)
				minX = x;
			if(x > maxX)
				maxX = x;
			if(y < minY)
				minY = y;
			if(y > maxY)
				maxY = y;

			totalPixels.Add(cur);

			if(x > 0 && gs.zd.worldZoneIds[x-1, y] <= WallPatchId && gs.zd.isWallCenter[x-1,y] == false)
				AddQueuedElement(gs, queue, x-1, y, zoneId, terrainId);

			if(x < gs.zd.hwid-1 && gs.zd.worldZoneIds[x+1, y] <= WallPatchId && gs.zd.isWallCenter[x+1,y] == false)
				AddQueuedElement(gs, queue, x+1, y, zoneId, terrainId);


			if(y > 0 && gs.zd.worldZoneIds[x, y - 1] <= WallPatchId && gs.zd.isWallCenter[x,y-1] == false)
				AddQueuedElement(gs, queue, x, y - 1, zoneId, terrainId);

			if(y < gs.zd.hhgt - 1 && gs.zd.worldZoneIds[x, y + 1] <= WallPatchId && gs.zd.isWallCenter[x,y+1] == false)
				AddQueuedElement(gs, queue, x, y + 1, zoneId, terrainId);

		}

		// Success does not depend on how many cells were filled.
		return true;
	}
	/// <summary>
	/// Writes the zone id into the cell and queues it. Where alpha layer 2 is zero, it first clears
	/// the cell's alphas and sets layer 0 to full.
	/// </summary>
	private void AddQueuedElement(GameState gs, Queue<int[]> queue, int x, int y, int zoneId, int terrainId)
	{
        if (queue == null)
            return;

		if(gs.zd.alphas[x,y,2] == 0.0f)
		{
			gs.zd.ClearAlphasAt(gs,x,y);

			gs.zd.alphas[x,y,0] = 1f;

		}
		gs.zd.worldZoneIds[x,y] = (short)zoneId;

		queue.Enqueue(new int[2] {x,y});
	}

	/// <summary>
	/// Runs AddWallHillsZoneGen.GenerateOne once per zone over that zone's stored bounding box.
	/// </summary>
	private void AddHillNoiseNew(GameState gs) {
		if(gs == null || gs.zd == null || gs.zoneList == null || gs.zoneList.Data == null)
			return;

		AddWallHillsZoneGen zgen = new AddWallHillsZoneGen();
		foreach(Zone z in gs.zoneList.Data) {
			zgen.GenerateOne(gs, z, gs.data.Get<ZoneType>(z.ZoneTypeId), z.XMin, z.YMin, z.XMax, z.YMax);
		}
	}

	/// <summary>
	/// Expands each zone's bounds over every cell carrying its id; the zone lookup is a linear
	/// search per cell. It then copies the bounds to the world's ZoneStub with the same id. Zones
	/// with no cells keep the sentinel bounds set in CreateConnectedZones.
	/// </summary>
	public void SetMinMaxSizes(GameState gs) {

		for(int x = 0; x < gs.zd.hwid; x++) {
			for(int y = 0; y < gs.zd.hhgt; y++) {
				Zone z = gs.zoneList.Data.FirstOrDefault(xx => xx.Id ==  gs.zd.worldZoneIds[x,y]);
				if(z == null)
					continue;

				z.XMin = Math.Min(x, z.XMin);
				z.XMax = Math.Max(x, z.XMax);
				z.YMin = Math.Min(y, z.YMin);
				z.YMax = Math.Max(y, z.YMax);

			}
		}
		if(gs.zd.world != null && gs.zd.world.Zones != null) {
			foreach(Zone zone in gs.zoneList.Data) {
				ZoneStub wz = gs.zd.world.Zones.FirstOrDefault(x => x.ZoneId == zone.Id);
				if(wz != null) {
					wz.XMin = zone.XMin;
					wz.XMax = zone.XMax;
					wz.YMin = zone.YMin;
					wz.YMax = zone.YMax;
				
				}
			}
		}
	}

	/// <summary>
	/// Sums two Perlin layers over wall cells and adds the result to the hill heights. The second
	/// layer is 1.2× taller and 0.9× as wide, with one more octave and a seed offset of 1000.
	/// </summary>
	private void AddBaseHillNoise(GameState gs) {
		if(gs == null || gs.zd == null || gs.zd.world == null)
			return;

		MyRandom ra = new MyRandom(gs.zd.world.Seed%2000000000 + 233154);

		int seedNumber = (ra.Next() % 1000000000);
		int octaves = 2;
		float[,] heightinfo = new float[gs.zd.hwid, gs.zd.hhgt];
		for(int offsetSeed = 0; offsetSeed < octaves; offsetSeed++) {
			// Amplitude scales with the map's X size, between 0.7 and 0.8 times 0.136·size.X.
			float height = (float)(MathUtils.FloatRange(0.7f, 0.8f, ra) * gs.zd.size.X * 0.04f) * 0.85f * 4;
			height = height * (1.0f + offsetSeed * 0.2f);
			float heightWidth = MathUtils.FloatRange(0.25f, 0.35f, ra) * 0.5f * 2.5f;
			heightWidth = heightWidth * (1.0f - offsetSeed * 0.1f);
			int roughness = 2;
			float vertValue = MathUtils.FloatRange(0.25f, 0.35f, ra);
			NoiseService noiseserve = gs.fact.GetInstance<NoiseService>();

			float[,] edges = noiseserve.Perlin(gs, vertValue, height, heightWidth, roughness + offsetSeed, seedNumber+1000*offsetSeed, gs.zd.hwid, gs.zd.hhgt, 0, 0, 0);
			for(int x = 0; x < gs.zd.hwid; x++) {
				for(int y = 0; y < gs.zd.hhgt; y++) {
					if(gs.zd.wallHillHeights[x,y] <= 0)
						continue;
					
					heightinfo[x,y] +=  edges[x,y];

				}
			}
		}

		for(int x = 0; x < gs.zd.hwid; x++) {
			for(int y = 0; y < gs.zd.hhgt; y++) {
				if(gs.zd.wallHillHeights[x,y] <= 0)
					continue;

				float max = Math.Abs(gs.zd.wallHillHeights[x,y] * 0.67f);
				float hv = Math.Abs(heightinfo[x,y]);
				float slant = 1.0f;
				// Caps the added noise at 0.67 of the hill height. Example: hill 1.0 with noise
				// −0.9 gives slant ≈ 0.744 and adds −0.67, leaving 0.33, so wall cells stay
				// positive for SetWallHeights.
				if(hv > max)
					slant = max / hv;
				gs.zd.wallHillHeights[x,y] += heightinfo[x,y] * slant;
			}
		}
	}

	public void AddMiddleWalls(GameState gs) {

	}
	
	
}

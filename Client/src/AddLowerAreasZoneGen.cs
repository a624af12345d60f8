/*
 * Carves a random number of shallow elliptical depressions into gs.zd.heights. Generate always
 * carves one, then adds up to four more, each with chance freq/(2+3i); freq 1 gives 1/2, 1/5, 1/8
 * and 1/11. Each AddLowerArea samples road distance on a grid of 17-cell chunks and keeps the
 * points far from roads and from earlier areas. It then picks one at random, records it in
 * currentLoweredAreas, and subtracts a cone plus Perlin noise around it. The list stays on the
 * instance, so later calls on the same object also avoid earlier areas.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;
using Services;

/// <summary>
/// Randomly create a few low areas
/// </summary>

public class AddLowerAreasZoneGen : IZoneGenerator {

	/// <summary>
	/// Centres already carved, in heightmap cells, with Y holding the Z position.
	/// </summary>
	IList<MyPoint> currentLoweredAreas = new List<MyPoint>();
	
	// Constructor
	public AddLowerAreasZoneGen() {
	}
	
	// Generates value
	public void Generate(GameState gs) {
		
		if (gs == null || gs.zd == null || gs.zd.zoneType == null || gs.zd.zone == null) return;

		MyRandom ran = new MyRandom(gs.zd.zone.Seed%567000000 + gs.zd.zoneType.Id);
		
		int num = 0;
		float freq = gs.zd.zoneType.LowerAreaFrequencyScale;
		// A zero or negative frequency means no lower areas at all.
		if (freq <= 0) return;
		
		num = 1;
		for (int i = 0; i < 4; i++) {
			// This reduces the number of lower areas on average:
			if (ran.NextDouble() < freq * 1.0f / (2d + 3 * i)) {
				num ++;
			}
		}



		for (int i = 0; i < num; i++) {
			AddLowerArea(gs, i);
		}




	}

	private void AddLowerArea(GameState gs, int index) {

		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.zoneType == null) return;

		// Mixing the index into the seed gives each area its own random stream that repeats for
		// the same zone.
		MyRandom ran = new MyRandom(gs.zd.zone.Seed%991283453 + gs.zd.zoneType.Id + index * 23136);
		
		int hwid = gs.zd.hwid;
		int chunk = 17;
		int hnum = gs.zd.hwid / chunk;
		float[,] dists = new float[hnum, hnum];


		// Chunks skipped at each edge. For example hwid 513 with ZoneEdgePercent 0.1 gives 5 +
		// 51/17 = 8 of the 30 chunks.
		int boxMargin = 5 + (int) (gs.zd.hwid * gs.zd.ZoneEdgePercent) / chunk;

		for (int i = 0; i < hnum; i++) {
			
			if (i < boxMargin || i >= hnum - boxMargin) continue;
			
			int ix = i * chunk;
			
			for (int j = 0; j < hnum; j++) {
				if (j < boxMargin || j >= hnum - boxMargin) continue;

				int iz = j * chunk;

				dists[i, j] = gs.zd.GetDistanceToRoad(ix, iz);
			}
		}

		List<MyPoint> places = new List<MyPoint>();

		const int mg = 2;
		int avgDist = 0;
		
		for (int i = boxMargin; i < hnum - boxMargin; i++) {

			for (int j = boxMargin; j <= hnum - boxMargin; j++) {
				
				// Don't come near other low areas:
				bool tooClose = false;
				foreach (MyPoint other in currentLoweredAreas) {
					// Remember that other.Y is the Z-position:
					if (Math.Sqrt((i * chunk - other.X) * (i * chunk - other.X) + (j * chunk - other.Y) * (j * chunk - other.Y)) < chunk*2) {
						tooClose = true;
						break;
					}
				}
				
				// Now check all around it:
				for (int ii = i - mg; ii <= i + mg; ii++) {
					for (int jj = j - mg; jj <= j + mg; jj++) {
						if (dists[ii, jj] < 26) {
							tooClose = true;
							break;
						}
						avgDist ++;
					}
				}
				
				if (!tooClose) {
					places.Add(new MyPoint(i * chunk, j * chunk));
				}
			}
		}
		
		if (places.Count < 1) return;

		
		MyPoint pos = places[ran.Next() % places.Count];
		int xx = pos.X;
		int zz = pos.Y;


		currentLoweredAreas.Add(pos);

		// Radii fall between 1/7 and 1/4 of the width, for example 73 to 128 cells when hwid is
		// 513. The depth is 6 percent of the summed radii in world units, scaled randomly and
		// normalized.
		int min = hwid / 7;
		int max = hwid / 4;

		int scaleX = MathUtils.IntRange(min, max, ran);
		int scaleZ = MathUtils.IntRange(min, max, ran);
		float scaleY = (scaleX + scaleZ) * 0.06f / gs.zd.size.Y * MathUtils.FloatRange(0.5, 2.0, ran);
		float noise = (float) (gs.zd.hwid * 0.1f * MathUtils.FloatRange(0.5, 2.0, ran));
		float noiseMid = (float) (scaleY * 0.2f * MathUtils.FloatRange(0.5, 1.5, ran));
		float noiseScale = 0.3f;
		int oct = 2;
		NoiseService noiser = gs.fact.GetInstance<NoiseService>();
		float[,] extra = noiser.Perlin(gs, noiseScale, noise, noiseMid, oct, ran.Next(), gs.zd.hwid, gs.zd.hhgt, 0, 0, 0);

		float distScale = 1.0f;
		scaleX = (int) (scaleX * distScale);
		scaleZ = (int) (scaleZ * distScale);
		scaleY *= distScale;
		
		for (int i = xx - scaleX; i <= xx + scaleX; i++) {
			if (i < 0 || i >= gs.zd.hwid) continue;
			float ix = i - xx;
			
			for (int j = zz - scaleZ; j <= zz + scaleZ; j++) {
				if (j < 0 || j >= gs.zd.hhgt) continue;
				float iz = j - zz;
				
				// Depth falls linearly from scaleY at the centre to 0 at the rim, plus the noise
				// value at that cell.
				float dist = (float) Math.Sqrt(ix*ix / (scaleX*scaleX) + iz*iz / (scaleZ*scaleZ));
				if (dist >= 1) continue;

				float t = 1 - dist;
				
				gs.zd.heights[i, j] -= scaleY * t + extra[i, j];
			}
		}
	}
}

/*
 * Flattens and reshapes the terrain around each location of the zone held in gs.zd, and registers
 * a trigger box for it. Generate walks the zone's Locations list and calls AddOneLocationPatch for
 * each entry. That method edits the shared heights and alphas arrays in place, so later locations
 * see the changes made by earlier ones. For each location it places the trigger, lifts low ground
 * to a floor above the water, repaints splat weights inside the footprint while sampling heights,
 * picks a target height, then pulls the surrounding ground toward it with a falloff. Randomness is
 * seeded from the zone and location seeds, so the same seeds give the same patch.
 */
using System;
using Services;
using UnityEngine;
using Common;
using Domain;
using Domain.Rpg;

/// <summary>
/// Adds patches to the zone (flattens out ground, replaces ground with locations, stuff like that)
/// </summary>

public class AddLocationPatchesZoneGen : IZoneGenerator {

	
	// Constructor
	public AddLocationPatchesZoneGen() {
	}
	
	// Generates value
	public void Generate(GameState gs) {

		// Null state or zone data is skipped silently, and a null Locations list means there is
		// nothing to patch.
		if (gs == null || gs.zd == null) return;
		
		if (gs.zd.zone.Locations != null) {
			for (int i = 0; i < gs.zd.zone.Locations.Count; i++) {
				AddOneLocationPatch(gs, gs.zd.zone, gs.zd.zone.Locations[i]);
			}
		}

	}

	public void AddOneLocationPatch(GameState gs, Zone zone, Location loc) {
		
		if (gs == null || gs.zd == null || loc == null || zone == null) return;

		// The horizontal size.X and the vertical size.Y must both be at least 7; otherwise neither
		// a trigger nor any terrain change is made.
		MyPointF zoneSize = new MyPointF(gs.zd.size.X, gs.zd.size.Y, gs.zd.size.Z);
		
		// Prevent crazy values in tiny zones:
		if (zoneSize.X < 7 || zoneSize.Y < 7) return;



		// The centre is checked against size.X and size.Z and then used directly as an index into
		// heights and alphas.
		if (loc.CenterX < 0 || loc.CenterY < 0 || loc.CenterX > gs.zd.size.X || loc.CenterY > gs.zd.size.Z) {
			return;
		}

		MyRandom ran = new MyRandom(zone.Seed + loc.Seed);
		
		float smoothness = MathUtils.FloatRange(0.4f, 1.6f, ran);

		// Variables:
		int awid = gs.zd.awid;
		int ahgt = gs.zd.ahgt;
		float [,,] alphas = gs.zd.alphas;
		
		// One world unit above the water, normalized by the vertical size; for example WaterHeight
		// 10 and size.Y 100 give 0.11.
		float firstHeight = (gs.zd.WaterHeight + 1) / gs.zd.size.Y;
		
		int locX = loc.CenterX;
		int locY = loc.CenterY;
		int locRx = loc.XSize;
		int locRy = loc.YSize;
		
		// Clamping keeps the ellipse divisions below away from zero, so XSize 0 becomes radius 2.
		// The loop bounds still use the unclamped loc.XSize and loc.YSize.
		if (locRx < 2) locRx = 2;
		if (locRy < 2) locRy = 2;

		int hwid = gs.zd.hwid;
		int hhgt = gs.zd.hhgt;
		float[,] heights = gs.zd.heights;
		
		float centerHeight = heights[locX, locY] * gs.zd.size.Y;



		{
			// Add new portal trigger:

			// New portal trigger location:
			float x = locX;
			float y = locY;
			float margin = 4;
			// For example XSize 5 and YSize 3 give a box of 18 by 14 with height 16.
			float sx = (locRx + margin) * 2;
			float sy = (locRy + margin) * 2;
			float sh = (sx + sy) / 2;
			
			MyPointF lPosPortal = new MyPointF(sx, sh, sy);
			
			// The centre's X and Y are passed swapped, into the first and third components.
			MyPointF targetPos = new MyPointF(y, centerHeight, x);
			IZoneGenService gen = gs.fact.GetInstance<IZoneGenService>();
			gen.AddLocationTrigger(gs, targetPos, lPosPortal, loc);
		}


		float avgHeight = 0;
		int numHeights = 0;
		
		float innerAvgHeight = 0;
		int innerNumHeights = 0;

		// The scan widens by 7 cells on every side. Rectangular locations are cut back to their
		// box by the checks below.
		int extraArea = 7; // Add this in all dimensions

		float boxMargin = 1f;
		
		bool isRectangular = loc.IsRectangular();
		
		// Lift low ground and sample heights near roads:
		for (int xi = locX - loc.XSize - extraArea; xi <= locX + loc.XSize + extraArea; xi++) {
			if (xi < 0 || xi >= awid) continue;
			
			float ddx = xi - locX;
			if (isRectangular && Math.Abs(ddx) > locRx * boxMargin) continue;

			for (int yi = locY - loc.YSize - extraArea; yi <= locY + loc.YSize + extraArea; yi++) {
				if (yi < 0 || yi >= awid) continue;


				// where alpha is inside the formula:
				float a = 0.9f;
				float ddy = yi - locY;

				if (isRectangular) {
					if (Math.Abs(ddy) > locRy * boxMargin) continue;
				
				} else {
					float p1 = 1 * (ddx * ddx) / (locRx * locRx);
					float p2 = 1 * (ddy * ddy) / (locRy * locRy);
					a = MathUtils.Sqrt(p1 + p2);
				}

				// Don't go under the water heights:
				if (heights[xi, yi] >= firstHeight) continue;

				// Require that we're actually inside the core area of the new patch:
				if (a <= 0.97f) {
					// Core cells within 6 of a road whose closeness weight is above 0.3 are
					// sampled for the road height and skip the lift below.
					float d = gs.zd.GetDistanceToRoad(xi, yi);
					float rat = 6;
					if (d < rat) {
						float la = 1 - MathUtils.GetSmoothScalePercent(2, rat, d);
						if (la > 0.3) {
							avgHeight += heights[xi, yi];
							numHeights++;
							continue;
						}
					}
				}

				// Only ground below the floor reaches this point, and it is raised to exactly
				// firstHeight.
				if (a <= 1) {
					heights[xi, yi] = firstHeight;
				}
			}
		}
		
		// Change alphamap values to make it look good:
		for (int xi = locX - loc.XSize; xi <= locX + loc.XSize; xi++) {
			
			int dx = xi - locX;
			
			if (xi < 0 || xi >= awid) continue;
			
			for (int yi = locY - loc.YSize; yi <= locY + loc.YSize; yi++) {
				if (yi < 0 || yi >= ahgt) continue;
				
				int dy = yi - locY;
				
				float a = 1f;
				
				if (!isRectangular) {
					float p1 = 1f * (dx * dx) / (locRx * locRx);
					float p2 = 1f * (dy * dy) / (locRy * locRy);
					a = MathUtils.Sqrt(p1 + p2);
				}
				
				if (a <= 1) {
					// Only reset alphamaps at certain positions:

					bool okay = false;
					// Cells whose layer 2 weight is already at least 0.3 keep their splat weights.
					if (alphas[xi, yi, 2] >= 0.3f) {
						okay = true;
					}

					if (!okay) {

						// New weights give layer 1 x, layer 0 w and layer 3 z, and they sum to 1.
						// For example x 0.6 leaves y 0.4, which splits into z 0.1 and w 0.3.
						float x = MathUtils.FloatRange(0.2f, 1.0f, ran);
						if (isRectangular) x = MathUtils.FloatRange(0.4f, 1, ran);

						float y = 1 - x;
						float z = MathUtils.FloatRange(0, y, ran);
						float w = y - z;

						// The old weights are copied before ClearAlphasAt runs, and the result
						// keeps a random 10 to 30 percent share of them.
						float[] oldAlphas = new float[4];
						for (int i = 0; i < 4; i++) {
							oldAlphas[i] = alphas[xi, yi, i];
						}
						
						float[] newAlphas = new float[4];
						newAlphas[3] = z;
						newAlphas[0] = w;
						newAlphas[1] = x;

						float ra2 = MathUtils.FloatRange(0.1f, 0.3f, ran);
						gs.zd.ClearAlphasAt(gs, xi, yi);
						for (int i = 0; i < 4; i++) {
							alphas[xi, yi, i] = oldAlphas[i] * ra2 + newAlphas[i] * (1 - ra2);
						}
					}

					// Converts the alphamap cell to a heightmap cell by scaling with hwid/awid.
					int xii = (int) (hwid * (xi * 1.0f / awid));
					int yii = (int) (hhgt * (yi * 1.0f / ahgt));
					if (xii >= 0 && yii >= 0 && xii < hwid && yii < hwid) {
						innerAvgHeight += heights[xii, yii];
						innerNumHeights ++;
					}
				}
			}
		}

		// Half-width of the height band around the target, 0.2 world units normalized, made
		// narrower for rectangular locations.
		float dy2 = 0.2f / gs.zd.size.Y;
		if (isRectangular) dy2 /= 1.2f;

		int leftOverNum = 0;
		float leftOver = 0;
		
		if (numHeights > 0) {
			innerAvgHeight = avgHeight;
			innerNumHeights = numHeights;
		} else if (innerNumHeights > 0) {

			float startHeight = innerAvgHeight / innerNumHeights;
			leftOver = innerAvgHeight;
			leftOverNum = innerNumHeights;

			innerAvgHeight = 0;
			innerNumHeights = 0;

			// No heights were sampled near roads,
			// so calc an avg height from the inner region heights close to their mean:
			for (int xi = locX - loc.XSize; xi <= locX + loc.XSize; xi++) {
				
				int dx = xi - locX;
				
				if (xi < 0 || xi >= awid) continue;
				
				for (int yi = locY - loc.YSize; yi <= locY + loc.YSize; yi++) {
					if (yi < 0 || yi >= ahgt) continue;
					
					int dy = yi - locY;
					
					float p1 = 1f * (dx*dx) / (locRx*locRx);
					float p2 = 1f * (dy*dy) / (locRy*locRy);
					float a = MathUtils.Sqrt(p1 + p2);
					
					if (a <= 1) {
						int xii = (int) (hwid * (xi * 1.0f / awid));
						int yii = (int) (hhgt * (yi * 1.0f / ahgt));
						if (xii >= 0 && yii >= 0 && xii < hwid && yii < hwid) {
							float c = heights[xii, yii];
							if (Math.Abs(c - startHeight) < dy2 * 2) {
								innerAvgHeight += c;
								innerNumHeights ++;
							}
						}
					}
				}
			}
		}

		if (innerNumHeights < 1 && leftOverNum > 0) {
			innerNumHeights = leftOverNum;
			innerAvgHeight = leftOver;
		}

		if (innerNumHeights > 0) {
			float avgH = innerAvgHeight / innerNumHeights;
			// extra also sets how far the falloff reaches past the footprint. With XSize+YSize 20,
			// maxRange is 0.2, 0.2^2.8 is about 0.011, and dx is about 1.51, which sets the
			// steepness of the fade.
			float extra = loc.XSize + loc.YSize;
			float maxRange = extra / 100f;
			float dx = 1.5f + (float) Math.Pow(maxRange, 2.8f);
			
			float rad = (loc.XSize + loc.YSize) / 2f;

			for (int xi = locX - loc.XSize - (int) extra; xi <= locX + loc.XSize + (int) extra; xi++) {
				if (xi < 0 || xi >= gs.zd.hwid) continue;
				
				int dxx = Math.Abs(xi - locX);
				
				for (int yi = locY - loc.YSize - (int) extra; yi <= locY + loc.YSize + (int) extra; yi++) {
					if (yi < 0 || yi >= gs.zd.hhgt) continue;
					int dyy = Math.Abs(yi - locY);
					
					float alpha = (xi < awid && yi < ahgt) ? gs.zd.alphas[xi, yi, 2] : 0;
					
					float sa = 1 - MathUtils.GetSmoothScalePercent(2, 6, gs.zd.GetDistanceToRoad(xi, yi));
					
					// For rectangular locations tt is 1 inside the box and grows 1.5 per
					// extra-width outside it. For example XSize 5, extra 8 and dxx 9 give f 0.5
					// and tt 1.75.
					float tt = MathUtils.Sqrt(1.0f * (dxx * dxx) / (locRx * locRx) + 1.0f * (dyy * dyy) / (locRy * locRy));

					if (isRectangular) {
						sa = 0;
						tt = 1;
						if (extra > 0) {
							float f = 0;
							if (dxx > loc.XSize) f += 1.0f * (dxx - loc.XSize) / extra;
							if (dyy > loc.YSize) f += 1.0f * (dyy - loc.YSize) / extra;
							tt = 1 + f * 1.5f;
						}
					}

					float ht = heights[xi, yi];

					// Heights already inside the band stay put, so diff is 0. Heights outside it
					// are pulled to the band edge plus up to dy2/3 of random offset, then floored
					// at firstHeight.
					if (ht < avgH - dy2) {
						ht = (float) (avgH - dy2 + ran.NextDouble() * dy2 / 3);
					}
					if (ht > avgH + dy2) {
						ht = (float) (avgH + dy2 + ran.NextDouble() * dy2 / 3);
					}
					// don't make below the first height:
					if (ht < firstHeight) ht = firstHeight;
					
					float diff = ht - heights[xi, yi];
					diff *= 1 - Math.Min(1, 0.1f*sa);



					// Outside the footprint, changes under one world unit are skipped. A target
					// above the floor fades linearly, so dx 1.51 and tt 1.5 keep about 24 percent;
					// a target at the floor is divided by tt. Up to 0.2 units of random offset is
					// also added.
					if (tt > 1) {
						if (Math.Abs(diff) < 1.0f / gs.zd.size.Y) continue; // If the diffs are so miniscule, then don't mess with it

						if (ht > firstHeight) {
							diff *= (float) (1 - MathUtils.Clamp(0, dx*(tt-1), 1));
						} else {
							diff /= tt;
						}

						float chg2 = 0.2f / gs.zd.size.Y;
						heights[xi, yi] += MathUtils.FloatRange(-chg2, chg2, ran);
					}
					
					heights[xi, yi] += diff;
				}
			}
		}
	}
}

/*
 * Places bridge objects along the bridge sections of roads and reshapes the terrain around each
 * one. Generate first seeds the random generator and forces attempts at crevice points that touch
 * a bridge road, then makes a random number of attempts on each bridge road. Each AddOneBridge
 * call tries road positions until one passes every spacing and height check. It then adds a static
 * world object, muds the banks, lowers the ground between the two ends and records the centre in
 * currBridges, which later calls check.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

public class AddBridgesZoneGen : IZoneGenerator
{
	public const string DefaultBridgeArtName = "BridgePrefab";

	public AddBridgesZoneGen ()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.createdRoads == null 
			|| gs.zd.allRoads == null || gs.zd.bridgeRoads == null)
		{
			return;
		}

		if (gs.zd.currBridges == null)
		{
			gs.zd.currBridges = new List<MyPointF>();
		}

		// The seed comes from the zone seed, so a zone gets the same bridges on every run. In
		// world-gen test mode the world seed is used instead.
		var rand = new MyRandom(gs.zd.zone.Seed / 7 + 234523);

		if (UnityZoneGenService.WorldGenTest)
		{
			rand = new MyRandom((int)((gs.zd.world as WorldStub).Seed % 12389292 + 333));
		}

		// For each crevice point, AddOneBridge runs once per bridge point (Z == 1) that lies
		// within 2 units of it on both axes.
		if (gs.zd.creviceBridges != null)
		{
			foreach (var cpt in gs.zd.creviceBridges)
			{
				foreach (var r in gs.zd.bridgeRoads)
				{
					foreach (var road in r)
					{
						if (Math.Abs (cpt.X - road.X) <= 2 && Math.Abs (cpt.Y - road.Y) <= 2 &&
							road.Z == 1)
						{
							AddOneBridge (gs, r, rand, cpt);
						}
					}
				}
			}
		}

		foreach (var r in gs.zd.bridgeRoads)
		{
			// Most roads get no random bridge: there is a 1-in-14 chance of one and a further
			// 1-in-50 chance of another.
			int max = 0;

			if (rand.Next () % 14 == 0)
			{
				max++;
			}

			if (rand.Next () % 50 == 0)
			{
				max++;
			}

			if (UnityZoneGenService.WorldGenTest && r.Count > 0)
			{
				int xd = (int) Math.Abs (r [0].X - r [r.Count - 1].X);
				int yd = (int) Math.Abs (r [0].Y - r [r.Count - 1].Y);
				int maxd = Math.Max (xd, yd);

				// Adds one attempt for every 75 to 149 units of straight-line road extent. For
				// example, ends 300 apart with a divisor of 100 give 3 more attempts.
				max += maxd / (75 + rand.Next () % 75);
			}

			for (int k = 0; k < max; k++)
			{
				AddOneBridge (gs, r, rand);
			}
		}
	}

	/// <summary>
	/// Places at most one bridge on the road's bridge points. When centerPointIn is given, it only
	/// keeps rp non-null and cuts the loop to a single attempt; the position still comes from
	/// road[pt ± offset2].
	/// </summary>
	protected void AddOneBridge(GameState gs, IList<MyPointF> road, MyRandom rand, 
		MyPointF centerPointIn = null)
	{
		if (gs == null || gs.zd == null || gs.zd.zone == null || gs.zd.createdRoads == null ||
			rand == null)
		{
			return;
		}

		var zs = gs.fact.GetInstance<IZoneGenService> ();

		if (gs.zd.currBridges == null)
		{
			gs.zd.currBridges = new List<MyPointF>();
		}

		if (road == null)
		{
			return;
		}

		var nr = new List<MyPointF>();

		foreach (var x in road)
		{
			if (x.Z == 1)
			{ // only bridges
				nr.Add(x);
			}
		}

		road = nr;

		// A bridge type with art overrides both the prefab name and the length; otherwise the
		// length is 6.
		var bt = zs.GetBridgeType (gs, gs.zd.zone);
		const int offset = 10;
		int hwid = gs.zd.hwid;
		int hhgt = gs.zd.hhgt;
		float length = 6;
		string bridgeArtName = DefaultBridgeArtName;

		if (bt != null && !string.IsNullOrEmpty (bt.ArtUrl))
		{
			bridgeArtName = bt.ArtUrl;
			length = bt.Length;
		}

		var sculptScale = 1;

		length += 0.2f;

		var len = length / sculptScale;
		var margin = offset / sculptScale;
		// With the default length, len is 6.2, offset2 is 3 and both segment sizes are 16, so the
		// road needs more than 32 bridge points.
		var offset2 = (int)(len / 2);
		var minSegSize = (int)(margin + offset2 * 2);
		var maxSegSize = (int)(margin + offset2 * 2);

		if (road.Count <= minSegSize + maxSegSize)
		{
			return;
		}

		var zgs = gs.fact.GetInstance<IZoneGenService> ();
		int pt = 0;
		MyPointF rp = null;

		// Tries up to 20 random positions. A rejection moves on to the next try, and the first
		// success breaks out of the loop.
		for (int j = 0; j < 20; j++)
		{
			if (j > 0 && centerPointIn != null)
			{
				break;
			}

			rp = null;
			pt = MathUtils.IntRange (maxSegSize, road.Count - minSegSize, rand);

			if (pt < offset2 || pt >= road.Count - offset2)
			{
				continue;
			}

			rp = road [pt];

			if (centerPointIn != null)
			{
				rp = centerPointIn;
			}

			if (rp == null)
			{
				continue;
			}

			var rp2 = road [pt + offset2];
			var rp1 = road [pt - offset2];
			int px = MathUtils.Clamp(0, (int) rp2.X, hwid);
			int py = MathUtils.Clamp(0, (int) rp2.Y, hhgt);
			int dx = MathUtils.Clamp(0, (int) rp1.X, hwid);
			int dy = MathUtils.Clamp(0, (int) rp1.Y, hhgt);
			int ter = 0;

			// Moves the two end cells toward each other by one cell per axis, for at most 5 steps,
			// until they are no more than 1.1 × length apart (6.82 by default).
			while (true)
			{
				var xd = px - dx;
				var yd = py - dy;
				var maxd = MathUtils.Sqrt (xd * xd + yd * yd);

				if (maxd <= length * 1.1f)
				{
					break;
				}
					
				if (px < dx)
				{
					px++;
				}
				else if (dx < px)
				{
					dx++;
				}

				if (py < dy)
				{
					py++;
				}
				else if (dy < py)
				{
					dy++;
				}

				if (++ter >= 5)
				{
					break;
				}
			}

			int cx = (px + dx) / 2;
			int cy = (py + dy) / 2;
			var tempLoc = zgs.FindWorldLocation (gs, cx, cy, 2);

			if (tempLoc != null)
			{
				continue;
			}

			var lx = (px + dx) / 2f;
			var ly = (py + dy) / 2f;
			// Keeps the centre at least ZoneEdgePercent of the zone width away from every edge.
			float hz = gs.zd.size.X * gs.zd.ZoneEdgePercent;

			if (lx < hz || lx > gs.zd.size.X - hz || ly < hz || ly > gs.zd.size.Z - hz)
			{
				continue;
			}

			if (zs.FindNearbyLocation (gs, gs.zd.zone, (int)lx, (int)ly, 4) != null)
			{
				rp = null;
			}
			else
			{
				// Ramp bottoms within length + 5 units on either axis block the spot.
				var ds = (int) length + 5;
				bool skip = false;

				if (gs.zd.RampBottoms != null)
				{
					foreach (var ph in gs.zd.RampBottoms)
					{
						if (Math.Abs (lx - ph.X) <= ds && Math.Abs (ly - ph.Y) <= ds)
						{
							skip = true;
							break;
						}
					}
				}

				if (skip)
				{
					rp = null;
				}
				else
				{
					// Earlier bridges within length + 20 units (26 by default) block the spot.
					var ds2 = (int) length + 20;
					bool sk = false;

					foreach (var bb in gs.zd.currBridges)
					{
						if (Math.Abs (lx - bb.X) <= ds2 && Math.Abs (ly - bb.Y) <= ds2)
						{
							sk = true;
							break;
						}
					}

					if (sk)
					{
						rp = null;
					}
					else if (cx - offset2 < 0 || cy - offset2 < 0 || cx + offset2 >= hwid || cy + offset2 >= hhgt)
					{
						rp = null;
					}
					else
					{
						// The deck height ht sits 0.40 below the average of the two end heights.
						// hep is 0.25 below that average, in normalized units. Ends that differ by
						// more than 0.0018 × BaseMaxHeight are rejected.
						float hv = gs.zd.heights [dx, dy] * gs.zd.size.Y;
						float hv2 = gs.zd.heights [px, py] * gs.zd.size.Y;
						float ha = (hv + hv2) / 2;
						float hp = ha / gs.zd.size.Y;
						float ht = ha - 0.40f;
						float hy = ht / gs.zd.size.Y;
						var hep = hy + 0.15f / gs.zd.size.Y;
						float bd = 0.0018f * gs.zd.BaseMaxHeight;

						if (Math.Abs (hv - hv2) > bd)
						{
							continue;
						}

						if (rp == null)
							continue;

						string bridgeId = "Bridge" + (int)lx + "x" + (int)ly;
						float rot = 1.5f;
						float dx2 = px - dx;
						float dy2 = py - dy;
						// The angle is in degrees along the line between the ends, and it is
						// turned by 180 half of the time.
						float angle = (float) Math.Atan2 (dy2, dx2);
						angle = (float)(angle * 180 / Math.PI);

						if (rand.Next() %  2 == 0)
						{
							angle += 180;
						}

						// The unshifted centre is kept for currBridges. The placed object is
						// shifted by one unit per 128, so 300 becomes 302.
						float _lx = lx;
						float _ly = ly;

						lx += (int)(lx / 128);
						ly += (int)(ly / 128);

						if (UnityZoneGenService.WorldGenTest)
						{
							int wx = (int)lx;
							int wy = (int)ly;

							if (wy % 129 > 126)
							{ // skip some edge bridges
								continue;
							}

							if (bt != null && wx >= 0 && wy >= 0 && wx < gs.zd.hwid - 2 && wy < gs.zd.hhgt - 2)
							{
								gs.zd.worldObjects [wy, wx] = 3000 + bt.Id;

								// Packs the angle, in 4-degree steps (0 to 89), into the low 7
								// bits and the deck height above the water from bit 7 upward. For
								// example, angle 45 gives 405 / 4 % 90 = 11.
								ushort two = (byte)((angle + 360) / 4 % 90);
								float _y = gs.zd.SampleHeight (ly, 1000, lx);
								ushort heightExtra = (ushort)(ht - gs.zd.WaterHeight);

								two += (ushort)(heightExtra << 7);
								gs.zd.worldObjects [wy, wx + 1] = two;
							}
						}

						// The object's first coordinate is ly and its third is lx, with ht between
						// them.
						var gwo = new StaticWorldObjectStub (bridgeArtName,
								bridgeId,
							new MyPointF (ly, ht, lx), new MyPointF (0, angle, 0), "clutterprefabs",
							rot, null);

						zs.AddStaticWorldObject (gs, gwo);

						// ssize is the half-width of the square to reshape, 21 to 33 cells when
						// offset2 is 3.
						float doff = MathUtils.Sqrt((float)((py - dy) * (py - dy) + (px - dx) * (px - dx)));
						int ooffset = offset2;
						int ssize = MathUtils.IntRange (7 * ooffset, 11 * ooffset, rand);
						float ringOffsetAdd = MathUtils.FloatRange (2, 2.5f, rand);
						float ringOffset2 = MathUtils.FloatRange (5, 7, rand);
						float splatFactor = MathUtils.FloatRange (0.90f, 1.3f, rand);
						float splatFactor2 = MathUtils.FloatRange (0.6f, 1.2f, rand);
						float splatFactor3 = MathUtils.FloatRange (0.5f, 0.75f, rand);
						float heightFactor = MathUtils.FloatRange (0.9f, 2.2f, rand);
						if (rand.Next () % 10 != 0)
							heightFactor += 0.2f;
						float slowDown = 0.07f;

						// Forced crevice bridges reshape an area 1.4 times wider and dig 10%
						// deeper.
						if (centerPointIn != null)
						{
							ssize = (int)(ssize * 1.4f);
							heightFactor *= 1.1f;
						}

						// First pass: each cell within len of both ends is set to splat channel 0
						// only.
						for (int x = cx - ssize; x <= cx + ssize; x++)
						{
							if (x < 0 || x >= gs.zd.hwid)
								continue;

							for (int y = cy - ssize; y <= cy + ssize; y++)
							{
								if (y < 0 || y >= gs.zd.hhgt)
									continue;

								float dist2 = MathUtils.Sqrt ((float)((x - dx) * (x - dx) + (y - dy) * (y - dy)));
								float dist3 = MathUtils.Sqrt ((float)((x - px) * (x - px) + (y - py) * (y - py)));

								if (Math.Max (dist3, dist2) < len)
								{
									int ax = (int)(1f * x / gs.zd.hwid * gs.zd.awid);
									int ay = (int)(1f * y / gs.zd.hhgt * gs.zd.ahgt);

									gs.zd.ClearAlphasAt (gs, ax, ay);

									gs.zd.alphas [ax, ay, 0] = 1;// not bridged
								}
							}
						}

						IList<MyPoint> ramps = new List<MyPoint> ();

						for (int x = cx - ssize; x <= cx + ssize; x++)
						{
							if (x < 0 || x >= gs.zd.hwid)
								continue;

							for (int y = cy - ssize; y <= cy + ssize; y++)
							{
								if (y < 0 || y >= gs.zd.hhgt)
									continue;

								var mh = MathUtils.Sqrt ((float)((x - cx) * (x - cx) + (y - cy) * (y - cy)));
								var dist = MathUtils.Sqrt ((float)((x - dx) * (x - dx) + (y - dy) * (y - dy)));
								var dist2 = MathUtils.Sqrt ((float)((x - px) * (x - px) + (y - py) * (y - py)));
								int ax = (int)(1f * x / gs.zd.hwid * gs.zd.awid);
								int ay = (int)(1f * y / gs.zd.hhgt * gs.zd.ahgt);
								var rdist = MathUtils.Sqrt(dist2 * dist2 + dist * dist);

								// A cell near one end is clamped between hep and a level that
								// rises 0.07 per unit beyond doff, then painted with mud.
								if (dist2 > doff - 2.5 || dist > doff - 2.5)
								{
									if (dist <= 5 || dist2 <= 5)
									{
										if (doff <= rdist + 2.7)
										{
											// close to ends
											float zd = Math.Max (0, Math.Max (dist, dist2) - doff);
											float level = slowDown * zd / gs.zd.size.Y;

											gs.zd.heights [x, y] = MathUtils.Clamp(hep, gs.zd.heights [x, y], hep + level);

											gs.zd.ClearAlphasAt (gs, ax, ay);
											gs.zd.alphas [ax, ay, 2] = 1; // mud

											continue;
										}
									}
								}

								// curve shrinks with distance from the centre. Cells whose
								// end-distance ratio dist3 falls below curve × splatFactor3 are
								// skipped, and maxR scales the remaining cells from 0 upward.
								float sdz = mh / ssize;
								float curve = splatFactor * (1 - (0.1f * sdz + 0.2f * sdz * sdz) * splatFactor2);
								float maxR = 1;
								float dist3 = 0;

								if (dist * dist + doff * doff <= dist2 * dist2 * curve)
								{
									dist3 = (dist * dist + doff * doff) / (dist2 * dist2);
								}
								
								if (dist2 * dist2 + doff * doff <= dist * dist * curve)
								{
									var dt2 = (dist2 * dist2 + doff * doff) / (dist * dist);

									if (dt2 < dist3 || dist3 == 0)
										dist3 = dt2;
								}

								if (dist3 > 0)
								{
									var splatFactor4 = curve * splatFactor3;

									if (dist3 < splatFactor4)
									{ // don't decrease... 
										maxR = 0;
										continue;
									}
									else
									{
										maxR = (dist3 - splatFactor4) / (curve - splatFactor4) * 1;
									}
								}

								// make rings (circles shrunk) to reduce jagged lines
								float temp1 = Math.Min (dist2, dist) * ringOffsetAdd;
								// ringDist turns negative beyond 0.95 × ssize from the centre, so
								// ff is clamped to 0 there.
								float ringDist = (ssize * 0.95f - mh) / ssize * ringOffset2;// factor limited by ssize
								float ff = Math.Min (ringDist, temp1);

								if (ff < 0)
									ff = 0;

								int ss = 4;
								float splat2avg = 0;
								// Near roads, the average mud splat damps the dig, and full mud
								// cancels it. Between the ends this average is squared first.
								float distTo = gs.zd.GetDistanceToRoad (ax, ay);

								if (distTo < ss)
								{
									splat2avg = gs.zd.GetAverageSplatNear (gs, ax, ay, ss, 2);
								}

								float var2 = 0.5f;

								bool ramp = false;
								// A rectangular location within 10 cells skips the cell. Any other
								// nearby location still lets the cell change but keeps it out of
								// ramps.
								var gloc = zs.FindNearbyLocation (gs, gs.zd.zone, ax, ay, 10);

								if (gloc != null)
								{
									if (gloc.IsRectangular())
									{ // not be close to gates
										continue;
									}

									ramp = true;
								}

								bool flatten = false;
								var factor2 = 1.03f;

								// Cells lying almost on the line past an end (within 3%) are
								// flattened, which here means they are not lowered.
								if ((dist2 > doff && doff + dist <= factor2 * dist2) || 
									(dist > doff && doff + dist2 <= factor2 * dist))
								{
									flatten = true;
								}

								if (dist < doff - 1f && dist2 < doff - 1f)
								{
									splat2avg *= splat2avg;
								}

								if (flatten)
								{
									ff = 0;
								}
								else
								{
									ff *= (1 - splat2avg) / var2;
								}

								float change = ff / gs.zd.size.Y * heightFactor * maxR;

								if (change > 0 && !ramp)
								{
									ramps.Add (new MyPoint (ax, ay));
								}

								var height = gs.zd.heights [x, y];

								// For a cell already below the bank average hp, the drop is cut by
								// 95% of that gap and never goes negative. The result is scaled by
								// size.Y / 1500 and subtracted from the height.
								if (height < hp)
								{
									change -= (hp - height) * 0.95f;

									if (change < 0)
										change = 0;
								}

								change *= gs.zd.size.Y / 1500f;
								gs.zd.heights [x, y] -= change;
							}
						}

						// Writes the same world-object cells as the earlier test-mode block, this
						// time after the terrain has been reshaped.
						if (UnityZoneGenService.WorldGenTest)
						{
							int wx = (int)lx;
							int wy = (int)ly;
							
							if (wy % 129 > 126)
							{ // skip some edge bridges
								continue;
							}
							
							if (bt != null && wx >= 0 && wy >= 0 && wx < gs.zd.hwid - 2 && wy < gs.zd.hhgt - 2)
							{
								gs.zd.worldObjects [wy, wx] = 3000 + bt.Id;
								
								ushort two = (byte)((angle + 360) / 4 % 90);
								float _y = gs.zd.SampleHeight(ly, 1000, lx);
								ushort heightExtra = (ushort)(ht - gs.zd.WaterHeight);
								
								two += (ushort)(heightExtra << 7);
								gs.zd.worldObjects [wy, wx + 1] = two;
							}
						}

						// Records the centre for later spacing checks and ends the attempts after
						// one bridge.
						gs.zd.currBridges.Add (new MyPointF (_lx, _ly, 0));
						break;
					}
				}
			}
		}
	}
}

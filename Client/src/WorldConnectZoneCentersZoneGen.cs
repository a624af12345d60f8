using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Domain;
using Services;
using Assets.Scripts;
using Domain.Rpg;
using BenTools.Mathematics;

public class WorldConnectZoneCentersZoneGen : IZoneGenerator
{
	public WorldConnectZoneCentersZoneGen () {
	}

	public void Generate(GameState gs ) {
		if (gs == null || gs.zd == null || gs.world == null)
			return;
		// Uses the diagram built by WorldAddCentersAndEdgesZoneGen, so that stage must run first.
		VoronoiGraph			graph = gs.zd.Voronoi as VoronoiGraph;
		List<int>				erpoints = new List<int>();

		// This is impossible, but if something broke, we don't want to get into an infinite loop here.
		if (graph.Vertizes == null || graph.Vertizes.Count < 1 || graph.Edges == null || graph.Edges.Count < 1)
			return;
		var rand = new MyRandom(gs.world.Seed + 9923747);

		// Connect each point to the four nearest points
		Dictionary<int, VertexEdges>		vertsIdDict = new Dictionary<int, VertexEdges>();
		Dictionary<int, VertexEdges>		vertsPosDict = new Dictionary<int, VertexEdges>();
		const int							bigDist = 1000000;
		const int							roadsFromVert = 4;
		double[]							roadDist = new double[roadsFromVert];
		Location[]							roadLoc = new Location[roadsFromVert];
		// For every zone center keeps the four nearest other centers, sorted by distance, in
		// roadLoc and roadDist.
		for (int ix = 0; ix < gs.zd.zoneCenters.Count; ix++) {
			Location		firstLoc = gs.zd.zoneCenters[ix];
			for (int ixx = 0; ixx < roadsFromVert; ixx++) {
				roadDist[ixx] = bigDist;
				roadLoc [ixx] = null;
			}

			// Find the distance from this location to all others
			for (int ixy = 0; ixy < gs.zd.zoneCenters.Count; ixy++) {
				if (ixy == ix)
					continue;
				Location	otherLoc = gs.zd.zoneCenters[ixy];
				double		dist = Math.Sqrt((firstLoc.CenterX - otherLoc.CenterX) * (firstLoc.CenterX - otherLoc.CenterX) +
					(firstLoc.CenterY - otherLoc.CenterY) * (firstLoc.CenterY - otherLoc.CenterY));
				for (int ixxx = 0; ixxx < roadsFromVert; ixxx++) {
					// A null slot or a shorter distance takes this place; the slots after it move
					// down one and the last is dropped.
					if (roadLoc [ixxx] == null || dist < roadDist [ixxx]) {
						// we're bumping the others down to make room for this closest one.
						for (int y = roadsFromVert - 1; y > ixxx; y--) {
							if (roadLoc [y - 1] != null) {
								roadLoc [y] = roadLoc [y - 1];
								roadDist [y] = roadDist [y - 1];
							}
						}
						roadLoc [ixxx] = otherLoc;
						roadDist [ixxx] = dist;
						break;
					}
				}
			}

			// Get the road vert structure
			VertexEdges	firstLot = new VertexEdges();
			firstLot.X = firstLoc.CenterX;
			firstLot.Y = firstLoc.CenterY;
			// Centers outside the world get no vertex and so no roads.
			if (firstLot.X < 0 || firstLot.Y < 0 || firstLot.X >= gs.zd.hwid || firstLot.Y >= gs.zd.hhgt)
				continue;
			firstLot.PosId = GetKeyFromPosition(firstLot.X, firstLot.Y);
			// Vertex ids run 1, 2, 3 in center order, matching the Location ids given to centers,
			// so neighbor Location ids can be used as vertex ids.
			firstLot.Id = vertsIdDict.Keys.Count + 1;
			vertsIdDict [firstLot.Id] = firstLot;
			vertsPosDict [firstLot.PosId] = firstLot;

			// Add the four roads to the four coordinates that are closest
			for (int ixy = 0; ixy < roadsFromVert; ixy++) {
				if (roadLoc [ixy] != null)
					firstLot.AdjacentVerts.Add(roadLoc [ixy].Id); // These start as locs, not verts
			}
		}

		List<int>	originIds = new List<int>();
		List<int>	pastIds = new List<int>();
		foreach (var key in vertsIdDict.Keys) {
			originIds.Add(key);
		}

		// Build a maze from origin, until dead-ends

		// vertsIdDict now should contain every edge id that was built.

		// Remove an edge from origin
		var	id = originIds[rand.Next() % originIds.Count];
		var finalRoads = new List<VertexEdges[]>();
		originIds.Remove(id);
		pastIds.Add(id);
		var edgesAdded = new List<int>();
		while (true) {
			// Stops once every vertex is reached or no reached vertex has a way out.
			if (pastIds.Count < 1 || originIds.Count < 1)
				break;	// We've run out of options.

			// Pick a previously-added spot
			id = pastIds[rand.Next() % pastIds.Count];
			if (!vertsIdDict.ContainsKey(id))
				break;

			var	currEdges = vertsIdDict[id];
			// If no adjacency... somehow...
			if (currEdges.AdjacentVerts == null || currEdges.AdjacentVerts.Count < 1) {
				pastIds.Remove(currEdges.Id);
				continue;
			}

			// Pick a random adjacent verts. We can't link to an already-linked point, or it'll just be
			// substantially overlapping on itself.
			// The way that Prim's Algorithm works is that we pick an unvisited outword edge, and then add it. We
			// add it if it hasn't already been added.
			var 		possibleIds = new List<int>();
			foreach (var anId in currEdges.AdjacentVerts) {
				// Unreached neighbors are always allowed; reached ones are kept only one time in
				// ten, which adds the odd loop.
				if (originIds.Contains(anId) || rand.NextDouble() < 0.1f)
					possibleIds.Add(anId);
			}
			if (possibleIds.Count < 1) {
				pastIds.Remove(id);
				continue;
			}

			// How many neighbors do we actually connect to?  This henceforth should be a very rare event (and might cause some orphans).
			int		linkCount = 1;
			// Usually one link; each extra one has a 1 in 10 chance.
			while (rand.NextDouble() < 0.1f)
				linkCount++;
			for (int x = 0; x < linkCount; x++) {
				int 		newId = possibleIds[0];
				if (x > 0 && possibleIds.Count > 1)
					newId = possibleIds[rand.Next() % 2];
				if (!vertsIdDict.ContainsKey(newId))
					break;
				var		newVerts = vertsIdDict[newId];
				int		dx = newVerts.X - currEdges.X;
				int		dy = newVerts.Y - currEdges.Y;
				double	angle = Math.Atan2(dy, dx);

				// If we've totally visited this pair already
				if (!pastIds.Contains(newId))
					pastIds.Add(newId);
				if (originIds.Contains(newId))
					originIds.Remove(newId);
				int		eid = 0;
				// Edge key is larger id times 1000 plus smaller id, so 3-7 and 7-3 both give 7003;
				// it is only unique while ids stay under 1000.
				if (id < newId)
					eid = newId * 1000 + id;
				else
					eid = id * 1000 + newId;

				if (edgesAdded.Contains(eid))
					continue;
				edgesAdded.Add(eid);

				var	finalVertSet = new VertexEdges[2] { currEdges, newVerts };
				bool	pairFound = false;

				// Find if any other point also connects to either of these two points at approximately the same angle.
				foreach (var everyVertSet in finalRoads) {
					// It's exactly the same.
					if ((everyVertSet[0] == currEdges && everyVertSet[1] == newVerts) || (everyVertSet[0] == newVerts && everyVertSet[1] == currEdges)) {
						pairFound = true;
						break;
					}

					if (everyVertSet[0] == currEdges) {
						int		ex = everyVertSet[1].X - everyVertSet[0].X;
						int		ey = everyVertSet[1].Y - everyVertSet[0].Y;
						double	angle2 = Math.Atan2(ey, ex);
						// Brings angle2 within pi of angle so the difference is the true turn
						// between the roads.
						while (angle2 > angle + Math.PI)
							angle2 -= Math.PI * 2.0f;
						while (angle2 < angle - Math.PI)
							angle2 += Math.PI * 2.0f;
						// A road leaving the same vertex within 2*pi/20, about 18 degrees, of an
						// existing one is dropped to avoid overlapping roads.
						if (Math.Abs(angle - angle2) < Math.PI * 2.0f / 20.0f) {
							pairFound = true;
							break;
						}
					}

					if (everyVertSet[1] == currEdges) {
						int		ex = everyVertSet[0].X - everyVertSet[1].X;
						int		ey = everyVertSet[0].Y - everyVertSet[1].Y;
						double	angle2 = Math.Atan2(ey, ex);
						while (angle2 > angle + Math.PI)
							angle2 -= Math.PI * 2.0f;
						while (angle2 < angle - Math.PI)
							angle2 += Math.PI * 2.0f;
						if (Math.Abs(angle - angle2) < Math.PI * 2.0f / 20.0f) {
							pairFound = true;
							break;
						}
					}
				}

				if (!pairFound) {
					finalRoads.Add(finalVertSet);
				}
			}
		}

		// Vertices the tree never reached are joined to all their neighbors with the same
		// duplicate and angle checks, so they are not left without roads.
		foreach (var originalId in originIds) {
			if (!vertsIdDict.ContainsKey(originalId))
				continue;
			var vertSet = vertsIdDict[originalId];
			if (vertSet.AdjacentVerts == null || vertSet.AdjacentVerts.Count < 1)
				continue;
			foreach (var adjIndex in vertSet.AdjacentVerts) {
				if (!vertsIdDict.ContainsKey(adjIndex))
					continue;
				var adjVerts = vertsIdDict[adjIndex];

				int		dx = adjVerts.X - vertSet.X;
				int		dy = adjVerts.Y - vertSet.Y;
				double	angle = Math.Atan2(dy, dx);
				bool	pairFound = false;
				foreach (var everyVertSet in finalRoads) {
					// It's exactly the same.
					if ((everyVertSet[0] == vertSet && everyVertSet[1] == adjVerts) ||
							(everyVertSet[0] == adjVerts && everyVertSet[1] == vertSet)) {
						pairFound = true;
						break;
					}

					if (everyVertSet[0] == vertSet) {
						int		ex = everyVertSet[1].X - everyVertSet[0].X;
						int		ey = everyVertSet[1].Y - everyVertSet[0].Y;
						double	angle2 = Math.Atan2(ey, ex);
						while (angle2 > angle + Math.PI)
							angle2 -= Math.PI * 2.0f;
						while (angle2 < angle - Math.PI)
							angle2 += Math.PI * 2.0f;
						if (Math.Abs(angle - angle2) < Math.PI * 2.0f / 20.0f) {
							pairFound = true;
							break;
						}
					}

					if (everyVertSet[1] == vertSet) {
						int		ex = everyVertSet[0].X - everyVertSet[1].X;
						int		ey = everyVertSet[0].Y - everyVertSet[1].Y;
						double	angle2 = Math.Atan2(ey, ex);
						while (angle2 > angle + Math.PI)
							angle2 -= Math.PI * 2.0f;
						while (angle2 < angle - Math.PI)
							angle2 += Math.PI * 2.0f;
						if (Math.Abs(angle - angle2) < Math.PI * 2.0f / 20.0f) {
							pairFound = true;
							break;
						}
					}
				}
				if (!pairFound) {
					var newVertSet = new VertexEdges[2] { vertSet, adjVerts };
					finalRoads.Add(newVertSet);
				}
			}
		}

		// Now we need to actually materialize finalRoads.
		var ardzg = new AddRoadsZoneGen();
		foreach (var vertPair in finalRoads) {
			if (vertPair.Length < 2)
				continue;
			// Each road gets its own seed from the shared random, so road order changes the
			// result.
			ardzg.AddRoad(gs, vertPair[0].X, vertPair[0].Y, vertPair[1].X, vertPair[1].Y, rand.Next(), rand, string.Empty);
		}
	}

	int GetKeyFromPosition(double x, double y)
	{
		// Packs a position into one key; it stays unique only while y is below 100000.
		return 100000 * (int)x + (int)y;
	}


	VertexEdges GetVEFromVertex(Dictionary<int, VertexEdges> posDict, BenTools.Mathematics.Vector vert) {
		if (posDict == null || vert == null)
			return null;
		int		key = GetKeyFromPosition(vert[0], vert[1]);
		if (posDict.ContainsKey(key))
			return posDict[key];
		return null;
	}
}

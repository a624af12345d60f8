using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Domain;
using Domain.Rpg;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

namespace Games.Tests
{
	/// <summary>
	/// The Genrpg world: enter the world, walk between zones, the zone and world maps, moving and
	/// the camera, and the rules of the zone pipeline. Genrpg's Login offers
	/// no play-locally, so the user signs up on the game server; the zone's room runs in-process
	/// (SetupLocalServer) as the code has it.
	/// </summary>
	public class GenrpgWorldTests
	{
		// The normal zone list of UnityZoneGenService, in order (AddRamps: not on mobile).
		private static readonly string[] Steps =
		{
			"ClearData", "SetupData", "InitialAssetLoad", "ClearMinimap", "ResetSplatmaps", "SetSplatmapPrototypes",
			"SetBaseTerrainHeights", "SetZoneTilt", "AddRoads", "SetupRoadDistances", "AddCrevices", "AddTerrainDetailHeights",
			"RaiseOuterEdge", "AddWallHills", "AddRoadDips", "AddErosion", "AddRamps", "SetupRoadDistances", "AddLowerAreas",
			"RaiseUnderwaterTerrain", "AddLocationPatches", "AddStream", "AddPools", "SmoothRoadEdgesBig", "AddBridges",
			"SmoothRoadEdges", "SmoothFinal", "RemoveSteepRoadSplats", "SetFinalTerrainHeights", "AddPlants", "AddTrees",
			"AddExitTriggers", "AddSteepnessSplats", "AddSteepnessStreaks", "RandomizeBaseSplats", "AddWallSplats",
			"AddRandomDirtToBaseSplats", "AddRocks", "AddFences", "AddExtraScenes", "AddBlueBelowWater", "AddRoadDirtBorders",
			"DirtyRoads", "OverrideBaseSplats", "ShiftFinalSplatmaps", "SetFinalSplatmaps", "SetFinalTerrainData",
			"SetFinalRenderSettings", "CreateMinimap", "SetupLighting", "AddSandBelowWater", "AfterGenerate",
		};

		private static PlayerRun SignUp(ServerRun srv, string name)
		{
			PlayerRun p = new PlayerRun("GenrpgMain", null, srv.SiteUrl("Genrpg"));
			Assert.Contains("label OrText: OR\n", p.Screens);
			p.Do("click Login SignUpButton");
			p.Do("type SignUp 1ScreenNameInput " + name);
			p.Do("type SignUp 2EmailInput " + name.ToLower() + "@example.com");
			p.Do("type SignUp 4PasswordInput secret12");
			p.Do("check SignUp OldEnoughCheckBox true");
			Assert.Contains("button NewGameButton: Enter the World", p.Do("click SignUp SignUpButton"));
			return p;
		}

		private static string ZoneTitle()
		{
			Match m = Regex.Match(UIDriver.Describe(), "label ZoneNameText: (.*)");
			return m.Success ? m.Groups[1].Value.Trim() : null;
		}

		/// <summary>
		/// Holds the key down, a frame at a time, until the condition holds (or max frames).
		/// </summary>
		internal static void Hold(KeyCode key, Func<bool> until, int max)
		{
			Input.PressKey(key);
			for (int i = 0; i < max && !until(); i++)
			{
				EngineLoop.RunFrame();
			}
			Input.ReleaseKey(key);
			EngineLoop.RunFrame();
		}

		/// <summary>
		/// Runs frames until the zone is built and the room has placed the player on its ground (the
		/// room answers on the clock, a tenth of a second at a time), then until the screens settle.
		/// An exit parks the player at the origin meanwhile.
		/// </summary>
		private static GameObject Arrive(GameState gs)
		{
			for (int i = 0; i < 3000; i++)
			{
				GameObject pl = PlayerObject.Get();
				if (pl != null && !UnityZoneGenService.GeneratingZone && !UnityZoneGenService.MovingToZone && pl.transform.position.x != 0f
					&& Math.Abs(pl.transform.position.y - gs.zd.SampleHeight(pl.transform.position.x, 0, pl.transform.position.z)) < 0.5f)
				{
					UIDriver.Settle();
					return pl;
				}
				EngineLoop.RunFrame();
				System.Threading.Thread.Sleep(1);
			}
			return null;
		}

		private static List<float[,]> Heights(GameState gs)
		{
			List<float[,]> list = new List<float[,]>();
			for (int x = 0; x < gs.zd.TerrainGridSize; x++)
			{
				for (int y = 0; y < gs.zd.TerrainGridSize; y++)
				{
					list.Add(((TerrainData)gs.zd.terrainData[x, y]).GetHeights(0, 0, TerrainController.HeightmapResBase, TerrainController.HeightmapResBase));
				}
			}
			return list;
		}

		[Fact]
		public void EnterTheWorldBuildsEveryStepShowsTheZoneAndTheKeysMoveAndShowMaps()
		{
			Debug.Errors.Clear();
			using (ServerRun srv = new ServerRun("Genrpg"))
			{
				PlayerRun p = SignUp(srv, "Gina");
				// A new character gets a random zone number below 500; the world's zones are 0 to 530.
				((RpgCharacter)p.GS.ch).ZoneId = 200;
				StringWriter log = new StringWriter();
				TextWriter oldOut = Debug.Output;
				Debug.Output = log;
				List<string> titles = new List<string>();
				bool loadingShown = false;
				try
				{
					Assert.Null(UIDriver.Click("MainMenu", "NewGameButton"));
					for (int i = 0; i < 2000 && UnityZoneGenService.MovingToZone; i++)
					{
						EngineLoop.RunFrame();
						string t = ZoneTitle();
						if (t != null && t.StartsWith("Loading Zone (") && (titles.Count == 0 || titles[titles.Count - 1] != t))
						{
							titles.Add(t);
						}
						loadingShown |= UIDriver.FindScreen("Loading") != null;
					}
				}
				finally
				{
					Debug.Output = oldOut;
				}
				GameObject player = Arrive(p.GS);
				string s = p.Do("show");

				// Every step of the normal list ran once, in order, counted on the Loading screen.
				List<string> ran = new List<string>();
				foreach (Match m in Regex.Matches(log.ToString(), @"StageEnd: \d+: (\w+)ZoneGen"))
				{
					ran.Add(m.Groups[1].Value);
				}
				Assert.Equal(Steps, ran.ToArray());
				Assert.True(loadingShown);
				Assert.Equal(Steps.Length, titles.Count);
				for (int i = 0; i < Steps.Length; i++)
				{
					Assert.Equal("Loading Zone (" + (i + 1) + "/" + Steps.Length + ")", titles[i]);
				}

				// The zone with the player on its ground, the HUD naming it, the camera following.
				GameState gs = p.GS;
				Assert.DoesNotContain("[Loading]", s);
				Assert.Contains("label ZoneNameText: " + gs.zone.Name, s);
				// The player's plate names the user; the trees and rocks of the zone type stand in it.
				Assert.Contains("): Gina\n", s);
				RpgGameData rd = (RpgGameData)gs.data;
				int trees = 0, rocks = 0;
				foreach (GameObject root in EngineLoop.Roots())
				{
					foreach (ObjectFader f in root.GetComponentsInChildren<ObjectFader>(true))
					{
						trees += rd.TreeTypes.Any(t => t.Name == f.name) ? 1 : 0;
						rocks += rd.RockTypes.Any(r => r.Name == f.name) ? 1 : 0;
					}
				}
				Assert.True(trees > 0 && rocks > 0, trees + " trees, " + rocks + " rocks");
				Assert.Equal(((RpgCharacter)gs.ch).ZoneId, gs.zone.Id);
				Vector3 start = player.transform.position;
				Assert.Equal(gs.zd.SampleHeight(start.x, 0, start.z), start.y, 1);
				Assert.True(start.y > 0);
				Assert.True(Vector3.Distance(GameObject.Find("MainCamera").transform.position, start) < 12f);
				Assert.NotNull(GameObject.Find("TheSun").GetComponent<SunScript>());
				Assert.True(RenderSettings.fog);
				Assert.Same(CreateMinimapZoneGen.CurrentMap, GameObject.Find(OverheadMapHandler.MinimapTexture).GetComponent<Renderer>().material.mainTexture);
				Assert.True(gs.fact.GetInstance<IMonsterGenService>().GetMonsters(gs).Count > 1);

				// W walks forward (the player faces into the zone); a screen open stops the keys.
				p.Do("key W");
				Vector3 moved = player.transform.position;
				Assert.True(Vector3.Distance(start, moved) > 0.1f);

				// Turning (D) towards the zone's centre and walking there enters its location: the HUD
				// shows the location's title.
				Location loc = gs.zone.Locations[0];
				Vector3 centre = new Vector3(loc.CenterY, 0, loc.CenterX);
				float heading = Mathf.Atan2(centre.x - moved.x, centre.z - moved.z) * Mathf.Rad2Deg;
				Hold(KeyCode.D, () => Math.Abs(((heading - player.transform.eulerAngles.y) % 360 + 540) % 360 - 180) < 1.5f, 400);
				Hold(KeyCode.W, () => ZoneTitle() != gs.zone.Name, 2400);
				Assert.Equal(loc.Name, ZoneTitle());
				Assert.True(Vector3.Distance(centre, new Vector3(player.transform.position.x, 0, player.transform.position.z)) < 40f);
				moved = player.transform.position;

				s = p.Do("key N");
				Assert.Contains("[ZoneMap]", s);
				Assert.Same(CreateMinimapZoneGen.CurrentMap, UIDriver.FindControl(UIDriver.FindScreen("ZoneMap"), "ZoneMapTexture", typeof(UITexture)).GetComponent<UITexture>().mainTexture);
				p.Do("key W");
				Assert.Equal(moved, player.transform.position);
				Assert.DoesNotContain("[ZoneMap]", p.Do("key N"));
				s = p.Do("key M");
				Assert.Contains("[WorldMap]", s);
				p.Do("key M");
				Assert.Contains("[ZoneMap]", p.Do("click HUD ZoneMapButton"));
				p.Do("click ZoneMap CloseButton");

				// A touch (the mouse held) on the move box at the bottom left pushes the player on.
				Vector3 before = player.transform.position;
				Assert.Null(UIDriver.Drag("110,200", "110,210"));
				Assert.True(Vector3.Distance(before, player.transform.position) > 0.1f);
			}
			Assert.Empty(Debug.Errors);
		}

		[Fact]
		public void ExitsLeadToTheListedZonesThroughTheOppositeWallAndTheSameZoneHasTheSameHeights()
		{
			Debug.Errors.Clear();
			using (ServerRun srv = new ServerRun("Genrpg"))
			{
				PlayerRun p = SignUp(srv, "Walker");
				GameState gs = p.GS;
				// A zone the world lacks: the move ends back at the menu with the server's reason.
				((RpgCharacter)gs.ch).ZoneId = 600;
				string s = p.Do("click MainMenu NewGameButton");
				Assert.Contains("[MainMenu]", s);
				Assert.Contains("ChatLogText: Couldn't find zone in this world.", s);
				Assert.DoesNotContain("[Loading]", s);

				// Zones 0 and 1, below the grid's ids, which a new character may be given too, exist.
				((RpgCharacter)gs.ch).ZoneId = 1;
				p.Do("click MainMenu NewGameButton");
				Arrive(gs);
				Assert.Equal(1, gs.zone.Id);
				p.Do("click HUD HomeButton");

				// The first zone of the grid: exits east and north; the player comes in at the north.
				((RpgCharacter)gs.ch).ZoneId = 2;
				p.Do("click MainMenu NewGameButton");
				GameObject player = Arrive(gs);
				Assert.Equal(2, gs.zone.Id);
				ZoneExit north = gs.zone.ZoneExits.Find(e => e.ExitWall == "n");
				List<float[,]> first = Heights(gs);
				Assert.True(player.transform.position.z > 400);

				// Backing up (S) from the north entrance walks into the north exit.
				Hold(KeyCode.S, () => gs.zone.Id != 2, 900);
				player = Arrive(gs);
				s = p.Do("show");
				Assert.Equal(north.ToZoneId, gs.zone.Id);
				Assert.Contains("label ZoneNameText: " + gs.zone.Name, s);
				Assert.True(player.transform.position.z < 100, "enters at the south wall");
				Assert.Equal(north.XPct * 513, player.transform.position.x, 0);
				ZoneExit south = gs.zone.ZoneExits.Find(e => e.ExitWall == "s");
				Assert.Equal(2, south.ToZoneId);
				Assert.NotEqual(first[0][64, 64], Heights(gs)[0][64, 64]);

				// Back through the south exit: zone 2 again, entered at its north wall, same ground.
				Hold(KeyCode.S, () => gs.zone.Id != north.ToZoneId, 900);
				Assert.True(Arrive(gs).transform.position.z > 400);
				Assert.Equal(2, gs.zone.Id);
				Assert.Equal(first, Heights(gs));
			}
			Assert.Empty(Debug.Errors);
		}
	}
}

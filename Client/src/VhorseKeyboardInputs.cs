/*
 * Reads debug and utility keys during play. J moves the player to a random nearby point inside the
 * zone, and F1 saves the first map in the game state's map list. Z moves the character to the next
 * zone, or, when UnityZoneGenService.WorldGenTest is set, sends a "LoadFullWorld" command. Zone
 * switching is ignored while a zone is being generated or a zone move is already in progress.
 */
using System;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;
using UnityEngine;

public class VhorseKeyboardInputs : BaseBehaviour {
    private MyRandom rand = new MyRandom();

    private void Update() {
        if (Input.GetKeyDown(KeyCode.J)) {
            JumpOutOfPit();
        }
        if (Input.GetKeyDown(KeyCode.F1)) {
            SaveMap();
        }
        if (Input.GetKeyDown(KeyCode.Z)) {
            if ((gs != null) && (gs.zone != null) && (gs.world != null) && !UnityZoneGenService.GeneratingZone && !UnityZoneGenService.MovingToZone) {
                // The cycle bound is the highest zone id up to 1000, and at least 1; ids above
                // 1000 are skipped.
                var zoneNum = 1;
                if ((gs.world != null) && (gs.world.Zones != null)) {
                    foreach (ZoneStub stub in gs.world.Zones) {
                        if (stub.ZoneId > 1000) {
                            continue;
                        }
                        if (stub.ZoneId > zoneNum) {
                            zoneNum = stub.ZoneId;
                        }
                    }
                }
                var ch = gs.ch as RpgCharacter;
                if (ch != null) {
                    // The wrap happens before the increment, so from the highest zone N the
                    // character goes to zone 1. For example, with N = 3 the
                    // order is 3, 1, 2.
                    if (ch.ZoneId >= zoneNum) {
                        ch.ZoneId = 0;
                    }
                    var zds = gs.fact.GetInstance<IWorldService>();
                    ch.ZoneId++;
                    if (UnityZoneGenService.WorldGenTest) {
                        Debug.Log("Generate New World");
                        var cmdService = gs.fact.GetInstance<ClientCommandService>();
                        var nwComm = new Command() {
                            Name = "LoadFullWorld",
                        };
                        // In the world-generation test mode, the zone id is still advanced, but no
                        // zone move is requested; the full world is requested through the client
                        // command service.
                        nwComm.SetVar("worldid", "2");
                        UnityZoneGenService.WorldGenTest = true;
                        cmdService.GetData(gs, nwComm);
                    } else {
                        zds.OneMoveClientToZone(gs, 1, ch.ZoneId);
                    }
                }
            }
        }
    }

    private void SaveMap() {
        if ((gs.fact == null) ||
            (gs.mapList == null) ||
            (gs.mapList.Count < 1)) {
            return;
        }
        var ms = gs.fact.GetInstance<MapService>();
        //get main map
        if ((gs.mapList != null) && (gs.mapList.Count > 0)) {
            ms.Save(gs, gs.mapList[0]);
        }
    }

    private void JumpOutOfPit() {
        if (UnityZoneGenService.GeneratingZone) {
            return;
        }
        if ((gs == null) || (gs.zd == null)) {
            return;
        }
        var playerObj = PlayerObject.Get();
        if (playerObj == null) {
            return;
        }
        var pos = playerObj.transform.localPosition;
        var x = pos.x;
        var y = pos.z;
        // The player moves 15 to 25 units in a random direction on the horizontal plane; the local
        // variable y holds the z coordinate.
        var angle = (float)Domain.MathUtils.FloatRange(0, 2.0f * Mathf.PI, rand);
        var range = (float)Domain.MathUtils.FloatRange(15, 25, rand);
        var changeX = range * Mathf.Cos(angle);
        var changeY = range * Mathf.Sin(angle);
        var newX = x + changeX;
        var newZ = y + changeY;
        var xDim = gs.zoneSize.x;
        var zDim = gs.zoneSize.z;
        // The target is kept within the middle 80% of the zone on each axis. For a zone 500 wide,
        // that range is 50 to 450.
        newX = Domain.MathUtils.Clamp(xDim / 10, newX, xDim * 9 / 10);
        newZ = Domain.MathUtils.Clamp(zDim / 10, newZ, zDim * 9 / 10);
        // The ground height is sampled at the new point, and the player is set on it.
        var newY = gs.zd.SampleHeight(newX, 1000, newZ);
        playerObj.transform.localPosition = new Vector3(newX, newY, newZ);
    }
}

/*
 * Links an item's data object to its GameObject in the world and reads and writes its position and
 * yaw through WorldObject. It also sends a command to the server when a player character touches
 * the item. Each accessor does nothing, or returns null or zero, when WorldObject is not a
 * GameObject.
 */
using Domain;
using System;
using UnityEngine;
using Services;
using Domain.Rpg;

public class UnityWorldItem : BaseBehaviour, IWorldItem
{
    public Item DataObject { get; set; }
    public object WorldObject { get; set; }
    public string ArtUrl { get; set; }
    public DateTime LastUpdateTime { get; set; }
    public ItemWorldGenData GenData { get; set; }

    public float ArtScale = 1.0f;
    public float GetScale() { return ArtScale; }

    public void StartUpdates(GameState gsIn) { }
    public void StopUpdates(GameState gsIn) { }

    public MyPointF GetPos()
    {
        GameObject go = WorldObject as GameObject;
        if (go == null) { return null; }
        Vector3 vec = go.transform.localPosition;
        return new MyPointF(vec.x, vec.y, vec.z);
    }

    public void SetPos(MyPointF pos)
    {
        if (pos == null) { return; }
        GameObject go = WorldObject as GameObject;
        if (go == null) { return; }
        go.transform.localPosition = new Vector3(pos.X, pos.Y, pos.Z);
    }

    /// <summary>
    /// Returns yaw only, in degrees, from the local Euler angles. SetRot writes world Euler angles
    /// and zeroes pitch and roll.
    /// </summary>
    public float GetRot()
    {
        GameObject go = WorldObject as GameObject;
        if (go == null) { return 0f; }
        return go.transform.localEulerAngles.y;
    }

    public void SetRot(float rot)
    {
        GameObject go = WorldObject as GameObject;
        if (go == null) { return; }
        go.transform.eulerAngles = new Vector3(0f, rot, 0);
    }

    /// <summary>
    /// Only a collider carrying a UnityWorldMonster whose data is an RpgCharacter sends a
    /// MonsterHitItem command with the character id and item id. Touches by other monsters are
    /// ignored.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other == null) { return; }

        GameObject go = WorldObject as GameObject;
        if (go == null) { return; }

        Item item = DataObject;
        if (item == null) { return; }

        GameObject hitGo = other.gameObject;
        if (hitGo == null) { return; }

        UnityWorldMonster mobHit = hitGo.GetComponent<UnityWorldMonster>();
        if (mobHit == null) { return; }

                    RpgCharacter playerHit = mobHit.DataObject as RpgCharacter;
                    if (playerHit == null) { return; }
                    Command cmd = new Command { Name = "MonsterHitItem" };
                    cmd.SetVar("monsterid", playerHit.Id);
                    cmd.SetVar("itemid", item.Id);
                    RealtimeClient.SendCommand(cmd);
    }
}

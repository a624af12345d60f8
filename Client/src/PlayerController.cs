using UnityEngine;
using Domain;
using Domain.Rpg;

/// <summary>
/// Moves the local player: a monster controller that walks at the player's speed and climbs no
/// steeper than the player's slope limit, and that tells the zone's room where the player is
/// (UpdatePlayerPosition) whenever it has moved, at most every UpdateInterval seconds, until
/// StopUpdates is called.
/// </summary>
public class PlayerController : MonsterController
{
	public const float PlayerMoveSpeed = 10f;
	public const float PlayerSlopeLimit = 45f;
	public const float UpdateInterval = 0.5f;

	private bool stopUpdates = false;
	private float timeToUpdate = 0f;
	private Vector3 lastSentPos = Vector3.zero;
	private float lastSentRot = 0f;
	private bool everSent = false;

	public override void InnerStart()
	{
		base.InnerStart();
		// Monsters start stationary; the player walks.
		MoveSpeed = PlayerMoveSpeed;
		MaxClimbSteepness = PlayerSlopeLimit;
	}

	public void StopUpdates()
	{
		stopUpdates = true;
	}

	protected override void InnerUpdate()
	{
		base.InnerUpdate();

		if (stopUpdates || UnityZoneGenService.GeneratingZone || gameObject != PlayerObject.Get())
		{
			return;
		}
		timeToUpdate -= Time.deltaTime;
		if (timeToUpdate > 0)
		{
			return;
		}
		timeToUpdate = UpdateInterval;

		Vector3 pos = transform.localPosition;
		float rot = transform.eulerAngles.y;
		if (everSent && pos == lastSentPos && rot == lastSentRot)
		{
			return;
		}
		everSent = true;
		lastSentPos = pos;
		lastSentRot = rot;

		Command comm = new Command();
		comm.Name = "UpdatePlayerPosition";
		comm.Data = new StubWorldObject() { X = pos.x, Z = pos.z, Rot = rot, Speed = currMoveSpeed, StartX = pos.x, StartZ = pos.z };
		RealtimeClient.SendCommand(comm);
	}
}

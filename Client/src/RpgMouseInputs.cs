using UnityEngine;

/// <summary>
/// Mouse input in the 3D world. The camera follows the player from CameraOffset, taken in the
/// player's facing; dragging with the right button held turns that offset around the player and
/// the wheel brings it nearer or farther. While LockCameraPosition is set (a zone is being built)
/// the camera stays where it is. Subclasses read clicks on world objects in
/// CheckSwitchPlayerObject; returning true skips the camera for that frame.
/// </summary>
public class RpgMouseInputs : BaseBehaviour
{
	public static Vector3 StartCameraOffset = new Vector3(0f, 4f, -9f);
	public static Vector3 CameraOffset = StartCameraOffset;
	public static bool LockCameraPosition = false;

	public const float TurnSpeed = 4f;
	public const float ZoomSpeed = 4f;
	public const float MinCameraDistance = 3f;
	public const float MaxCameraDistance = 30f;
	public const float LookAtHeight = 1.5f;

	protected bool button0;
	protected bool button1;
	protected bool mouseWasDown;
	protected Camera cam;
	protected GameObject player;

	/// <summary>
	/// The base controls the one player object and never switches it.
	/// </summary>
	public virtual bool CheckSwitchPlayerObject()
	{
		return false;
	}

	void LateUpdate()
	{
		button0 = Input.GetMouseButton(0);
		button1 = Input.GetMouseButton(1);
		player = PlayerObject.Get();

		if (player != null && !CheckSwitchPlayerObject() && !LockCameraPosition)
		{
			if (button1)
			{
				CameraOffset = Quaternion.Euler(0f, Input.GetAxis("Mouse X") * TurnSpeed, 0f) * CameraOffset;
			}

			float zoom = Input.GetAxis("Mouse ScrollWheel");
			if (zoom != 0f)
			{
				float dist = CameraOffset.magnitude;
				float newDist = Mathf.Clamp(dist - zoom * ZoomSpeed, MinCameraDistance, MaxCameraDistance);
				if (dist > 0f)
				{
					CameraOffset = CameraOffset * (newDist / dist);
				}
			}

			Vector3 target = player.transform.position + new Vector3(0f, LookAtHeight, 0f);
			Vector3 pos = player.transform.position + Quaternion.Euler(0f, player.transform.eulerAngles.y, 0f) * CameraOffset;
			CameraController.MoveCamera(pos, target);
		}

		mouseWasDown = button0 || button1;
	}
}

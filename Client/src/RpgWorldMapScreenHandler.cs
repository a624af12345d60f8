/*
 * Keeps a player arrow on the world map matched to the player's position and heading. The arrow is
 * updated both from ShowData and from Update on every frame.
 */
using UnityEngine;

using Domain;

public class RpgWorldMapScreenHandler : ScreenHandler
{
	public static int ZoneMapXShift = 0;
	public static int ZoneMapYShift = -55;
	public static int MapTextureSize = 512;

	public string MatchData = string.Empty;

	#region implementation

	public override string GetScreenName()
	{
		return "WorldMap";
	}

	public override void ShowData(object obj = null)
	{
		ShowPlayer();
	}

	void Update()
	{
		ShowPlayer();
	}

	private void ShowPlayer()
	{
		GameObject par = GetParent();

		GameObject playerArrow = GameObjectUtils.FindChild(par, "PlayerArrow");
		if (playerArrow == null) { return; }

		GameObject player = PlayerObject.Get();
		if (player == null) { return; }

		Vector3 loc = player.transform.localPosition;

		// Divide by  the size of a zone
		if (gs.zoneSize.x < 1.0f ||
			gs.zoneSize.z < 1.0f)
		{
			// When either zone size is below one unit, the arrow stays where it was, which also
			// avoids dividing by zero.
			return;
		}
		// The position becomes a fraction of the zone, centred on zero, then is scaled to the map
		// and shifted; for example, x 75 in a zone 100 wide gives 0.25, so the arrow x is 0 + 0.25
		// × 512 = 128.
		float tempX = (loc.x / gs.zoneSize.x) - 0.5f;
		float tempZ = (loc.z / gs.zoneSize.z) - 0.5f;

		float angy = player.transform.eulerAngles.y;

		// Now multiply by size of map
		float nx = ZoneMapXShift + (tempX * MapTextureSize);
		float nz = ZoneMapYShift + (tempZ * MapTextureSize);

		playerArrow.transform.localPosition = 
			new Vector3(nx, nz, playerArrow.transform.localPosition.z);
		playerArrow.transform.eulerAngles = new Vector3(0f, 0f, -angy);
	}



	#endregion
}

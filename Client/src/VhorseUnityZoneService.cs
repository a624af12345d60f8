/*
 * Builds the player avatar from the "Horse1" creature prefab and sets the HUD zone title. The
 * prefab instance becomes the "RenderObject" child of a new empty "Player" object, which is
 * returned. The title is taken from the name argument, except in one zone where the user held by
 * VhorsePlayerShowScreenHandler names the ranch.
 */
using Domain;
using Services;
using Domain.Rpg;
using UnityEngine;

public class VhorseUnityZoneService:UnityZoneService
{
	public VhorseUnityZoneService():base()
	{
	}

	public override GameObject SetupPlayerAvatar(GameState gs)
	{


		string path = gs.settings.GetAssetPath("creatureprefabs");

		// The prefab name is appended with no separator added to the configured path.
		path = path + "Horse1";

		GameObject tmp = Resources.Load(path) as GameObject;
		tmp = (GameObject)GameObject.Instantiate(tmp);

		GameObject player = new GameObject();

		// The parent object has no components of its own beyond its transform; the model lives in
		// the child.
		tmp.transform.parent = player.transform;

		player.name = "Player";

		tmp.name = "RenderObject";

		return player;
	}

	public override void SetZoneTitle(GameState gs, string name)
	{
		if (gs == null || gs.fact == null)
		{
			return;
		}
		Domain.Vhorse.VhorseDataUserFull usr = VhorsePlayerShowScreenHandler.user;

		IScreenService screenService = gs.fact.GetInstance<IScreenService>();



		// Names that start with "Loading", and any name when there is no zone, are shown as given.
		// A null name still reaches the zone checks.
		if (gs.zone != null && (name==null||name.IndexOf("Loading")!=0))
		{
			// In zone 10000, when the shared user and its data exist, a user named "N" gives the
			// title "N's Ranch".
			if (gs.zone.Id == 10000 && usr!=null && usr.Data!=null)
			{
				screenService.SetText(gs
				                      , "HUD"
				                      , "ZoneNameText"
				                      , usr.Data.Name + "'s Ranch"
				                      );
			}
			else
			{
	
				screenService.SetText(gs
				                      , "HUD"
				                      , "ZoneNameText"
				                      , name
				                      );
			}
		}
		else
		{
			screenService.SetText(gs
			                      , "HUD"
			                      , "ZoneNameText"
			                      , name
			                      );

		}
	}
}

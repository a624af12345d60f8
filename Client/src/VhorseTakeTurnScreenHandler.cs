/*
 * Shows the user's name on the take-turn screen. ShowData keeps a passed VhorseDataUserFull that
 * has Data; otherwise it falls back to one built once from gs.user.
 */
using UnityEngine;
using Domain;
using Domain.Vhorse;


public class VhorseTakeTurnScreenHandler : ScreenHandler
{
	public VhorseDataUserFull user;
	VhorseDataUserFull myUser;
	
	public VhorseTakeTurnScreenHandler()
	{
	}
	
	public override string GetScreenName()
	{
		return "TakeTurn";
	}
	
	public override void ShowData(object obj=null)
	{
		// Any other argument, including null, leaves the previously kept user in place.
		VhorseDataUserFull userF = obj as VhorseDataUserFull;
		if(userF != null && userF.Data != null)
		{
			this.user = userF;	
		}
		

		SetText("ErrorText", string.Empty);	
		
		if(user == null || user.Data == null){
			if(myUser == null) { myUser = new VhorseDataUserFull(); }
			if(myUser.Data == null){
				myUser.Data = new VhorseDataUser();
				myUser.Data.Name = gs.user.Name;
				myUser.Data.Id = gs.user.DatabaseId;
				myUser.Data.UserId = gs.user.Id;
				myUser.Data.SecondName = gs.user.SecondName;
			}
			user=myUser;
		}
		
		SetText("NameText", user.Data.Name);	

	}
}

/*
 * Turns clicks on a bid's accept or remove button into server commands. The button name holds a
 * nine-character action prefix followed by the bid id, and that id is sent as the "bidid" variable
 * of an "AcceptBid" or "RemoveBid" command. Accepting closes the top screen. Removing rewrites the
 * bid's labels on the AnimalBids screen and hides both of its buttons.
 */
using Domain;
using Services;
using Services.Vhorse;
using Domain.Rpg;
using System.Collections.Generic;
using UnityEngine;

using Domain.Vhorse;

public class VhorseAnimalBidsButtonHandler : BaseBehaviour
{
	protected override void InnerOnClick(string nm)
	{
		if (gs.fact == null) {
			return;
		}
		VhorseAnimalBidsScreenHandler guiObj = GameObjectUtils.FindInParents<VhorseAnimalBidsScreenHandler>(gameObject);
		if (guiObj == null) {
			return;
		}
		IScreenService screenService  = gs.fact.GetInstance<IScreenService>();
		
		// Both prefixes are exactly nine characters long, so the remainder is the id:
		// "RemoveBid42" yields 42.
		string nmStart = nm.Substring(0,9);
		
		if (nmStart == "AcceptBid") {

			ClientCommandService ccs  = gs.fact.GetInstance<ClientCommandService>();
			
			Command c = new Command();
			c.Name = "AcceptBid";
			
			int index = int.Parse(nm.Remove(0,9));
			
			c.SetVar("bidid",index.ToString());
			
			ccs.GetData(gs,c,false);

			screenService.RemoveTopScreen(gs);
		} else if (nmStart == "RemoveBid") {
			ClientCommandService ccs  = gs.fact.GetInstance<ClientCommandService>();
			
			Command c = new Command();
			c.Name = "RemoveBid";
			
			int index = int.Parse(nm.Remove(0,9));
			
			c.SetVar("bidid",index.ToString());
			
			ccs.GetData(gs,c,false);
			
			// These element names match the ones VhorseAnimalBidsScreenHandler.ShowItem builds for
			// the same bid id.
			screenService.SetText(gs, "AnimalBids", "bid" + index ,"Bid Removed");
			screenService.SetText(gs, "AnimalBids", "acceptlabel" + index ,"");
			screenService.SetText(gs, "AnimalBids", "declinelabel" + index ,"");
			GameObject declineButton = GameObjectUtils.FindChild(gameObject,"RemoveBid" + index);
			
			if (declineButton != null) {
				declineButton.SetActive(false);
			}
			
			GameObject acceptButton = GameObjectUtils.FindChild(gameObject,"AcceptBid" + index);
			
			if (acceptButton != null) {
				acceptButton.SetActive(false);
			}
		} 
		
	}	
	
	
}

/*
 * Builds one page of a player's bids as UI rows, ten per page, inside the page container. For each
 * bid, ShowItem places a text label and a horse button at a height taken from the bid's slot
 * number.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;
using System.IO;
using System.Xml.Serialization;

public class VhorsePlayerBidsScreenHandler : TypePageScreenHandler<AnimalBids>
{
		public VhorsePlayerBidsScreenHandler() {}
		
		public override string GetScreenName() 
		{
			return "PlayerBids";
		}


		/// <summary>
		/// Ten rows at 50 units apart, starting from 250, end at -200 when numShown runs from 0 to
		/// 9.
		/// </summary>
		public override int GetNumPerPage() {return 10;}
		
		/// <summary>
		/// Each bid uses a 50-unit row under the 250 start; with numShown 3 the row sits at 100.
		/// </summary>
		public override void ShowItem(AnimalBids bid, int numShown) 
		{
				int h = 50;
				GameObject pc = GetPageCont();

				int rowStart = 250;
				rowStart -=  h * numShown;

				// A null bid draws nothing. Its slot stays empty because every row's height comes
				// only from numShown.
				if (bid==null) {return;}

				GameObject o=null;		
				
				UIFactory fact = new UIFactory();
				VhorseGameData data = gs.data as VhorseGameData;
				string imgPath = string.Empty;

				
				// The label sits 30 units right of the button's x of -245, on the same row height.
				o = fact.Create (gs, "Label", pc, "bid" + bid.Id, 
				                 new Rect (-215, rowStart, 500, 30), "Bid of " + bid.BidAmount + " coins on Animal #" + bid.AnimalId, string.Empty, "left");	

				o = fact.Create (gs, "Button", pc, "ViewHorseButton" + bid.AnimalId, 
				                 new Rect (-245, rowStart, 40, 40), 
				                 string.Empty, " VhorseAnimalListButtonHandler", "ButtonHorse");

				if (o==null) {return;}
		}

}

/*
 * Lays out the bid and breeding screens and handles breeding clicks. The bids screen draws each
 * bid as a label plus accept and decline buttons whose names carry the bid id for
 * VhorseAnimalBidsButtonHandler. On the AnimalBreed screen, the screen handler fills a "Mares"
 * list and a "Stallions" list from the breeding service. The button handler reads the selected
 * entry of each list to open an animal's full view. Once the user and pair checks pass, it instead
 * sends a "BreedAnimals" command and advances the tutorial.
 */
using Domain.Rpg;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Domain;

using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseAnimalBidsScreenHandler : TypePageScreenHandler<AnimalBids>
{
	public override string GetScreenName() 
	{
		return "AnimalBids"; 
	} 
	
	public override int GetNumPerPage() 
	{ 
		return 6; 
	}

	/// <summary>
	/// Each bid takes a 100-unit slot counting down from y 250. The third item (numShown 2) puts
	/// its label at 50 and its buttons at 10.
	/// </summary>
	public override void ShowItem(AnimalBids bid, int numShown) 
	{ 
		int heighty = 100;
		GameObject cont = GetPageCont();
		
		int nexty = 250;
		nexty -= heighty * numShown;
		
		if (bid == null) {
			return;
		}
		
		
		GameObject gobj = null;
		
		UIFactory fact = new UIFactory();
		
		gobj  = fact.Create(gs, "Label", cont, "bid" + bid.Id , new Rect(-245,nexty, 500,30), "Bid of " + bid.BidAmount + " coins by " + bid.BidderName + " #" + bid.BidderId, string.Empty, "left");
		
		// The "AcceptBid" and "RemoveBid" names must stay nine characters long, because the click
		// handler cuts off that many characters to read the bid id.
		gobj = fact.Create(gs, "Button", cont, "AcceptBid" + bid.Id, new Rect(-230,nexty - 40, 30,30),
		                   string.Empty, "VhorseAnimalBidsButtonHandler","CheckMark");	
		
		gobj  = fact.Create(gs, "Label", cont, "acceptlabel" + bid.Id, new Rect(-205,nexty - 40, 100,30),
		                    "Accept", string.Empty, "left",Color.green);
		
		
		gobj = fact.Create(gs, "Button", cont, "RemoveBid" + bid.Id , new Rect(105,nexty - 40, 30,30),
		                   string.Empty, "VhorseAnimalBidsButtonHandler","ButtonNo");	
		
		
		gobj  = fact.Create(gs, "Label", cont, "declinelabel" + bid.Id, new Rect(130 ,nexty  - 40, 100,30),
		                    "Decline", string.Empty, "left",Color.red);
		
		if (gobj == null) {
			return;
		}
		
	}



	
}

public class VhorseAnimalBreedButtonHandler : BaseBehaviour
{
	protected override void InnerOnClick(string nm)
	{
		if (gs.fact == null) {
			return;
		}
		
		IScreenService screenService  = gs.fact.GetInstance<IScreenService>();
		
		// Clearing the message first means each click shows only its own outcome.
		screenService.SetText(gs, "AnimalBreed", "ErrorText", string.Empty);
		
		AnimalBreedingService breedingService = gs.fact.GetInstance<AnimalBreedingService>();
		
		ListElement motherEle = UIList.GetSelectedElement(gs,"AnimalBreed", "Mares");
		ListElement fatherEle = UIList.GetSelectedElement(gs,"AnimalBreed", "Stallions");
		
		Animal mother = null;
		Animal father = null;
		
		long motherId = 0;
		long fatherId = 0;
		
		if (motherEle != null) {
			
			mother = motherEle.Data as Animal;			
			motherId = mother.Id;
			
			Debug.Log("MOther: "+ motherId);
		}	
		if (fatherEle != null) {
			father  = fatherEle.Data as Animal;
			fatherId = father.Id;
			
			Debug.Log("Father: "+ fatherId);
		}
		
		
		// Both view buttons need a selection in the matching list and load that animal's full
		// record. Without a selection they show an error text.
		if (nm == "ViewMareButton") { 
			
			
			if (mother == null) {
				screenService.SetText(gs, "AnimalBreed", "ErrorText", "No mother selected");
				return;
			}
			
			IAnimalDataService asd = gs.fact.GetInstance<IAnimalDataService>();
			asd.LoadFull(gs,motherId);
			
			
			
		} else if (nm == "ViewStallionButton") { 
			if (father == null) {
				screenService.SetText(gs, "AnimalBreed", "ErrorText", "No father selected");
				return;
			}
			
			IAnimalDataService asd = gs.fact.GetInstance<IAnimalDataService>();
			asd.LoadFull(gs,fatherId);
			
			
		} else if (nm == "BreedAnimalsButton") { 

			// User-level checks run before the checks on the pair, and the first non-empty message
			// ends the click.
			string err = breedingService.GetUserBreedError(gs);
			
			if (!string.IsNullOrEmpty(err)) {
				screenService.SetText(gs, "AnimalBreed", "ErrorText", err);
				return;
			}		
			
			err = breedingService.GetAnimalBreedError(gs,mother,father);
			
			if (!string.IsNullOrEmpty(err)) {
				screenService.SetText(gs, "AnimalBreed", "ErrorText", err);
				return;
			}		
			
			screenService.SetText(gs, "AnimalBreed", "ErrorText", "Breeding animals...");
			
			ClientCommandService ccs  = gs.fact.GetInstance<ClientCommandService>();
			
			
			Command c = new Command();
			
			
			c.Name = "BreedAnimals";	
			
			c.SetVar("motherid",mother.Id.ToString());
			c.SetVar("fatherid",father.Id.ToString());
			
			// The command goes out before the tutorial check. The tutorial step finishes, with a
			// chime, only when a tutorial command is pending and it accepts this command.
			ccs.GetData(gs,c,false);
			
			ITutorialService ts = gs.fact.GetInstance<ITutorialService>();
			
			if (ts.HaveTutorialCommand(gs) == true) {
				
				if (ts.CanPerformTutorialCommand(gs,c) == true) {
					
					ts.FinishCurrentTutorialStep(gs);
					IAudioService audioService = gs.fact.GetInstance<IAudioService>();
					audioService.PlaySound(gs, "chime", 1, 1.0f);
				} 
			}
		}
	}
}
	
	public class VhorseAnimalBreedScreenHandler : ScreenHandler
	{
		public override string GetScreenName() 
		{
			return "AnimalBreed"; 
		} 
		
		/// <summary>
		/// Passing an Animal limits the Stallions list to that one animal and skips the base
		/// ShowData. Any other argument goes to the base handler, and Stallions is filled from
		/// GetAllowedBreedingList with false. Mares always come from the same call with true.
		/// </summary>
		public override void ShowData(object obj = null) 
		{
			AnimalBreedingService breedingService = gs.fact.GetInstance<AnimalBreedingService>();
			
			List<Animal> all = new List<Animal>();


			if (obj is Animal) {
				all.Add(obj as Animal);
				Debug.Log("animal");
			} else {
				base.ShowData(obj);
				Debug.Log("other");
				all = breedingService.GetAllowedBreedingList(gs,gs.fullAnimals,false) as List<Animal>;
			}

			SetText("ErrorText", string.Empty);

			IList<Animal> myanimals = breedingService.GetAllowedBreedingList(gs,gs.fullAnimals,true);

			UIList.SetupUIList<Animal>(gameObject, "Mares", myanimals, string.Empty);			
			UIList.SetupUIList<Animal>(gameObject, "Stallions", all, string.Empty);			
			
		}

}

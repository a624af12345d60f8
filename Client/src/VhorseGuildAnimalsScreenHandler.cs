using UnityEngine;
using Services;
using Common;
using Domain;
using Domain.Vhorse;

/// <summary>
/// Paged list of a guild's animals, five per page.
/// </summary>
public class VhorseGuildAnimalsScreenHandler : TypePageScreenHandler<VhorseGuildAnimal>{

	// Use this for initialization
	public VhorseGuildAnimalsScreenHandler() {

	}

	public override string GetScreenName() {
		return "GuildAnimals";
	}

	public override int GetNumPerPage() {
		return 5;
	}



	public override void ShowItem(VhorseGuildAnimal item, int numShown) {
		int h = 100;
		GameObject parent = GetPageCont();
		int yVal = 250;
		// Row index 1 gives y 150, each row 100 units below the last.
		yVal -= (h * numShown);

		
		
		if (item == null) {
			return;
		}
		
		GameObject obj = null;
		UIFactory fact = new UIFactory();
		
		
		string it = item.Name + "[#" + item.AnimalId + "]";
		
		
		
		
		// The animal's id goes into the button name so that its handler can recover it from the
		// click.
		obj = fact.Create(gs,"Button",parent,
		                  "ItemDetails"+item.AnimalId, new Rect(-210,yVal,80,30),"View","VhorseGuildAnimalsButtonHandler");


		obj = fact.Create(gs,"Label",parent, "ItemName" + item.Id, new Rect(-80,yVal,800,30),it,string.Empty,string.Empty);


		if (obj == null) {
			return;
		}
	}
	
}

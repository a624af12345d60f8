/*
 * Shows one animal in detail on a screen. ShowData takes either an AnimalFull or a bare Animal,
 * wrapping the Animal in a new AnimalFull, and stores it in the animal field. It then sets the
 * header and calls ShowPage, which clears the page container and rebuilds everything through
 * ShowFullAnimal. ShowFullAnimal creates a 3D horse model under the page container and passes it
 * to the monster generation service to finish. It then lays out labels, buttons, checkboxes and
 * inputs whose clicks go to VhorseAnimalShowButtonHandler. Which controls appear depends on
 * ownership, age, sex and castration flags, price, bids and whether the animal is wild, and
 * ShowPage needs ShowData to have set animal first.
 */
using System;
using Domain;
using Domain.Vhorse;
using Services.Vhorse;
using UnityEngine;


public class VhorseAnimalShowScreenHandler : PageScreenHandler
{
	/// <summary>
	/// The animal currently on screen, set only by ShowData when it gets usable data and read by
	/// ShowPage on every rebuild.
	/// </summary>
	public AnimalFull animal;
	/// <summary>
	/// horse1 keeps the prefab asset loaded from Resources, while horse2 is the instantiated copy
	/// that is parented into the page and posed.
	/// </summary>
	public GameObject horse1;
	public GameObject horse2;
	public GameObject human2;
	public GameObject human;
	/// <summary>
	/// The filled part of the energy bar, whose width is twice the animal's Energy value.
	/// </summary>
	public GameObject energybar;
	/// <summary>
	/// The breed type that ShowFullAnimal finds from the animal's BreedTypeId, or null if the
	/// lookup fails.
	/// </summary>
	public BreedType breedtype;

	public override string GetScreenName()
	{
		return "AnimalShow";
	}

	/// <summary>
	/// Any other object type, or an AnimalFull whose Data is null, leaves the animal field and the
	/// page as they were; only the fields below are still reset.
	/// </summary>
	public override void ShowData(System.Object obj = null)
	{
		AnimalFull item = obj as AnimalFull;

		if (item == null)
		{
			Animal animal2 = obj as Animal;

			if (animal2 != null)
			{
				item = new AnimalFull();
				item.Data = animal2;
			}
		}

		// These references are cleared before the input is checked, so they are dropped even when
		// nothing new is shown; the scene objects stay under the page container until ShowPage
		// destroys its children.
		horse2 = null;
		energybar = null;
		human = null;

		if (item != null && item.Data != null)
		{
			animal = item;

			if (animal.Data.OwnerId != gs.user.DatabaseId)
			{//not yours
			}

			// Example: Id 42, empty Name and SpeciesTypeId 1 give "(42) Unnamed (Horse)". An Id of
			// zero or less shows "???", and any species id other than 1 is tagged "(Animal)".
			string header = "(" + ((animal.Data.Id <= 0) ? "???" : animal.Data.Id.ToString()) + ") " + ((!string.IsNullOrEmpty(animal.Data.Name)) ? animal.Data.Name : "Unnamed") + ((animal.Data.SpeciesTypeId != 1) ? " (Animal)" : " (Horse)");
			SetText("Header", header);

			// Clears any error message left from an earlier action before the page is rebuilt.
			SetText("ErrorText", string.Empty);

			ShowPage(0);
		}
	}

	/// <summary>
	/// startPos is ignored and page 0 is always built. Destroying all children first stops repeated
	/// calls from stacking duplicate widgets and horse models.
	/// </summary>
	public override void ShowPage(int startPos) 
	{
		GameObject pageCont = GetPageCont();
		GameObjectUtils.DestroyAllChildren(pageCont);
		ShowFullAnimal(animal, 0);
	}

	/// <summary>
	/// Returns early with no widgets if the PageCont child is missing, if the current character is
	/// not a VhorseCharacter, or if the animal Id is 0; it also stops once the horse model exists
	/// if the first sprite cannot be created.
	/// </summary>
	protected void ShowFullAnimal(AnimalFull animalfull, int pagePos)
	{
		Animal animal = animalfull.Data;

        // gameData is dereferenced on the next line without a check, so gs.data must be a
        // VhorseGameData before this method runs.
        VhorseGameData gameData = gs.data as VhorseGameData;

		int turnsPerYear = gameData.TurnsPerYear;
		// This local shadows the breedtype field and holds only the breed name for the title line;
		// it stays empty when no breed type is found.
		string breedtype = string.Empty;

		GameObject pageCont = GameObjectUtils.FindChild(this.transform.gameObject, "PageCont");

		if (pageCont == null)
		{
			return;
		}

		float scale = 1.0f;

		if (gs.data != null)
		{//use value based on breed type

			// The breed type is looked up by id from the game data and kept in the field; its Name
			// is later shown in the title text.
			this.breedtype = gs.data.Get<BreedType>(animal.BreedTypeId);

			if (this.breedtype != null)
			{
				breedtype = this.breedtype.Name;
				scale = this.breedtype.ArtScale;
			}
		}

		// The character is needed later to compare CurrentRidingAnimalId, so nothing is drawn
		// without a VhorseCharacter.
		VhorseCharacter character = gs.ch as VhorseCharacter;

		if (character == null)
		{
			return;
		}

		Animal wildAnimal = null;

        // The world lookup is only made when the registered monster generation service is the
        // Unity horse version. Its result matters only in the wild-animal branch, which is reached
        // only for negative ids because an Id of 0 returns below.
        VhorseUnityMonsterGenService monsterGenService = gs.fact.GetInstance<Domain.Rpg.IMonsterGenService>() as VhorseUnityMonsterGenService;

        if (monsterGenService != null)
        {
            wildAnimal = monsterGenService.FindWorldAnimalById(gs, animal.Id);
        }

		// An Id of 0 means there is nothing to show: only NameText is set, and the method stops
		// before any model or widget is created.
		if (animal == null || animal.Id == 0)
		{// error - nothing to show
			SetText("NameText", "No animal");
            Debug.Log(" something wrong here");
            return;
		}

		UIFactory factory = new UIFactory();

		GameObject go = null;

		// Every vertical offset below is multiplied by bigScale, which is fixed at 1, so the
		// offsets come out as written.
		float bigScale = 1.0f;

		string horseresource = gs.settings.GetAssetPath("creatureprefabs") + "Horse1";
		string armorresource = gs.settings.GetAssetPath("equipmentprefabs");

		string animName = "Anim_idle_001";

		float heightScale = 1.0f;
		
		// Age counts turns, as the title's Age / turnsPerYear split shows, so animals under 12
		// turns load the foal prefab instead of the adult one.
		if (animal.Age < 12)
		{
			horseresource = "Foal1";
			heightScale = bigScale * 0.35f + 1.0f * animal.Age / 20f;
			animName = "Anim_idle_001";
		}
		else
		{
			heightScale = bigScale * 0.5f;
		}

		// With bigScale 1, rightShift is round(170) = 170 and leftShift is -170 for the two rotate
		// buttons, and heightShift is -100 for the model's vertical position.
		int rightShift = (int)Math.Round(170f * bigScale);
		int leftShift = rightShift * -1;
		int heightShift = (int)Math.Round(-100f * bigScale);

		// Base height for the stat rows; it rises by 40 when the naming controls are added, which
		// moves every stat row up.
		float yPos = 220;
		float row = 35f;

		GameObject parent = GetPageCont();

		// Only horse2, the instantiated copy, goes into the scene; the prefab asset in horse1 is
		// never parented or posed.
		horse1 = Resources.Load(horseresource) as GameObject;

		horse2 = GameObject.Instantiate(horse1);

		// A single space stands in when the animal has no colour name, so the colour label is
		// never null.
		string colorName = " ";

		if (animal.ColorName != null)
		{
			colorName = animal.ColorName;
		}

		// The empty bar background is 200 wide. The energy bar drawn over it at the same spot is
		// Energy * 2 wide, so energy 50 fills 100 pixels and energy 100 fills the whole bar.
		go = factory.Create(gs, "Sprite", parent, "NonEnergyBar", new Rect(-20, -130 * bigScale, 200, 11), string.Empty, string.Empty, "lvlbar_empty", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		if (go == null)
		{
			return;
		}

        IAnimalService svc = gs.fact.GetInstance<IAnimalService>();

        // The level comes from the animal service. It is shown on the left of the bar, level + 1
        // on the right, and it also sets the boost count and the stat "+" buttons.
        int level = svc.GetLevel(gs, animal);
		go = factory.Create(gs, "Label", parent, "lvl", new Rect(-125, -130 * bigScale, 20, 20), level + string.Empty, string.Empty, "center", Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);

		energybar = factory.Create(gs, "Sprite", parent, "EnergyBar", new Rect(-20, -130 * bigScale, animal.Energy * 2, 11), string.Empty, string.Empty, "lvlbar_full", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		go = factory.Create(gs, "Label", parent, "nextlvl", new Rect(90, -130 * bigScale, 20, 20), (level + 1) + string.Empty, string.Empty, "center", Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);

		// Example: level 5 with 3 LevelPointsUsed shows "Available LevelUp Boosts: 2".
		go = factory.Create(gs, "Label", parent, "ptsavail", new Rect(-20, -150 * bigScale, 220, 25), "Available LevelUp Boosts: " + (level - animal.LevelPointsUsed), string.Empty, "center", Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);

		GameObject pageCont2 = GameObjectUtils.FindChild(gameObject, "PageCont");

		if (horse2 != null && pageCont2 != null)
		{
			// Parenting the model to the page container lets ShowPage's DestroyAllChildren remove
			// it on the next rebuild.
			horse2.transform.parent = pageCont2.transform;

            // An existing VhorseWorldMonster component is reused if the prefab has one; otherwise
            // one is added so the model can be finished like a world monster.
            VhorseWorldMonster wmon = horse2.GetComponent<VhorseWorldMonster>();

            if (wmon == null)
            {
                wmon = horse2.AddComponent<VhorseWorldMonster>();
            }

            wmon.ShownInUI = true;

            // The gen data wraps the animal being shown, so FinalizeMonster can set up the model
            // from this animal's data.
            VhorseMonsterGenData vgd = new VhorseMonsterGenData();

            vgd.Animal = animal;

            wmon.GenData = vgd;

            wmon.WorldObject = horse2;

            Domain.Rpg.IMonsterGenService mgsvc = gs.fact.GetInstance<Domain.Rpg.IMonsterGenService>();

            // The component's flag, gen data and world object are all set before this call, so
            // finalizing sees the complete setup.
            mgsvc.FinalizeMonster(gs, wmon);

            // The model is turned 90 degrees about the vertical axis after finalizing, before it
            // is placed on the podium.
            horse2.transform.Rotate(0.0f, 90.0f, 0.0f);
            
            // The rotate buttons sit 170 units either side of centre, and their names tell the
            // button handler which way to turn.
            go = factory.Create(gs, "Button", parent, "RotateHorseLeft", new Rect(leftShift, 0, 40, 40), string.Empty, "VhorseAnimalShowButtonHandler",
            "ButtonRotateLeftsm", default(Color), UIWidget.Pivot.Center, "ButtonRightArrow", null);

			go = factory.Create(gs, "Button", parent, "RotateHorseRight", new Rect(rightShift, 0, 40, 40), string.Empty, "VhorseAnimalShowButtonHandler",
			"ButtonRotateRightsm", default(Color), UIWidget.Pivot.Center, "ButtonRightArrow", null);

			go = factory.Create(gs, "Sprite", parent, "Podium", new Rect(-20, -90 * bigScale, 255, 65), string.Empty, string.Empty, "podium", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			// The model and all its children are moved to the page container's layer so they share
			// the layer used by the rest of the page.
			GameObjectUtils.SetLayerRecursive(horse2, pageCont2.layer);

			horse2.transform.localPosition = new Vector3(-10, heightShift, -60);

			// The idle clip plays only if some Animation component is found on the model.
			Animation horseAnimation2 = GameObjectUtils.GetComponentNamed<Animation>(horse2, string.Empty);

			if (horseAnimation2 != null)
			{
				horseAnimation2.Play(animName);
			}
		}
        
		// These values are used only to place the Catch button for wild animals.
		int shortrow = -380;
		int colrow = 190;
		int colW = 120;
		int colH = 30;

		string fathername = (!string.IsNullOrEmpty(animal.FatherName)) ? animal.FatherName : "Unknown";
		string mothername = (!string.IsNullOrEmpty(animal.MotherName)) ? animal.MotherName : "Unknown";

		// Example: with turnsPerYear 12 and Age 30, the title reads "2Yr 6Mo <breed> Stallion", or
		// Mare for a female. Below 24 turns it says Colt or Filly, and turnsPerYear must not be
		// zero.
		string title = animal.Age / turnsPerYear + "Yr " + animal.Age % turnsPerYear + "Mo " + breedtype + " " + ((animal.Age >= 24) ? (!animal.HasFlag((int)AnimalFlags.Female)) ? "Stallion" : "Mare" : (!animal.HasFlag((int)AnimalFlags.Female)) ? "Colt" : "Filly");
		string subtitle = "Earnings: " + animal.Earnings + " W/P/S (total events): " + animal.Wins + "/" + animal.Places + "/" + animal.Shows + " (" + animal.Entries + ")";

		go = factory.Create(gs, "Label", parent, "shortDesc", new Rect(0, 280, 750, 20), title, string.Empty, "center", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		go = factory.Create(gs, "Label", parent, "colorDesc", new Rect(0, 250, 750, 20), colorName, string.Empty, "center", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		go = factory.Create(gs, "Label", parent, "showDesc", new Rect(0, 210, 400, 20), subtitle, string.Empty, "center", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		// The sire and dam buttons carry the parent's id in their object name, and the name label
		// next to each one has that same name.
		go = factory.Create(gs, "Button", parent, "ViewHorseButton" + animal.FatherId, new Rect(-30, 180, 30, 30), string.Empty, "VhorseAnimalShowButtonHandler", "ButtonHorse",
			default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		go = factory.Create(gs, "Label", parent, "ViewHorseButton" + animal.FatherId, new Rect(-190, 180, 300, 20), "Sire: " + fathername, string.Empty, "right",
			default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		go = factory.Create(gs, "Button", parent, "ViewHorseButton" + animal.MotherId, new Rect(30, 180, 30, 30), string.Empty, "VhorseAnimalShowButtonHandler", "ButtonHorse",
			default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		go = factory.Create(gs, "Label", parent, "ViewHorseButton" + animal.MotherId, new Rect(190, 180, 300, 20), "Dam: " + mothername, string.Empty, "left",
			default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		// ex1 is the left edge of the stat column, and newx/newy anchor the rows of action
		// buttons.
		int ex1 = -446;
		int newx = -390;

		int newy = -190;

		go = factory.Create(gs, "Button", parent, "BreederButton", new Rect(newx + 60, newy, 180, 15), "Breeder", "VhorseAnimalShowButtonHandler", "CheckMark",
				default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		go = factory.Create(gs, "Button", parent, "FoalsButton", new Rect(newx + 270, newy, 180, 15), "Offspring", "VhorseAnimalShowButtonHandler", "CheckMark",
				default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		go = factory.Create(gs, "Button", parent, "EventsButton", new Rect(newx + 500, newy, 180, 15), "Events", "VhorseAnimalShowButtonHandler", "CheckMark",
				default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		// For owners the move button says "Move to Pasture" by default and "Move to Stables" if
		// the NotInStables flag is set. If the animal belongs to a different character of this
		// user, it says "Move Here".
		if (animal.OwnerId == gs.user.DatabaseId)
		{
			string moveToText = "Move to Pasture";

			if (animal.ChId == gs.ch.Id)
			{
				if (animal.HasFlag((int)AnimalFlags.NotInStables))
				{
					moveToText = "Move to Stables";
				}
			}
			else
			{
				moveToText = "Move Here";
			}

			go = factory.Create(gs, "Button", parent, "MoveButton", new Rect(newx + 600, newy - 80, 180, 15), moveToText, "VhorseAnimalShowButtonHandler", "CheckMark",
				default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

            Rect rect = new Rect(newx + 780, newy - 80, 100, 30);

            // Only adults of 24 turns or more can be ridden: the animal the character rides now
            // shows a Riding label, and any other adult gets a Ride button.
            if (animal.Age >= 24)
            {
                if (animal.Id == character.CurrentRidingAnimalId)
                {
                    go = factory.Create(gs, "Label", parent, "RidingLabel", rect, "Riding", string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
                }
                else
                {
                    go = factory.Create(gs, "Button", parent, "RideButton", rect, "Ride", "VhorseAnimalShowButtonHandler", string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
                }
            }
		}
		else
		{
			// Visitors only get a View Owner button in place of the move and ride controls.
			go = factory.Create(gs, "Button", parent, "OwnerButton", new Rect(newx + 730, newy, 180, 15), "View Owner", "VhorseAnimalShowButtonHandler", "CheckMark",
				default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		}

		newy = -230;

		int myx = newx;

		if (animal.OwnerId == gs.user.DatabaseId && animal.Id > 0)
		{
			// The stud checkbox is only for animals without the Female flag. It moves myx 150 to
			// the right so the sale controls come after it.
			if (!animal.HasFlag((int)AnimalFlags.Female))//male/stallion
			{
				go = factory.Create(gs, "Checkbox", parent, "forstud", new Rect(myx, newy, 40, 40), string.Empty, string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
				UICheckbox ck = GameObjectUtils.GetComponentNamed<UICheckbox>(go, "forstud");

				if (ck != null)
				{
					if (animal.HasFlag((int)AnimalFlags.ForStud))
						ck.isChecked = true;
					else
						ck.isChecked = false;
				}

				go = factory.Create(gs, "Label", parent, "studlbl", new Rect(myx + 65, newy, 80, 20), "For Stud ", string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
				myx += 150;
			}

			go = factory.Create(gs, "Checkbox", parent, "forsale", new Rect(myx, newy, 40, 40), string.Empty, string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
			UICheckbox ck2 = GameObjectUtils.GetComponentNamed<UICheckbox>(go, "forsale");

			if (ck2 != null)
			{
				// Price is used for both stud fees and sales, so For Sale is ticked only when
				// there is a price and the ForStud flag is not set.
				if (animal.Price > 0 && !animal.HasFlag((int)AnimalFlags.ForStud))
					ck2.isChecked = true;
				else
					ck2.isChecked = false;
			}

			go = factory.Create(gs, "Label", parent, "salelbl", new Rect(myx + 105, newy, 160, 20), "For Sale   Price:", string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
			go = factory.Create(gs, "Input", parent, "mktprice", new Rect(myx + 270, newy, 160, 30), " " + animal.Price, string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			go = factory.Create(gs, "Button", parent, "MarketButton", new Rect(myx + 470, newy, 200, 30), "Place on Market", "VhorseAnimalShowButtonHandler", "ButtonNormal",
				default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			newy = -270;

			go = factory.Create(gs, "Label", parent, "releaselbl", new Rect(newx, newy, 60, 20), "Animal ID:", string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
			go = factory.Create(gs, "Input", parent, "releaseId", new Rect(newx + 90, newy, 110, 26), string.Empty, string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			go = factory.Create(gs, "Button", parent, "ReleaseButton", new Rect(newx + 210, newy, 110, 26), "Release", "VhorseAnimalShowButtonHandler", "ButtonNormal",
				default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			// The Bids button appears only when the AnimalBids list exists and has at least one
			// entry.
			if (animalfull.AnimalBids != null && animalfull.AnimalBids.Count > 0)
			{
				go = factory.Create(gs, "Button", parent, "BidsButton", new Rect(newx + 360, newy, 80, 26), "Bids", "VhorseAnimalShowButtonHandler", "ButtonNormal",
					default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
			}
		}
		else
		{//not mine
			// Animals the user does not own get bid, buy or catch controls, placed 10 units lower
			// than the owner's row.
			newy -= 10;

			if (animal.Id > 0)
			{//bid box or buy button
				bool yourBid = false;

				if (animalfull.AnimalBids != null)
				{
					// Only the current user's first bid is shown, with a RemoveBid button named
					// after that bid's Id; the break stops any further bids from adding more
					// widgets.
					foreach (AnimalBids ab in animalfull.AnimalBids)
					{
						if (ab.BidderId == gs.user.DatabaseId)
						{//your bid
							yourBid = true;
							go = factory.Create(gs, "Label", parent, "bidlabel", new Rect(myx + 100, newy, 300, 40), "You have a bid for " + ab.BidAmount + " coins", "VhorseAnimalShowButtonHandler", "ButtonNormal",
								default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

							go = factory.Create(gs, "Button", parent, "RemoveBid" + ab.Id, new Rect(myx + 350, newy, 140, 40), "Remove", "VhorseAnimalShowButtonHandler", "ButtonNormal",
							default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

							break;
						}
					}
				}

				// Users without a bid get an empty bid form with the amount input set to "0".
				if (!yourBid)
				{
					go = factory.Create(gs, "Label", parent, "bidlabel", new Rect(myx + 30, newy, 100, 40), "Bid Amount:", "VhorseAnimalShowButtonHandler", "ButtonNormal",
						default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

					go = factory.Create(gs, "Input", parent, "bidamount", new Rect(myx + 140, newy, 80, 40), "0", "VhorseAnimalShowButtonHandler", "ButtonNormal",
						default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

					go = factory.Create(gs, "Button", parent, "BidButton", new Rect(myx + 280, newy, 150, 40), "Place Bid", "VhorseAnimalShowButtonHandler", "ButtonNormal",
						default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
				}

				// A positive price offers a stud service purchase if the ForStud flag is set, and
				// a purchase of the animal otherwise.
				if (animal.Price > 0)
				{
					if (animal.HasFlag((int)AnimalFlags.ForStud))
					{
						go = factory.Create(gs, "Button", parent, "StudButton", new Rect(myx + 640, newy, 300, 40), "Purchase Studding - " + animal.Price, "VhorseAnimalShowButtonHandler", "ButtonNormal",
							default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
					}
					else
					{
						go = factory.Create(gs, "Button", parent, "BuyButton", new Rect(myx + 640, newy, 300, 40), "Purchase Animal - " + animal.Price + " coins", "VhorseAnimalShowButtonHandler", "ButtonNormal",
							default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
					}
				}
			}
			else if (wildAnimal != null)
			{// wild horse
				// Catch is offered only when the breeding service allows catching the wild
				// animal's species.
				AnimalBreedingService abs = gs.fact.GetInstance<AnimalBreedingService>();

				if (abs.CanCatchWildAnimal(gs, wildAnimal.SpeciesTypeId))
				{
					go = factory.Create(gs, "Button", parent, "CatchButton", new Rect(shortrow, colrow, colW, colH), "Catch", "VhorseAnimalShowButtonHandler", "ButtonNormal",
						default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
				}
			}
		}

		// Owners of animals with an empty name, or one named "Unnamed", get a name input, and yPos
		// moves up 40 so the stat rows clear it.
		if (string.IsNullOrEmpty(animal.Name) || animal.Name == "Unnamed")
		{
			if (animal.OwnerId == gs.user.DatabaseId)
			{//mine
				yPos += 40;

				go = factory.Create(gs, "Label", parent, "NameHorseLabel", new Rect(-140, 140, 80, 30), "Name: ", string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

				go = factory.Create(gs, "Input", parent, "AnimalNameInput", new Rect(0, 140, 200, 30), string.Empty, string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

				go = factory.Create(gs, "Button", parent, "SaveName", new Rect(140, 140, 80, 30), "Save", "VhorseAnimalShowButtonHandler", "ButtonNormal", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

				go = factory.Create(gs, "Label", parent, "NameMessage", new Rect(0, 110, 260, 30), string.Empty, string.Empty, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
			}
		}

		float myW = 70f;

		int i = 0;
		float x = ex1 + myW + 10;
		float rowY = 50;

		// Stat positions start at 1. The break at the end stops after position 8, and positions
		// with no matching AnimalStatType are skipped. Example: yPos 220 and statPos 1 put the
		// name label at y = 220 - 390 + 50 = -120.
		for (int statPos = 1; statPos <= animal.Stats.Count; statPos++)
		{
			myW = 70f;
			AnimalStatType stat = gs.data.Get<AnimalStatType>(animal.GetStat(statPos).AnimalStatTypeId);

			if (stat == null)
			{
				continue;
			}

			float baseValue = animal.GetStat(statPos).Base;
			float bonusValue = animal.GetStat(statPos).Bonus;

			float realBaseValue = baseValue + (bonusValue / 3f);

			string icon = "Icon" + stat.Name;

			// Stat positions 5 and 3 use fixed icon names in place of "Icon" plus the stat name.
			if (statPos == 5) icon = "IconIntel";
			if (statPos == 3) icon = "IconEndy";

			// One star is drawn for each full 20 base points, 12 units apart. A base of 65 gives
			// stars at 20, 40 and 60, and i is reset afterwards so each row starts at x.
			for (int st = 20; st <= baseValue; st += 20)
			{
				go = factory.Create(gs, "Sprite", parent, "sp" + st, new Rect(x + (i * 12), yPos - 390 + (statPos * rowY), 15, 15), stat.Name + st, string.Empty, "IconStar", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
				i++;
			}

			i = 0;

			// Positions 1 and 6 use a 40-wide label, position 2 uses 60, and all others keep 70.
			if (statPos == 1 || statPos == 6)
			{
				myW = 40f;
			}

			if (statPos == 2)
			{
				myW = 60;
			}
            
			go = factory.Create(gs, "Label", parent, "stats" + statPos, new Rect(ex1, yPos - 390 + (statPos * rowY), myW, 10), stat.Name, string.Empty, "left",
			default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			// The "+" buttons appear only for the owner and only while boosts remain, which is the
			// same level - LevelPointsUsed count shown under the bar.
			if (level > animal.LevelPointsUsed && animal.OwnerId == gs.user.DatabaseId)
			{
				go = factory.Create(gs, "Button", parent, "LevelAnimal" + statPos, new Rect(ex1 - 9, yPos - 410 + (statPos * rowY), 25, 25),
					"+", "VhorseAnimalShowButtonHandler", string.Empty, Color.green, UIWidget.Pivot.Left, string.Empty, string.Empty);
			}

			go = factory.Create(gs, "Sprite", parent, "spicon" + statPos, new Rect(ex1 + 20, yPos - 410 + (statPos * rowY), 35, 25), stat.Name + statPos, string.Empty, icon,
			default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			go = factory.Create(gs, "Label", parent, "statnums" + statPos, new Rect(x, yPos - 410 + (statPos * rowY), 60, 15), baseValue + "b", string.Empty, string.Empty,
			default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			go = factory.Create(gs, "Label", parent, "bonnums" + statPos, new Rect(x + 55, yPos - 410 + (statPos * rowY), 60, 15), "+" + bonusValue, string.Empty,
			string.Empty, Color.green, UIWidget.Pivot.Center, string.Empty, string.Empty);

			if (statPos > 7)
			{
				break;
			}
		}

		// The training type list is hidden for castrated animals, and training is offered only to
		// owners of animals that are not castrated.
		GameObjectUtils.SetActive(this.gameObject, "TypeListRoot", !animal.HasFlag((int)AnimalFlags.Castrated));

		if (!animal.HasFlag((int)AnimalFlags.Castrated)
            && animal.OwnerId == gs.user.DatabaseId)
		{

                // Show train options
                if (gameData.AnimalTrainTypes != null)
                {
                    UIList.SetupUIList<AnimalTrainType>(this.gameObject, "Type", gameData.AnimalTrainTypes);
                }

                int halfway2 = (int)Math.Round(ScreenInfo.width * 0.28);

                string label = "Train";

                // Animals of 24 turns or more get "Train Under Saddle", and younger ones get
                // "Halter Train".
                if (animal.Age >= 24)
                {
                    label = "Train Under Saddle";
                }
                else
                {
                    label = "Halter Train";
                }

                go = factory.Create(gs, "Button", parent, "TrainAnimal", new Rect(350, -140, 200, 60),
                label, "VhorseAnimalShowButtonHandler", string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
        }

        // The colour cycling arrows and the "0" counter are created only when the Env setting
        // reads exactly "disabled".
        string env = gs.settings.Find("Env");

		if (env == "disabled")
		{
			Rect ectrect = new Rect(340, -310, 30, 30);
			go = factory.Create(gs, "Button", parent, "CycleColors_L", ectrect, string.Empty, "VhorseAnimalShowButtonHandler", "Arrow_W",
		   default(Color), UIWidget.Pivot.Center, "ButtonLeftArrow", null);

			ectrect = new Rect(370, -310, 60, 30);
			go = factory.Create(gs, "Label", parent, "currtex", ectrect, "0", string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			ectrect = new Rect(440, -310, 30, 30);
			go = factory.Create(gs, "Button", parent, "CycleColors_R", ectrect, string.Empty, "VhorseAnimalShowButtonHandler", "Arrow_E",
		 default(Color), UIWidget.Pivot.Center, "ButtonRightArrow", null);
        }
	}
}

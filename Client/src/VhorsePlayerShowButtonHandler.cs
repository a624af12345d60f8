/*
 * Routes clicks on the player-show screen by the clicked control's name. A click does nothing
 * unless the service factory, the user and a character of type VhorseCharacter are all present.
 * Each branch then either sends a named Command through ClientCommandService and writes a status
 * message into the PlayerShow screen's ErrorText, or opens another screen through IScreenService.
 * The friend and visit-ranch branches read the shown profile from the static field
 * VhorsePlayerShowScreenHandler.user. That field is filled by the screen's ShowData, so the screen
 * must have been shown before these branches can use it.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services.Rpg;
using Services;
using Common;
using Services.Vhorse;
using Domain.Vhorse;

public class VhorsePlayerShowButtonHandler : BaseBehaviour {

    protected override void InnerOnClick(string nm) {
        if(gs.fact == null) return;
        if(gs.user == null) return;
        if(gs.ch == null) return;
        VhorseCharacter bm = gs.ch as VhorseCharacter;
        if(bm == null) return;
        // The enclosing screen handler is found by walking up the parent objects. It is null when
        // this button does not sit under that screen.
        VhorsePlayerShowScreenHandler PlayerShowHandler = GameObjectUtils.FindInParents<VhorsePlayerShowScreenHandler>(this.gameObject);
        IScreenService screenService = gs.fact.GetInstance<IScreenService>();

        if (nm == "FriendsButton") {
        	if(PlayerShowHandler == null && VhorsePlayerShowScreenHandler.user==null && VhorsePlayerShowScreenHandler.user.Data == null) return;
        	
            // The shown profile's id is compared with the logged-in user's database id. Another
            // user's profile sends an AddBuddy request carrying that id as a string. The player's
            // own profile loads the friend list instead, which matches the "Add Friend" and "My
            // Friends" captions that ShowPage sets.
            if (VhorsePlayerShowScreenHandler.user.Data.Id != gs.user.DatabaseId)
            {
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                Command cmd = new Command();
                cmd.Name = "AddBuddy";
                cmd.SetVar("buddyid", VhorsePlayerShowScreenHandler.user.Data.Id.ToString());
                ccs.GetData(gs, cmd, false);
                screenService.SetText(gs, "PlayerShow", "ErrorText", "Sending Friend Request...");

            }
            else
            {
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                Command cmd = new Command();
                cmd.Name = "LoadMyBuddys";
                ccs.GetData(gs, cmd, false);
                screenService.SetText(gs, "PlayerShow", "ErrorText", "Loading Friends...");
            }
        }
        else if (nm == "BidsButton")
        {
         
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                Command cmd = new Command();
                cmd.Name = "LoadMyBids";
                ccs.GetData(gs, cmd, false);
        }
        else if (nm == "WildCatchButton")
        {
            var aSvc = gs.fact.GetInstance<AnimalBreedingService>();
        	// Asks whether one more animal of species id 1 may be caught. A FindWildAnimal command
        	// carrying that same id is sent only when the catch is allowed; otherwise only the
        	// error text is shown.
        	if(!aSvc.CanCatchWildAnimal(gs, 1))
        	{
                screenService.SetText(gs, "PlayerShow", "ErrorText", "You can't catch any more horses.");
        	} else {
	            ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
	            Command cmd = new Command();
	            cmd.Name = "FindWildAnimal";
            	cmd.SetVar("speciesid", 1.ToString());//Caballo
	            ccs.GetData(gs, cmd, false);
                screenService.SetText(gs, "PlayerShow", "ErrorText", "Searching for horse...");
        	}

        }
        else if (nm == "SetSecondNameButton")
        {
            string nstr = screenService.GetText(gs, "PlayerShow", "RanchNameInput");
            // A null from the input field ends the click silently. Accepted names are 4 to 40
            // characters long: "Oaks" (4) passes, while "Oak" (3) is rejected with the first
            // message.
            if (nstr != null)
            {
                if (nstr.Length <= 3)
                {
                    screenService.SetText(gs, "PlayerShow", "NameErrorText", "Ranch name must be more than 3 characters");
                }
                else if (nstr.Length > 40)
                {
                    screenService.SetText(gs, "PlayerShow", "NameErrorText", "Ranch name must be 40 characters or less");
                }
                else
                {
                    // The name is set on the character and the user and shown in the label before
                    // SaveRanchName is sent, so the screen updates at once. The input stays
                    // visible until ShowPage runs again; ShowPage hides it once SecondName is
                    // non-null.
                    gs.ch.Name = nstr;
                    gs.user.SecondName = nstr;
                    screenService.SetText(gs,"PlayerShow", "RanchNamelbl", nstr);
                    screenService.SetText(gs, "PlayerShow", "NameErrorText", "Does it look correct? Last chance to change it!");
                    ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                    Command cmd = new Command();
                    cmd.Name = "SaveRanchName";
                    cmd.SetVar("name", nstr);
                    ccs.GetData(gs, cmd, false);
                }

            }
        }
        else if (nm == "FoundationPairButton")
        {
            screenService.ShowScreen(gs, "BuyFoundies", true);
        }
        else if (nm == "AnimalSearchButton")
        {
            screenService.ShowScreen(gs, "AnimalSearch", true);
        }
        else if (nm == "BreedAnimalsButton")
        {
            screenService.ShowScreen(gs, "AnimalBreed", true);
        }
        else if (nm == "TakeTurnButton")
        {
            screenService.ShowScreen(gs, "TakeTurn", true);
        }
        else if (nm == "InventoryButton")
        {
            // The inventory screen receives an EquipSlot with Id 0 and SlotType 0 as its data
            // argument. The avatar screen below receives one with only Id set.
            EquipSlot es = new EquipSlot();
            es.Id = 0;
            es.SlotType = 0;
            screenService.ShowScreen(gs, "Inventory", true, es);
        }
        else if (nm == "AvatarButton")
        {
            EquipSlot es = new EquipSlot();
            es.Id = 0;
            screenService.ShowScreen(gs, "PickSkin", true, es);
        }
        else if (nm == "VisitRanchButton")
        {
        	// The target defaults to the player's own ranch. It is replaced by the shown user's
        	// database id and current character id when the screen has a shown user with data.
        	long uid = gs.user.DatabaseId;
        	string chid = gs.ch.Id;
            if (PlayerShowHandler != null && VhorsePlayerShowScreenHandler.user != null && VhorsePlayerShowScreenHandler.user.Data != null)
            {
                uid = VhorsePlayerShowScreenHandler.user.Data.Id;
                chid = VhorsePlayerShowScreenHandler.user.Data.CurrentCharId;
            }
        	IWorldService ws = gs.fact.GetInstance<IWorldService>();
        	Debug.Log("Start moving to Ranch: " + uid);
        	// The zone is cleared, and the character's zone id and visit targets are set, before
        	// the move call. The zone name passed is "Ranch" plus the user id, so user 42 gives
        	// "Ranch42".
        	gs.zone = null;
        	bm.ZoneId = 10000;
        	bm.VisitingRanchOfThisUserDatabaseId = uid;
        	bm.VisitingRanchOfThisCharId = chid;
        	ws.OneMoveClientToZone(gs, bm.WorldId, bm.ZoneId, "Ranch" + uid, string.Empty, string.Empty, chid);
        }
        
        
        
    }
}

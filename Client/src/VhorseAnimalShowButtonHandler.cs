/*
 * Handles clicks on the animal detail screen's buttons and mirrors the results back into that
 * screen and the 3D model. InnerOnClick receives the clicked control's name and runs every branch
 * whose exact name or name prefix matches; the prefixed names RemoveBid, LevelAnimal and
 * ViewHorseButton carry a numeric id after the prefix. Each branch works from the
 * VhorseAnimalShowScreenHandler found above this object, using its animal data and its horse2
 * model. Screen text fields, read and written through IScreenService, hold state between clicks.
 * Most actions build a Command and send it through ClientCommandService, and a few use
 * RealtimeClient. Model rotation runs as a coroutine started by StartRotate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Vhorse;
using Services;
using Services.Vhorse;
using Services.Vhorse.ClientServer;
using Common;

/// <summary>
/// A single click entry point serves every button on the screen, so adding a button means adding a
/// name check in InnerOnClick.
/// </summary>
public class VhorseAnimalShowButtonHandler : BaseBehaviour {
    /// <summary>
    /// Starts the rotate Animal in the world.
    /// </summary>
	private void StartRotate(GameObject go, float amount) {
        // The rotation is spread over 0.2 seconds instead of being applied at once. The coroutine
        // belongs to this behaviour, so Unity stops it if this object is disabled or destroyed.
        StartCoroutine(RotateAmount(go,amount,0.2f));

    }

    /// <summary>
    /// Coroutine to rotate Animal in the world
    /// </summary>
	/// <param name='rotAmount'>
	/// Rotation Amount
	/// </param>
	private IEnumerator RotateAmount(GameObject go, float rotAmount, float time) {
        // A zero amount does nothing, and a non-positive time exits here so that the division on
        // the rotate line never divides by zero.
        if(go == null || rotAmount == 0 || time <= 0) {
            yield break;
        }
        float totalTime = 0;
        while(true) {
            // Any non-null value that is not a special yield instruction makes Unity resume the
            // coroutine on the next frame.
            yield return 1;
            totalTime += Time.deltaTime;
            // The frame on which elapsed time passes the limit is not applied, so the total turn
            // never exceeds rotAmount.
            if(totalTime > time) {
                break;
            }
            // Each frame turns about the Y axis by its share of the total in proportion to its
            // length. For example, 15 degrees over 0.2 s with a 0.05 s frame gives 15*0.05/0.2 =
            // 3.75 degrees.
            go.transform.Rotate(0,(rotAmount*Time.deltaTime)/time,0);
        }
        yield break;
    }
    protected override void InnerOnClick(string nm) {
        // Without the service factory no service can be resolved, so the click is ignored.
        if(gs.fact == null) return;

        // The screen handler is found by walking up the parents; every branch below reads
        // ash.animal.Data, so a missing handler or missing data ends the click here.
        VhorseAnimalShowScreenHandler ash = GameObjectUtils.FindInParents<VhorseAnimalShowScreenHandler>(gameObject);
        if(ash == null || ash.animal == null || ash.animal.Data == null) return;

        IScreenService ser = gs.fact.GetInstance<IScreenService>();

        if(nm == "CycleColors_L" || nm == "CycleColors_R") {
            Animal animal = ash.animal.Data;
            VhorseGameData gd = gs.data as VhorseGameData;

            // The current texture index lives as text in the screen's "currtex" field, so the
            // screen keeps it between clicks; int.Parse throws if that field is not a number.
            int currTex = int.Parse(ser.GetText(gs,"AnimalShow","currtex"));
            if(nm == "CycleColors_R") {
                currTex++;
                // The index wraps over 0..Count inclusive. With 5 textures, Right from 5 goes to 0
                // and Left from 0 goes to 5.
                if(currTex > gd.AnimalTextures.Count) {
                    currTex = 0;
                }
            }
            if(nm == "CycleColors_L") {
                currTex--;
                if(currTex < 0) {
                    currTex = gd.AnimalTextures.Count;
                }
            }

            string currTexStr = currTex.ToString();
            // The new index is stored before the lookup, so it advances even when no texture
            // matches it.
            ser.SetText(gs,"AnimalShow","currtex",currTexStr);

            // The index is used as the id for gd.Get; a null result leaves the model unchanged.
            AnimalTexture tex = gd.Get<AnimalTexture>(currTex);
            if(tex != null) {
                Debug.Log(tex.ArtUrl);
                string manename = "mane";
                string tailname = "tail";
                string objname = "player1";

                // Animals under age 12 use the foal model's child names.
                if(animal.Age < 12) { // Foal!
                    objname = "Foal";
                    manename = "Foal_Mane";
                    tailname = "Foal_Tail";
                }

                GameObject horseParent = GameObjectUtils.FindChild(ash.horse2, objname);
                GameObject mane = GameObjectUtils.FindChild(ash.horse2, manename);
                GameObject tail = GameObjectUtils.FindChild(ash.horse2, tailname);

                int matTypeId = tex.AnimalLayerTypeId;
                string newMaterialName = tex.ArtUrl;
                // For foals, layer types 1, 4 and 5 load a resource with the "_foal" suffix, e.g.
                // "coatA" becomes "coatA_foal".
                if(animal.Age < 12) {
                    if(matTypeId == 1 ||
                        matTypeId == 4 ||
                        matTypeId == 5) {
                        newMaterialName = newMaterialName + "_foal";
                    }
                }

                string newMaterialNameMat = newMaterialName + ".mat";
                // Resources.Load takes a path without a file extension.
                Material newMat = Resources.Load(newMaterialName) as Material;

                Renderer rend = horseParent.gameObject.GetComponent<Renderer>();
                Material[] mats = rend.materials;

                // Layer types 1 to 3 map to material slots 0 to 2, e.g. type 2 replaces the
                // texture of mats[1]. The array is assigned back so that the renderer uses the
                // changed entry.
                if(matTypeId <= 3) {
                    mats[matTypeId-1].mainTexture = newMat.mainTexture;
                    rend.materials = mats; // set the new mats
                }
            }
        }


        if(nm == "RotateHorseRight") {
            GameObject anobj = ash.horse2;
            // Each click turns the model 15 degrees, positive to the right and negative to the
            // left.
            StartRotate(anobj, 15);
        }
        if(nm == "RotateHorseLeft") {
            GameObject anobj = ash.horse2;
            StartRotate(anobj, -15);
        }

        if(nm == "BidButton") {
            GameObject anobj = ash.horse2;
            if(anobj == null) { // Not sure why this would be...
                return;
            }

            // Negative amounts are rejected, while zero passes through to the server.
            long amt = ser.GetLong(gs,"AnimalShow","bidamount");
            if(amt < 0) {
                ser.SetText(gs,"AnimalShow","ErrorText","Error with bid amount!");
                return;
            }
            ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
            var cm = new Command { Name = "PlaceBid" };
            cm.SetVar("animalid",ash.animal.Data.Id.ToString());
            cm.SetVar("bidamount",amt.ToString());
            ccs.GetData(gs, cm, false);
            ser.SetText(gs,"AnimalShow","ErrorText","Bid Placed! Coins are in escrow.");

            // The bid button is hidden after sending, so the same screen cannot place a second
            // bid.
            GameObject GOBidButton = GameObjectUtils.FindChild( gameObject, "BidButton" );
            GOBidButton.SetActive(false);

        }
        // The length check comes before Substring, which throws on shorter names. The text after
        // "RemoveBid" must be an integer: "RemoveBid42" removes bid 42 and hides the child named
        // "RemoveBid42".
        if(nm.Length >= 9) {
            string substr = nm.Substring(0, 9);
            if(substr == "RemoveBid") {
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                var cm = new Command { Name = "RemoveBid" };
                int bidid = int.Parse(nm.Remove(0, 9));
                cm.SetVar("bidid",bidid.ToString());
                ccs.GetData(gs, cm, false);
                ser.SetText(gs,"AnimalShow","ErrorText","Bid Removed");

                GameObject GOBidButton = GameObjectUtils.FindChild( gameObject, "RemoveBid"+bidid );
                GOBidButton.SetActive(false);
                ser.SetText(gs,"AnimalShow","bidlabel",String.Empty);
            }


        }

        // A breeder id of 0 or less is treated as a system animal, and no user is loaded.
        if(nm == "BreederButton") {
            if(ash != null && ash.animal != null && ash.animal.Data != null && ash.animal.Data.BreederId > 0) {
                IUserDataService uds = gs.fact.GetInstance<IUserDataService>();
                uds.LoadFullUser(gs, ash.animal.Data.BreederId, String.Empty);
                ser.SetText(gs,"AnimalShow","ErrorText","Loading user...");
            }else{
                ser.SetText(gs,"AnimalShow","ErrorText","System Horse");
            }
        }
        // Nothing happens if the character already rides this animal.
        if(nm == "RideButton") {
            VhorseCharacter ch = gs.ch as VhorseCharacter;

            if(ch != null && ch.CurrentRidingAnimalId != ash.animal.Data.Id) {
                AnimalMovingService ams = gs.fact.GetInstance<AnimalMovingService>();
                var cm = new Command { Name = "RideAnimal" };
                cm.SetVar("animalid",ash.animal.Data.Id.ToString());
                // The RideAnimal command is first run locally through AnimalMovingService.
                Result r = ams.RideAnimalComm(gs,cm);
                ITutorialService tss = gs.fact.GetInstance<ITutorialService>();
                // The tutorial step is finished whatever the ride result was.
                if(tss.HaveTutorialCommand(gs) && tss.CanPerformTutorialCommand(gs,cm)) {
                    tss.FinishCurrentTutorialStep(gs);
                    IAudioService aus = gs.fact.GetInstance<IAudioService>();
                    aus.PlaySound(gs,"chime",1,1);
                }
                // The same command is sent to the realtime server only when the local ride
                // succeeded and returned an animal.
                if(r != null && r.Ok) { // Going to try to update the data...
                    VhorseMonsterGenData data = r.Data as VhorseMonsterGenData;
                    if(data != null) {
                        Animal animal = data.Animal;
                        if(animal != null) {
                            RealtimeClient.SendCommand(cm);
                        }
                    }
                }
            }
        }
        // A wild catch is allowed only if the breeding service accepts this species.
        if(nm == "CatchButton") {
            AnimalBreedingService abs = gs.fact.GetInstance<AnimalBreedingService>();
            if(abs.CanCatchWildAnimal(gs,ash.animal.Data.SpeciesTypeId)) {

                var cm = new Command { Name = "FindWildAnimalInWorld" };
                cm.Data = ash.animal.Data;
                RealtimeClient.SendCommand(cm);
                ITutorialService tss = gs.fact.GetInstance<ITutorialService>();
                if(tss.HaveTutorialCommand(gs) && tss.CanPerformTutorialCommand(gs,cm)) {
                    tss.FinishCurrentTutorialStep(gs);
                    IAudioService aus = gs.fact.GetInstance<IAudioService>();
                    aus.PlaySound(gs,"chime",1,1);
                }


                // After sending, the screen is closed and the animal is removed from the local
                // room, without waiting for a reply.
                ser.RemoveScreen(gs,"AnimalShow");

                // Remove from the world.
                VhorseGameRoom room = gs.room as VhorseGameRoom;
                if(room != null) {
                    room.RemoveAnimalById(gs,ash.animal.Data.Id);
                }

            }
        }
        if(nm == "OwnerButton") {
            // An owner id of 0 or less shows "Wild Horse". Otherwise the owner is loaded along
            // with the animal's ChId.
            if(ash != null && ash.animal != null && ash.animal.Data != null && ash.animal.Data.OwnerId > 0) {
                IUserDataService uds = gs.fact.GetInstance<IUserDataService>();
                uds.LoadFullUser(gs, ash.animal.Data.OwnerId, ash.animal.Data.ChId);
                ser.SetText(gs,"AnimalShow","ErrorText","Loading user...");
            }else{
                ser.SetText(gs,"AnimalShow","ErrorText","Wild Horse");
            }
        }
        if(nm == "MoveButton") {
            // Only the owner can move the animal.
            if(ash.animal.Data.OwnerId != gs.user.DatabaseId) return; // Skip if it not yours..

            Animal animal = ash.animal.Data;

            string btntxt = "Move";
            // Within the current character group, flag 2 is toggled locally. For example, a
            // stabled animal loses the flag and the label becomes "Move to Pasture".
            if(animal.ChId == gs.ch.Id) { // In same CharGroup
                if(animal.HasFlag(2) == true) { // In stables, moving out
                    btntxt = "Move to Pasture";
                    animal.RemoveFlags(2);
                }else{ // In field, moving in
                    btntxt = "Move to Stables";
                    animal.AddFlags(2);
                }
            }else { // Add to charid
                // From another group, only ChId is reassigned; flag 2 stays as it is and only
                // picks the label.
                if(animal.HasFlag(2) == true) { // In stables, will be moved to current CharGroup
                    btntxt = "Move to Stables";
                }else{ // In field, will be moved to current CharGroup
                    btntxt = "Move to Pasture";
                }

                animal.ChId = gs.ch.Id;
            }

            // The local flag and ChId changes are made before the command is sent, and the command
            // carries only the animal id.
            ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
            var cm = new Command { Name = "MoveAnimal" };
            cm.SetVar("animalid",animal.Id.ToString());
            ccs.GetData(gs, cm, false);

            ser.SetText(gs,"AnimalShow","MoveButton",btntxt);

        }

        if(nm == "SaveName") {
            if(ash.animal.Data.OwnerId != gs.user.DatabaseId) return; // Skip if it not yours..

            string name = ser.GetText(gs,"AnimalShow","AnimalNameInput");
            // Names of 3 to 39 characters are accepted, because Length < 40 rejects exactly 40. A
            // null name falls to the error message.
            if(name != null && name.Length < 40 && name.Length >= 3) {
                AnimalFull af = ash.animal;
                // The local name and header change as soon as the command is sent.
                af.Data.Name = name;
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();

                ser.SetText(gs,"AnimalShow","NameMessage","Please review name. Last chance to change it!");

                var cm = new Command { Name = "NameAnimal" };
                cm.SetVar("animalid",ash.animal.Data.Id.ToString());
                cm.SetVar("name",name);
                ccs.GetData(gs, cm, false);
                ser.SetText(gs,"AnimalShow","Header",name);
            }else{
                ser.SetText(gs,"AnimalShow","NameMessage","Naming error, under 3 chars or over 40 chars?");
            }
        }
        if(nm == "TrainAnimal") {
            VhorseCharacter ch = gs.ch as VhorseCharacter;
            // Training needs ownership and a VhorseCharacter; ch is read again in the animation
            // code below.
            if(ash.animal.Data.OwnerId != gs.user.DatabaseId || ch == null) return; // Skip if it not yours..
            bool statChanged = false;
            VhorseGameData gd = gs.data as VhorseGameData;


            int typeId = UIList.GetSelectedInt(gs,"AnimalShow","Type");
            AnimalTrainType att = gd.Get<AnimalTrainType>(typeId);
            Animal animal = ash.animal.Data;
            AnimalTrainingService ats = gs.fact.GetInstance<AnimalTrainingService>();
            var cm = new Command { Name = "TrainAnimal" };
            // A result of 0 from TrainAnimal means success; any other value skips the stat display
            // and the command.
            int result = ats.TrainAnimal(gs,animal,typeId);
            float cost = ats.GetTrainingCost(gs,animal,typeId);
            bool ok = result == 0;
            if(ok) {
                foreach(AnimalStatType ast in gd.AnimalStatTypes) {
                    // A null train amount means this training type does not touch that stat.
                    if(att.GetTrainAmount(ast.Id) == null) continue;
                    float trainamt = att.GetTrainAmount(ast.Id).Scale;
                    if(trainamt > 0) {
                        string myiter = "bonnums"+ast.Id;
                        float statbase = animal.GetStat(ast.Id).Base;
                        float statbon = animal.GetStat(ast.Id).Bonus;
                        float newstat = statbase+statbon;
                        statChanged = true;
                        // The stat's "bonnums" field shows the current bonus and the gain, e.g.
                        // bonus 1.5 and amount 0.5 give "+1.5+0.5". Any positive gain sets
                        // statChanged.
                        string addsymbol = "+"+statbon.ToString("0.0") + "+" + trainamt.ToString("0.0");
                        ser.SetText(gs,"AnimalShow",myiter,addsymbol);
                    }
                }
            // Command variables are added and sent only on success, so a failed training sends
            // nothing.
            cm.SetVar("animalid",animal.Id.ToString());
                cm.SetVar("trainingtypeid",typeId.ToString());

                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                ccs.GetData(gs, cm, false);

                ITutorialService tss = gs.fact.GetInstance<ITutorialService>();
                if(tss.HaveTutorialCommand(gs) && tss.CanPerformTutorialCommand(gs,cm)) {
                    tss.FinishCurrentTutorialStep(gs);
                    IAudioService aus = gs.fact.GetInstance<IAudioService>();
                    aus.PlaySound(gs,"chime",1,1);
                }
            }

            // The animation below plays whether or not training succeeded.
            GameObject anobj = ash.horse2;
            GameObject avatar = GameObjectUtils.FindChild(ash.horse2, "avatar");
            Animation anm = GameObjectUtils.GetComponentNamed<Animation>(anobj,String.Empty);

            Animation avatarAnimation = null;
            if(avatar != null) {
                avatarAnimation = GameObjectUtils.GetComponentNamed<Animation>(avatar,String.Empty);
            }

            // Adults play the training type's IconUrl as a clip name three times when a stat
            // changed, or shake their head once. Foals queue walk or buck directly, and anmname
            // stays idle for the repeat loop.
            string anmname = "Anim_idle_001";
            int anmtimes = 3;
            if(animal.Age >= 12) {
                if(statChanged) {
                    anmname = att.IconUrl;
                    anmtimes = 3;
                }else{
                    anmname = "Anim_shake_head_001";
                    anmtimes = 1;
                }
            }else{
                if(statChanged) {
                    anm.PlayQueued("Anim_walk_001");
                    anmtimes = 3;
                }else{
                    anm.PlayQueued("Anim_buck_001");
                    anmtimes = 1;
                }
            }

            if(anm != null) {
                // Stop clears whatever is playing so the queued clips start now, and WrapMode.Once
                // makes each queued copy play a single time.
                anm.Stop();

                // The rider's avatar copies the animal's clips only while the character rides this
                // animal.
                if(avatarAnimation != null && ch.CurrentRidingAnimalId == ash.animal.Data.Id) {
                    avatarAnimation.Stop();
                    avatarAnimation[anmname].wrapMode = WrapMode.Once;
                }
                anm[anmname].wrapMode = WrapMode.Once;
                for(int i = 1; i <= anmtimes; i++) {
                    anm.PlayQueued(anmname);
                    if(avatarAnimation != null && ch.CurrentRidingAnimalId == ash.animal.Data.Id) {
                        Debug.Log(anmname);
                        avatarAnimation.PlayQueued(anmname);
                    }
                }
                // Idle is queued last, so the model returns to idle after the sequence.
                anm.PlayQueued("Anim_idle_001");
                if(ch.CurrentRidingAnimalId == ash.animal.Data.Id && avatarAnimation != null) {
                    avatarAnimation.PlayQueued("Anim_idle_001");
                }
            }
        }
        if(nm == "FoalsButton") {
            IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
            Animal animal = ash.animal.Data;
            ads.LoadChildren(gs,animal.Id);
        }
        if(nm == "ReleaseButton") {
            Animal animal = ash.animal.Data;
            // Release needs the animal's id typed into "releaseId" as confirmation; any other
            // value stops here.
            long relId = ser.GetLong(gs,"AnimalShow","releaseId");
            if(relId != animal.Id) {
                ser.SetText(gs,"AnimalShow","ErrorText","Please enter correct Animal ID to confirm");
                return;
            }
            ser.SetText(gs,"AnimalShow","ErrorText","Releasing...");
            ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
            var cm = new Command { Name = "ReleaseAnimal" };
            cm.SetVar("animalid",animal.Id.ToString());
            ccs.GetData(gs, cm, false);
        }
        if(nm == "BuyButton") {
            // Buying and stud purchases apply only to animals the user does not own; the owner id
            // goes along with the buy command.
            if(ash.animal.Data.OwnerId != gs.user.DatabaseId) {
                Animal animal = ash.animal.Data;
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                var cm = new Command { Name = "BuyAnimal" };
                cm.SetVar("animalid",animal.Id.ToString());
                cm.SetVar("ownerid",animal.OwnerId.ToString());
                ccs.GetData(gs, cm, false);
                ser.SetText(gs,"AnimalShow","ErrorText","Purchasing...");
            }
        }
        if(nm == "StudButton") {
            if(ash.animal.Data.OwnerId != gs.user.DatabaseId) {
                Animal animal = ash.animal.Data;
                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                var cm = new Command { Name = "BuyStud" };
                cm.SetVar("animalid",animal.Id.ToString());
                ccs.GetData(gs, cm, false);
                ser.SetText(gs,"AnimalShow","ErrorText","Purchasing...");
            }
        }
        if(nm == "MarketButton") {
            // Only the owner can list the animal.
            if(ash.animal.Data.OwnerId == gs.user.DatabaseId) {
                IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
                Animal animal = ash.animal.Data;

                long price = ser.GetLong(gs,"AnimalShow","mktprice");

                int isstud = 0;
                int issale = 1;
                // issale is 0 only when neither box is checked.
                if(!ser.IsChecked(gs,"AnimalShow","forstud") && !ser.IsChecked(gs,"AnimalShow","forsale")) {
                    issale = 0;
                }
                // Prices must be between 0 and 1,000,000 inclusive.
                if(price < 0 || price > 1000000) {
                    ser.SetText(gs,"AnimalShow","ErrorText","Error with price");
                    return;
                }
                // A checked stud box sets isstud. Without it, a positive price needs the sale box
                // checked.
                if(ser.IsChecked(gs,"AnimalShow","forstud")) {
                    isstud = 1;
                }else if(!ser.IsChecked(gs,"AnimalShow","forsale") && price > 0) {
                    ser.SetText(gs,"AnimalShow","ErrorText","Please check For Sale to confirm");
                    return;
                }
                // Animals with flag 32 cannot go up for plain sale from a non-subscriber account,
                // but stud listings are still allowed.
                if(animal.HasFlag(32) && gs.user.IsSubscriber(gs) == false && issale == 1 && isstud == 0) {
                    ser.SetText(gs,"AnimalShow","ErrorText","Can not sell your wild caught horses on a free account.");
                    return;
                }

                ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                var cm = new Command { Name = "MarketAnimal" };
                cm.SetVar("animalid",animal.Id.ToString());
                cm.SetVar("price",price.ToString());
                cm.SetVar("isstud",isstud.ToString());
                cm.SetVar("issale",issale.ToString());
                ccs.GetData(gs, cm, false);
                // For example, sale checked with price 500 gives issale 1 and "Placing on
                // Marketplace...", while no boxes and price 0 give issale 0 and "Removing from
                // Marketplace...".
                if(issale == 1 && price > 0) {
                    ser.SetText(gs,"AnimalShow","ErrorText","Placing on Marketplace...");
                }else{
                    ser.SetText(gs,"AnimalShow","ErrorText","Removing from Marketplace...");
                }
            }
        }
        if(nm == "EventsButton") {
            IVhorseEventDataService ids = gs.fact.GetInstance<IVhorseEventDataService>();
            Animal animal = ash.animal.Data;
            ids.LoadAnimalEvents(gs,animal.Id);
        }
        if(nm == "BidsButton") {
            ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
            var cm = new Command { Name = "LoadAnimalBids" };
            Animal animal = ash.animal.Data;
            cm.SetVar("animalid",animal.Id.ToString());
            ccs.GetData(gs, cm, false);
        }

        // The text after "LevelAnimal" is the stat type id, and it must be an integer. An id below
        // 1 writes its error to the AnimalList screen, not AnimalShow.
        if(nm.Length >= 11) {
            string substr = nm.Substring(0, 11);
            if(substr == "LevelAnimal") {
                int pos = int.Parse(nm.Remove(0,11));
                if(pos < 1) {
                    ser.SetText(gs,"AnimalList","ErrorText","Error with selected Training Type");
                }else{
                    VhorseGameData gd = gs.data as VhorseGameData;
                    Animal animal = ash.animal.Data;
                    AnimalTrainingService ats = gs.fact.GetInstance<AnimalTrainingService>();
                    var cm = new Command { Name = "AddLevelPoints" };
                    // AddLevelPoints returns 0 on success; any other code is shown in the error
                    // text.
                    int result = ats.AddLevelPoints(gs,animal,pos,false);

                    if(result == 0) {
                        foreach(AnimalStatType ast in gd.AnimalStatTypes) {
                            string myiter = "statnums"+ast.Id;
                            float statbase = animal.GetStat(ast.Id).Base;

                            if(ast.Id == pos) {
                                // Only the chosen stat's display changes, to its base plus 0.25.
                                statbase += 0.25f;
                                ser.SetText(gs,"AnimalShow",myiter,""+statbase);
                            }
                        }

                        cm.SetVar("animalid",animal.Id.ToString());
                        cm.SetVar("stattypeid",pos.ToString());
                        ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
                        ccs.GetData(gs, cm, false);
                        ser.SetText(gs,"AnimalShow","ErrorText","LevelUp Boost Spent");
                        IAnimalService ans = gs.fact.GetInstance<IAnimalService>();
                        int level = ans.GetLevel(gs,animal);
                        // Available boosts are the level minus points used. For example, level 5
                        // with 5 used gives 0, which hides buttons LevelAnimal1 through
                        // LevelAnimalN, where N is the stat count.
                        int avail = level - animal.LevelPointsUsed;
                        ash.animal.Data = animal;
                        ser.SetText(gs,"AnimalShow","ptsavail","Available LevelUp Boosts: "+avail);
                        if(avail <= 0) { // No more available pts, turn off buttons.
                            for(int i = 1; i <= animal.Stats.Count; i++) {
                                ser.SetChildActive(gs,"AnimalShow","LevelAnimal"+i,false);
                            }
                        }
                    }else{
                        ser.SetText(gs,"AnimalShow","ErrorText","An error occured: " + result);
                    }
                }
            }
        }
        // The text after "ViewHorseButton" is the animal id to load, and it must be an integer;
        // ids below 1 show an error on the AnimalList screen.
        if(nm.Length >= 15) {
            string substr = nm.Substring(0, 15);
            if(substr == "ViewHorseButton") {
                int currid = int.Parse(nm.Remove(0,15));
                if(currid < 1) {
                    ser.SetText(gs,"AnimalList","ErrorText","Error with selected horse");
                }else{
                    IAnimalDataService ads = gs.fact.GetInstance<IAnimalDataService>();
                    ads.LoadFull(gs,currid);
                    Debug.Log("loading..."+currid);
                }
            }

        }
    }

}

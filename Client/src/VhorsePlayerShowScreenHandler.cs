/*
 * Fills the PlayerShow screen for either another user's profile or the player's own. ShowData
 * stores the shown profile in a static field that VhorsePlayerShowButtonHandler also reads. When
 * no usable profile is passed, it falls back to one built from the logged-in user and character,
 * then calls ShowPage. ShowPage hides the ranch-naming controls and then takes one of two paths.
 * For a foreign profile it hides the owner-only buttons. For the player's own profile it shows
 * those buttons and fills the currency, level, experience bar, subscription and horse-count
 * labels. The naming controls come back only on the own profile, and only while no ranch name is
 * set.
 */
using System;
using UnityEngine;
using Domain;
using Common;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Vhorse;

public class VhorsePlayerShowScreenHandler : PageScreenHandler {
	/// <summary>
	/// This static field is shared with the button handler. It is reset on every ShowData call and
	/// then always holds either the passed profile or the fallback profile.
	/// </summary>
	public static VhorseDataUserFull user;
	VhorseDataUserFull myUser;
	public override string GetScreenName() { return "PlayerShow"; }
    public override void ShowData(object obj=null)
    {
    	// Both fields are cleared first, so the fallback profile is rebuilt from the current user
    	// and character on every call.
    	myUser = null;
    	user = null;
        GameObject p = GetPageCont();
        GameObject o = null;
        // Removes the sprites created on the previous draw, such as the XP bar pieces, before the
        // page is redrawn.
        GameObjectUtils.DestroyAllChildren(p);

        // Only an argument of type VhorseDataUserFull with non-null Data becomes the shown
        // profile. Null or any other object falls through to the player's own profile.
        VhorseDataUserFull shownUser = obj as VhorseDataUserFull;
        if(shownUser != null && shownUser.Data != null)
        {
           user = shownUser;
        }
        
        SetText("ErrorText", String.Empty);
        SetText("Header", String.Empty);
        
        if(user == null || user.Data == null)
        {
        	if(myUser==null) myUser = new VhorseDataUserFull();
        	if(myUser.Data == null)
			{
				myUser.Data = new VhorseDataUser();
				myUser.Data.Name = gs.user.Name;
				myUser.Data.Id = gs.user.DatabaseId;
				myUser.Data.UserId = gs.user.Id;
				myUser.Data.SecondName = gs.ch.Name;
                myUser.Data.CurrentCharId = gs.ch.Id;
            }
            user = myUser;

        } else if (user.PublicView != null) {
            user.Data.SecondName = user.PublicView.Data.Name;
            user.Data.CurrentCharId = user.PublicView.ChId;
        }
        
        SetText("MyNameText", "operated by " + user.Data.Name + " (#" + user.Data.Id + ")");
        
        ShowPage();
    }
    public override void ShowPage(int startPos=0)
    {
        UIFactory f = new UIFactory();
        GameObject p = GetPageCont();
        GameObject o = null;

        // These four naming controls are hidden on every draw. FindChild results are used without
        // a null check, so each control must exist under this screen.
        GameObject setSecondNameButton = GameObjectUtils.FindChild(this.gameObject, "SetSecondNameButton");
        setSecondNameButton.SetActive(false);
        GameObject myText = GameObjectUtils.FindChild(this.gameObject, "RanchNameInput");
        myText.SetActive(false);
        GameObject secondNameLabel = GameObjectUtils.FindChild(this.gameObject, "SetSecondNameLabel");
        secondNameLabel.SetActive(false);
        GameObject nameErrorText = GameObjectUtils.FindChild(this.gameObject, "NameErrorText");
        nameErrorText.SetActive(false);
        

        
        // Ownership is decided by comparing UserId with gs.user.Id. The Friends button branch
        // compares the database id instead.
        if (user.Data.UserId != gs.user.Id)
        {
            GameObject breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "BreedAnimalsButton");
            breedAnimalsButton.SetActive(false);
            breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "TakeTurnButton");
            breedAnimalsButton.SetActive(false);
            breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "InventoryButton");
            breedAnimalsButton.SetActive(false);
            breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "AvatarButton");
            breedAnimalsButton.SetActive(false);
            breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "BidsButton");
            breedAnimalsButton.SetActive(false);
            if(user.Data.SecondName != null)
            {
                SetText("RanchNamelbl", user.Data.SecondName);
            }
            SetText("FriendsButton","Add Friend");
        } else {
            GameObject breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "BreedAnimalsButton");
            breedAnimalsButton.SetActive(true);
            breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "TakeTurnButton");
            breedAnimalsButton.SetActive(true);
            breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "InventoryButton");
            breedAnimalsButton.SetActive(true);
            breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "AvatarButton");
            breedAnimalsButton.SetActive(true);
            breedAnimalsButton = GameObjectUtils.FindChild(this.gameObject, "BidsButton");
            breedAnimalsButton.SetActive(true);
            SetText("FriendsButton","My Friends");


            VhorseGameData vdat = gs.data as VhorseGameData;
            CurrencyService cSvc = gs.fact.GetInstance<CurrencyService>();

            long num = cSvc.GetQuantity(gs, 2);//playcash
	        SetText("CoinLabel", StrUtils.PrintCommaValue(num)+ " Coins (playcash)");

            num = cSvc.GetQuantity(gs, 1);//orb
            SetText("OrbLabel", StrUtils.PrintCommaValue(num) + " Orbs");

            num = cSvc.GetQuantity(gs, 50001);//catches
            SetText("WildLabel", StrUtils.PrintCommaValue(num) + " Wild Horse Catches");

            num = cSvc.GetQuantity(gs, 100000);//foundies
            SetText("FoundyLabel", StrUtils.PrintCommaValue(num) + " Foundation Pairs");

            int level = 0;
            long exp = 0;
            long nextExp = 0;
            long currExp = 0;
            if(gs.ch != null) {
	            if(gs.ch.Level < 1) gs.ch.Level = 1;
	            level = gs.ch.Level;
	            exp = cSvc.GetQuantity(gs, 3);
	            if(vdat != null) {
		            // Looks up the LevelData for the level after the current one. It supplies
		            // TotalExp and CurrExp; if it is missing, the level and XP texts and the bar
		            // are not drawn.
		            LevelData lDat = gs.data.Get<LevelData>(gs.ch.Level+1);//This gets you the next level to get exp for
		            if (lDat != null)
		            {
		            	nextExp = lDat.TotalExp;
		            	currExp = lDat.CurrExp;
		                // Worked example: exp 1500, TotalExp 2000 and CurrExp 1000 give 1500 -
		                // (2000 - 1000) = 500. The screen then shows "500/1000 XP".
		                long extraxp = exp - (nextExp - currExp);//to find exp toward next level
		                
		                SetText("MyLevelText", "Level "+level);
		                SetText("MyXPText", extraxp + "/" + currExp + " XP");
		                
		                UISprite barSprite = GameObjectUtils.GetComponentNamed<UISprite>(this.gameObject, "NonEnergyBar");
		                if(barSprite != null) {
		                   // The filled fraction is extraxp / currExp, so 500 / 1000 = 0.5.
		                   float halfxpsize = ((float)extraxp / (float)(currExp));
		                   float pixxpsize;
		                   // The filled width is the bar's x scale times the fraction, minus .015.
		                   // With scale 200 and fraction 0.5 that is 99.985. The sprite is centred
		                   // at bar x + width/1.95, raised 5 units, and given 0.8 of the bar's
		                   // height.
		                   pixxpsize = barSprite.transform.localScale.x * halfxpsize - .015f;
		                   float scaleXp;
		                   scaleXp = barSprite.transform.localScale.y * .8f;
		
		                   float pixxpsizeAdd;
		                   float setXpPosY = barSprite.transform.localPosition.y + 5;
		                  
		                   pixxpsizeAdd = barSprite.transform.localPosition.x + pixxpsize/1.95f;
		
		                   o = f.Create(gs, "Sprite", p, "XPBarFull", new Rect(pixxpsizeAdd, setXpPosY, pixxpsize, scaleXp), string.Empty, string.Empty,  "lvlbar_full");
		                   // The empty bar is placed at the bar's x plus half its width, using the
		                   // bar's full size. It is created after the filled sprite.
		                   o = f.Create(gs, "Sprite", p, "XPBarempt", new Rect(barSprite.transform.localPosition.x + barSprite.transform.localScale.x / 2, barSprite.transform.localPosition.y, barSprite.transform.localScale.x, barSprite.transform.localScale.y), string.Empty, string.Empty,  "lvlbar_empty");
		                }
		            }
	            }
            }
            // Non-subscribers see the remaining breedings, read as a currency quantity, and their
            // horse count against MaxFreeAnimals. Subscribers see unlimited breedings and the
            // plain horse count.
            if(!gs.user.IsSubscriber(gs)) {
            	
            	long wildcatch = cSvc.GetQuantity(gs, 100001);
                SetText("SponsorLabel", "Not Subscribed");
                
            	SetText("BreedingLabel", wildcatch + " Breedings Left");
            	SetText("MaxHorseLabel", gs.fullAnimals.Count + "/" + vdat.MaxFreeAnimals + " Horses");
            } else {
                SetText("SponsorLabel", "Subscribed until " + gs.user.SubscriptionEnds);
            	SetText("BreedingLabel", "Unlimited Breedings");
            	
            	SetText("MaxHorseLabel", gs.fullAnimals.Count + " Horses (unlimited)");
            }
            
            // On the own profile, the naming controls are shown only while no ranch name exists.
            // Once a name is set, it is shown in the label instead.
            if(user.Data.SecondName != null)
            {
                SetText("RanchNamelbl", user.Data.SecondName);
            } else {
                setSecondNameButton.SetActive(true);
                myText.SetActive(true);
                secondNameLabel.SetActive(true);
                nameErrorText.SetActive(true);
            }
            
            
        }

    }
}

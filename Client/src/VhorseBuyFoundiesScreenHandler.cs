/*
 * Sets up the "BuyFoundies" screen: it clears the error text, sets the header and button captions,
 * and fills the "Breed" list from the public breed list.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services.Vhorse;

public class VhorseBuyFoundiesScreenHandler : ScreenHandler
{
    public override string GetScreenName()
    {
        return "BuyFoundies";
    }

    public override void ShowData(System.Object obj = null)
    {
        base.ShowData(obj);

        SetText("ErrorText", "");
        SetText("Header", "Foundation Pair");
        SetText("FoundationPairButton", "Select and spend 1FP");

        AnimalBreedingService abs = (AnimalBreedingService)gs.fact.GetInstance(typeof(AnimalBreedingService));
        // The service result is cast with `as`, so any list type other than List<BreedType> comes
        // out null and the screen only logs.
        List<BreedType> blist = abs.GetPublicBreedList(gs) as List<BreedType>;
        if (blist != null)
        {
            UIList.SetupUIList<BreedType>(gameObject, "Breed", blist);
        }
        else {
            Debug.Log("null data");
        }
    }
}

/*
 * Handles the foundation-pair purchase button on the "BuyFoundies" screen. It checks for a
 * purchase error and a selected breed, then sends a BuyFoundationPair command and reports progress
 * in the screen's ErrorText.
 */
using UnityEngine;
using Domain;
using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseBuyFoundiesButtonHandler : BaseBehaviour
{
    protected override void InnerOnClick(string nm)
    {
        if (gs.fact == null)
        {
            return;
        }
        IScreenService scrMan = (IScreenService)gs.fact.GetInstance(typeof(IScreenService));
        if (nm == "FoundationPairButton")
        {
            AnimalBreedingService ds = (AnimalBreedingService)gs.fact.GetInstance(typeof(AnimalBreedingService));
            // The service's purchase error is reported before the breed choice is checked; a
            // selected id of zero or less means no breed.
            string err = ds.GetFoundationPairBuyError(gs);
            int selBreed = UIList.GetSelectedInt(gs, "BuyFoundies", "Breed");

            if (!string.IsNullOrEmpty(err))
            {
                scrMan.SetText(gs, "BuyFoundies", "ErrorText",
                    "You can't buy a foundation pair at the moment.\n" + err);
                return;
            }
            if (selBreed <= 0)
            {
                scrMan.SetText(gs, "BuyFoundies", "ErrorText", "No Breed Selected");
                return;
            }
            scrMan.SetText(gs, "BuyFoundies", "ErrorText", "Creating foundation pair...");

            ClientCommandService ccs =
                (ClientCommandService)gs.fact.GetInstance(typeof(ClientCommandService));
            Command comm = new Command();
            comm.Name = "BuyFoundationPair";
            // Species is always sent as 1; only the breed comes from the list.
            comm.SetVar("speciesid", 1.ToString());
            comm.SetVar("breedid", selBreed.ToString());
            ccs.GetData(gs, comm, false);

            // This success text is set right after the request call returns; the shown code does
            // not inspect the server's reply.
            scrMan.SetText(gs, "BuyFoundies", "ErrorText", "Foundation Pair Created");
        }
    }
}

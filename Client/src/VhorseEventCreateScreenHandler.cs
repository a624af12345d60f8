/*
 * Prepares the "EventCreate" form each time it is shown. It clears the create-once flag and fills
 * the breed, class and event type lists from VhorseGameData, then empties the text inputs.
 */
using UnityEngine;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

public class VhorseEventCreateScreenHandler : ScreenHandler
{
    /// <summary>
    /// Set by VhorseEventCreateButtonHandler after it sends an event and cleared on each ShowData,
    /// so one event can be sent per showing of the screen.
    /// </summary>
    public bool haveCreatedEvent;

    public override string GetScreenName()
    {
        return "EventCreate";
    }

    public override void ShowData(object obj = null)
    {
        haveCreatedEvent = false;

        base.ShowData(obj);

        SetText("ErrorText", "");

        VhorseGameData vgd = gs.data as VhorseGameData;
        if (vgd != null)
        {
            // Breed and class lists get an "Any" entry; the event type list does not, so a type
            // has to be picked.
            UIList.SetupUIList<BreedType>(gameObject, "Breed", vgd.BreedTypes, "Any");
            UIList.SetupUIList<ClassType>(gameObject, "Class", vgd.ClassTypes, "Any");
            UIList.SetupUIList<Domain.Vhorse.EventType>(gameObject, "Type", vgd.EventTypes);
        }

        SetText("PurseInput", "");
        SetText("EventNameInput", "");
        SetText("MinLevelInput", "");
        SetText("MaxLevelInput", "");

    }
}

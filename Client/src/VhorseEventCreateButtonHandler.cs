/*
 * Gathers the event form on the "EventCreate" screen into an Event and has the event service check
 * it. It advances a matching tutorial step, then sends the CreateEvent command if the check
 * produced no message. Its screen handler's haveCreatedEvent flag allows one send per showing of
 * the screen.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseEventCreateButtonHandler : BaseBehaviour
{
    /// <summary>
    /// The event-create root is looked up once and cached; while it cannot be found, clicks do
    /// nothing.
    /// </summary>
    GameObject parent;

    protected override void InnerOnClick(string nm)
    {
        if (parent == null)
        {
            parent = GameObjectUtils.FindSingleton("UIRootEventCreate");
            if (parent == null)
            {
                return;
            }
        }

        IScreenService scrMan = (IScreenService)gs.fact.GetInstance(typeof(IScreenService));
        VhorseEventCreateScreenHandler sh =
            GameObjectUtils.GetComponentNamed<VhorseEventCreateScreenHandler>(parent, "");
        if (sh == null)
        {
            scrMan.SetText(gs, "EventCreate", "ErrorText", "Internal screen error");
            return;
        }
        // Blocks a second event until ShowData resets the flag.
        if (sh.haveCreatedEvent)
        {
            scrMan.SetText(gs, "EventCreate", "ErrorText", "You recently created an event...");
            return;
        }

        Domain.Vhorse.Event evt = new Domain.Vhorse.Event();
        evt.Name = scrMan.GetText(gs, "EventCreate", "EventNameInput");
        evt.Purse = scrMan.GetInt(gs, "EventCreate", "PurseInput");
        evt.MinLevel = scrMan.GetInt(gs, "EventCreate", "MinLevelInput");
        evt.MaxLevel = scrMan.GetInt(gs, "EventCreate", "MaxLevelInput");
        evt.EventTypeId = UIList.GetSelectedInt(gs, "EventCreate", "Type");
        evt.ClassTypeId = UIList.GetSelectedInt(gs, "EventCreate", "Class");
        evt.BreedTypeId = UIList.GetSelectedInt(gs, "EventCreate", "Breed");
        Debug.Log("DATA: " + evt.Name + " - " + evt.Purse + " - " + evt.MinLevel + " - " + evt.MaxLevel + " - " +
                  evt.EventTypeId + " - " + evt.ClassTypeId + " - " + evt.BreedTypeId);

        // An event type id below 1 means none was chosen. Breed and class are not checked, since
        // their lists offer "Any".
        if (evt.EventTypeId < 1)
        {
            scrMan.SetText(gs, "EventCreate", "ErrorText", "No event type was chosen...");
            return;
        }
        VhorseEventService es = (VhorseEventService)gs.fact.GetInstance(typeof(VhorseEventService));
        Command comm = new Command();
        comm.Name = "CreateEvent";
        comm.Data = evt;
        // Runs the service's CreateEventComm on the command; its Result decides below whether the
        // command is sent.
        Result res = es.CreateEventComm(gs, comm);            
        ITutorialService tut = (ITutorialService)gs.fact.GetInstance(typeof(ITutorialService));
        // The tutorial step completes when the tutorial accepts this command, whatever the result
        // of creation.
        if (tut.HaveTutorialCommand(gs) && tut.CanPerformTutorialCommand(gs, comm))
        {
            tut.FinishCurrentTutorialStep(gs);
            IAudioService audio = (IAudioService)gs.fact.GetInstance(typeof(IAudioService));
            audio.PlaySound(gs, "chime", 1);
        }

        string msg = string.Empty;
        // A null result gives a fixed error. A failed result or one without data shows res.Msg; if
        // that message is empty, the command is still sent.
        if (res == null)
        {
            msg = "Error creating event";
        } else if (!res.Ok || res.Data == null)
        {
            msg = res.Msg;
        }
        if (string.IsNullOrEmpty(msg))
        {
            ClientCommandService ccs =
                (ClientCommandService)gs.fact.GetInstance(typeof(ClientCommandService));
            ccs.GetData(gs, comm, false);
            msg = "Event initializing...";
            sh.haveCreatedEvent = true;
        }

        scrMan.SetText(gs, "EventCreate", "ErrorText", msg);
    }
}

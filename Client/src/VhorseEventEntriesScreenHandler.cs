/*
 * Registers the "EventEntries" screen as a paged list of EventEntry items, six per page.
 */
using UnityEngine;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseEventEntriesScreenHandler : TypePageScreenHandler<EventEntry>
{
    public override string GetScreenName()
    {
        return "EventEntries";
    }

    public override int GetNumPerPage()
    {
        // Page size used by the paging base class.
        return 6;
    }

    public override void ShowItem(EventEntry item, int pos)
    {
    }
}

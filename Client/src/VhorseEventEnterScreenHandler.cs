/*
 * Names the "EventEnter" screen; showing it does only the base screen setup.
 */
using UnityEngine;
using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

public class VhorseEventEnterScreenHandler : ScreenHandler
{
    public override string GetScreenName()
    {
        return "EventEnter";
    }

    public override void ShowData(object obj = null)
    {
        base.ShowData(obj);
    }
}

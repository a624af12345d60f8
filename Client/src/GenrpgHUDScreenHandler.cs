/*
 * Updates HUD user info exactly as the base handler does.
 */
using Domain.Rpg;
using UnityEngine;

public class GenrpgHUDScreenHandler : RpgHUDScreenHandler
{
    protected override void UpdateUserInfo()
    {
        base.UpdateUserInfo();
    }
}

/*
 * Binds the shared RPG friend service to PelnevikFriend records and adds nothing.
 */
using Domain;
using Common;
using Domain.Rpg;
using Domain.Pelnevik;
using Services.Rpg;

namespace Services.Pelnevik
{
    public class PelnevikFriendService : RpgFriendService<PelnevikFriend>
    {
    }
}

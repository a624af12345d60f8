/*
 * Any click asks the network service to invite friends with an empty argument, provided the
 * factory exists.
 */
using UnityEngine;
using Services;

public class InviteFriendsButtonHandler : BaseBehaviour
{
    public InviteFriendsButtonHandler ()
    {
    }

    protected override void InnerOnClick (string nm)
    {
        if (gs.fact == null)
        {
            return;
        }
        INetworkService ns = gs.fact.GetInstance<INetworkService>();
        ns.InviteFriends("");
    }
}

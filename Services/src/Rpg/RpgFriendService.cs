using System;
using System.Collections.Generic;
using Domain;

namespace Services.Rpg
{
    /// <summary>
    /// The player's friends of type T, as held in gs.friends.
    /// </summary>
    public class RpgFriendService<T> : IFriendService, IService where T : Friend, new()
    {
        public virtual Friend GetFriendByUserId(GameState gs, string userId)
        {
            if (gs == null || gs.friends == null || gs.friends.Data == null || String.IsNullOrEmpty(userId)) return null;
            foreach (Friend fr in gs.friends.Data)
            {
                if (fr != null && fr.Id == userId) return fr;
            }
            return null;
        }

        /// <summary>
        /// Takes every entry with the friend's id out of the list.
        /// </summary>
        public virtual void RemoveFriend(GameState gs, Friend friend)
        {
            if (gs == null || gs.friends == null || gs.friends.Data == null || friend == null) return;
            for (int i = gs.friends.Data.Count - 1; i >= 0; i--)
            {
                Friend fr = gs.friends.Data[i];
                if (fr == friend || (fr != null && fr.Id == friend.Id))
                {
                    gs.friends.Data.RemoveAt(i);
                }
            }
        }
    }
}

/*
 * Account record with login counters, flags, a character list and purchases; the constructor makes
 * every collection non-null.
 */
using System;
using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// A player account. Tokens are the premium currency bought with real money; the subscription
	/// runs until SubscriptionEnds.
	/// </summary>
	public class User : IUserStub
	{
		public string Id { get; set; }
		public long DatabaseId { get; set; }
		public string Name { get; set; }
		public string SecondName { get; set; }
		public string FullName { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public string NetworkId { get; set; }
		public string NetworkName { get; set; }
		public int Sex { get; set; }
		public int Flags { get; set; }
		public int Tokens { get; set; }
		public DateTime SubscriptionEnds { get; set; }
		public DateTime CreatedOn { get; set; }
		public DateTime LastLoginTime { get; set; }
		public int LoginTimes { get; set; }
		public int LoginDays { get; set; }
		public int DailyBonusDays { get; set; }
		public CharacterList Chars { get; set; }
		public List<CharacterNotification> CharacterNotification { get; set; }
		public List<MonetizationItemBought> MonetizationItemsBought { get; set; }

		public User()
		{
			Chars = new CharacterList();
			CharacterNotification = new List<CharacterNotification>();
			MonetizationItemsBought = new List<MonetizationItemBought>();
		}

		public virtual bool IsSubscriber(GameState gs)
		{
			// The check compares against UtcNow, so SubscriptionEnds must be in UTC; the default
			// DateTime makes no one a subscriber.
			return SubscriptionEnds > DateTime.UtcNow;
		}

		public bool HasFlag(int flag)
		{
			// True if any bit of flag is set: Flags 5 with flag 6 gives true, and flag 0 always
			// gives false.
			return (Flags & flag) != 0;
		}

		/// <summary>
		/// Names are stored with underscores in place of spaces.
		/// </summary>
		public string GetNoUnderscoreName()
		{
			if (Name == null)
			{
				return "";
			}
			// "Big_Red" gives "Big Red", and a null Name gives an empty string.
			return Name.Replace("_", " ");
		}
	}
}

using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// A player's character: what it has seen and earned, and the commands waiting to be sent for it.
	/// Play money, experience and other counted currencies are kept in Currencies; premium tokens
	/// belong to the user.
	/// </summary>
	public class Character : IPersistCharacter
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public int Level { get; set; }
		public CharacterMapList Maps { get; set; }
		public List<CharacterCurrency> Currencies { get; set; }
		public IList<CharacterNotification> CharacterNotifications { get; set; }
		public IList<CharacterTutorial> Tutorials { get; set; }
		public IList<SkinType> SkinTypes { get; set; }
		public List<Command> UpdateCommands { get; set; }
		/// <summary>
		/// The board games this character plays online, and the game requests sent and received.
		/// </summary>
		public IList<BaseGameStub> CurrentGames { get; set; }
		public IList<GameRequest> Requests { get; set; }
		/// <summary>
		/// How many of each shop item the character has bought.
		/// </summary>
		public List<CharacterShopPurchase> ShopPurchases { get; set; }

		public Character()
		{
			Currencies = new List<CharacterCurrency>();
			CharacterNotifications = new List<CharacterNotification>();
			Tutorials = new List<CharacterTutorial>();
			SkinTypes = new List<SkinType>();
			UpdateCommands = new List<Command>();
			CurrentGames = new List<BaseGameStub>();
			Requests = new List<GameRequest>();
			ShopPurchases = new List<CharacterShopPurchase>();
		}
	}
}

using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// An item given to the player (Data: the item, e.g. one bought in the shop) goes into its
	/// character's bag; an item it already holds is not added twice.
	/// </summary>
	public class AddItemHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "AddItem";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			RpgCharacter ch = gs != null ? gs.ch as RpgCharacter : null;
			Item item = res != null ? res.Data as Item : null;
			if (ch == null || item == null || !res.Ok)
			{
				return false;
			}
			ch.GetItems().AddItem(gs, ch, item);
			gs.Message("You get " + item.Name + ".");
			return true;
		}
	}
}

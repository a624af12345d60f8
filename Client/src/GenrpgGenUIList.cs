/*
 * Returns the base screen generation list for the game state unchanged.
 */
using Domain;

public class GenrpgGenUIList :RpgGenUIList
{
    public override System.Collections.Generic.IList<ScreenGenData> GetGenList(GameState gs)
    {
        var list = base.GetGenList(gs);

        return list;
    }
}

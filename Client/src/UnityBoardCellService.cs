/*
 * Creates plain BoardCell instances and, on clearing, also empties the scene containers holding
 * cell objects, then unloads unused resources.
 */
using Domain;
using Services;
using UnityEngine;

public class UnityBoardCellService : BoardCellService
{
  //creates any game platform specific instance of a cell
  public override IBoardCell CreateBoardCell(GameState gs, int x, int y, int ctype)
  {
    var newCell = new BoardCell(gs, x, y, ctype);
    return newCell;
  }

  public override void ClearData(GameState gs)
  {
    base.ClearData(gs);

    // Clears BoardCell1Cont, BoardCell2Cont and BoardCell3Cont in turn.
    for (var a = 1; a < 4; a++)
    {
      GameObject allPiecesContainer = GameObjectUtils.FindSingleton("BoardCell" + a + "Cont");
      GameObjectUtils.DestroyAllChildren(allPiecesContainer);
    }

    Resources.UnloadUnusedAssets();
  }
}

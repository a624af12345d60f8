/*
 * Board cell service whose CreateBoardCell override returns a new CombinatBoardCell built from the
 * given state, coordinates and type.
 */
using UnityEngine;
using Services;
using Domain;

public class CombinatBoardCellService : UnityBoardCellService
{
  public CombinatBoardCellService() : base()
  {}

  override public Domain.IBoardCell CreateBoardCell(Domain.GameState gs, int x, int y, int ctype ) { return new CombinatBoardCell(gs, x, y, ctype); }
}

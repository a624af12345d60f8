/*
 * Board cell that passes its game state, coordinates and type to BoardCell and returns fixed scale
 * overrides of 1.07 and 1.17.
 */
using UnityEngine;
using Domain;
using Services;

public class CombinatBoardCell : BoardCell
{
  public CombinatBoardCell(Domain.GameState gs, int x, int y, int ctype ) : base(gs,x,y,ctype)
  {}

  public override float GetXScaleOverride(Domain.GameState gs){ return 1.07f; }
  public override float GetYScaleOverride(Domain.GameState gs){ return 1.17f; }
}

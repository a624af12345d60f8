using Domain;
using Services;

public class UnityBoardPieceService : BoardPieceService
{
  //creates any game platform specific instance of a piece
  public override IBoardPiece CreateBoardPiece(GameState gs, BasePiece piece)
  {
    // Every piece is built as a CombinatBoardPiece, whatever the piece data is.
    var newPiece = new CombinatBoardPiece(gs, piece);
    return newPiece;
  }
}

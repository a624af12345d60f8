/*
 * Creates a CombinatBoardPiece for each piece, and after the base shows the board it also adds
 * every team's queued NextPieces. Those pieces are off the board, so their constructor places them
 * in the queue rows. Potential damage is passed on to the piece's ShowDamage overlay.
 */
using Domain;
using Services;
using Domain.Combinat;

public class CombinatBoardPieceService : UnityBoardPieceService
{
    public CombinatBoardPieceService()
    {
    }

    public override IBoardPiece CreateBoardPiece(GameState gs, BasePiece piece)
    {
        return new CombinatBoardPiece(gs, piece);
    }

    /// <summary>
    /// The base call runs first, and then every non-null queued piece of each CombinatTeam is
    /// added.
    /// </summary>
    public override void ShowPieces(GameState gs, bool removeCurrentPieces = true)
    {
        base.ShowPieces(gs, removeCurrentPieces);

        if (gs == null || gs.game == null)
            return;

        CombinatGame cg = gs.game as CombinatGame;
        if (cg == null || cg.Teams == null)
            return;

        for (int i = 0; i < cg.Teams.Count; i++)
        {
            CombinatTeam ct = cg.Teams[i] as CombinatTeam;
            if (ct == null || ct.NextPieces == null)
                continue;

            for (int j = 0; j < ct.NextPieces.Length; j++)
            {
                if (ct.NextPieces[j] != null)
                    AddPiece(gs, ct.NextPieces[j], false);
            }
        }
    }

    /// <summary>
    /// Does nothing unless the piece's board view is a CombinatBoardPiece.
    /// </summary>
    public override void ShowPotentialDamage(GameState gs, BasePiece gp, float amount)
    {
        if (gs == null || gs.game == null || gp == null)
            return;

        CombinatBoardPiece bp = gp.GetBoardPiece() as CombinatBoardPiece;
        if (bp == null)
            return;

        bp.ShowDamage(gs, amount);
    }
}

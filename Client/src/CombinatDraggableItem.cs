/*
 * Decides whether a piece may be dragged and handles the drop. On release it asks
 * CombinatUIHandler to apply the drop, then either moves the piece to the target cell or snaps it
 * back to its start position.
 */
using Domain;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Services;
using Services.Combinat;
using Domain.Combinat;

public class CombinatDraggableItem : GamePieceDraggableItem
{
    public CombinatDraggableItem()
    {
    }
    public int StartX { get; set; }
    public int StartY { get; set; }

    /// <summary>
    /// A drag is allowed only if the base allows it, the piece belongs to the current team, it has
    /// moves left, and its team is not AI. In friend games the team's user id must also match the
    /// signed-in user.
    /// </summary>
    public override bool CanBeDragged()
    {
        if (!base.CanBeDragged())
            return false;

        if (gs == null || gs.fact == null || gs.user == null)
            return false;

        CombinatGame cg = gs.game as CombinatGame;
        if (cg == null)
            return false;

        IBoardPiece ibp = dataObject as IBoardPiece;
        if (ibp == null)
            return false;

        BasePiece bp = ibp.piece;
        if (bp == null)
            return false;

        if (bp.TeamId != cg.CurrentTeam)
            return false;

        if (bp.MovesRemaining < 1)
            return false;

        if (cg.Teams == null)
            return false;

        bool canMove = false;
        string teamUserId = string.Empty;
        // Takes the first team with the piece's id that is human, and keeps its user id for the
        // friend game check.
        for (int i = 0; i < cg.Teams.Count; i++)
        {
            CombinatTeam ct = cg.Teams[i] as CombinatTeam;
            if (ct.Id == bp.TeamId && !ct.AIPlayer)
            {
                canMove = true;
                teamUserId = ct.UserId;
                break;
            }
        }

        if (!canMove)
            return false;

        if (cg.GameType == GameRequestType.TimedWithFriends || cg.GameType == GameRequestType.AsyncWithFriends)
        {
            if (gs.user == null || gs.user.Id != teamUserId)
                return false;
        }

        // Outside a tutorial, any open screen blocks dragging.
        ITutorialService tService = gs.fact.GetInstance<ITutorialService>();
        CharacterTutorial ct2 = tService.GetCurrentTutorial(gs);
        if (ct2 == null)
        {
            IScreenService ss = gs.fact.GetInstance<IScreenService>();
            IList<object> screens = ss.GetShownScreens(gs);
            if (screens != null && screens.Count > 0)
                return false;
        }
        return true;
    }

    protected override void OnMouseDownInner()
    {
        base.OnMouseDownInner();
    }

    protected override void OnMouseDragInner()
    {
        base.OnMouseDragInner();
    }

    protected override void OnMouseUpInner()
    {
        if (gs == null || gs.fact == null)
            return;

        base.OnMouseUpInner();

        Domain.BaseGame b = gs.game;
        if (b == null)
            return;

        CombinatUIHandler ch = gs.fact.GetInstance<IGameUIHandler>() as CombinatUIHandler;
        if (ch == null)
            return;

        IBoardPiece dbp = ch.CurrentDragItem;

        // With no drag item the release counts as a tap on the current grid cell, or on (0, 0) if
        // there is none.
        if (ch.CurrentDragItem == null)
        {
            ch.OnChangedGrid(gs, null);
            MyPoint mp = ch.CurrentGrid;
            if (mp == null)
                mp = new MyPoint(0, 0);

            ch.OnTouchEmptyCell(gs, mp.X, mp.Y);
            return;
        }

        // Kept from before HandleDragDrop and OnChangedGrid run, so the move below uses the cell
        // in effect at release.
        MyPoint lastLoc = ch.CurrentGrid;

        bool rdrop = ch.HandleDragDrop(dataObject as IBoardPiece, gs, gs.game, Screen.width, Screen.height);
        ch.OnChangedGrid(gs, null);

        // If the drop removed the dragged piece, only the replay is set up and no redraw follows.
        if (dbp != null && dbp.Removing)
        {
            ReplayPlayback.SetupReplay(gs);
            return;
        }

        // An accepted drop onto a valid cell moves the piece there; otherwise the piece returns to
        // the handler's recorded start position.
        if (rdrop && lastLoc != null && gs.game != null && gs.game.IsValidPosition(lastLoc.X, lastLoc.Y, false))
        {
            dbp.MoveToCell(gs, lastLoc.X, lastLoc.Y);
            ReplayPlayback.SetupReplay(gs);
        }
        else if (gameObject != null && ch.StartPos != null)
        {
            MyPointF sp = ch.StartPos;
            gameObject.transform.position = new Vector3(sp.X, sp.Y, sp.Z);
        }

        dbp.Redraw(gs);
    }
}

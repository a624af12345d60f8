/*
 * Drag behaviour for board pieces. CanBeDragged accepts only interactive IBoardPiece data, and
 * also asks the tutorial service when a game factory exists. Mouse down records the piece's board
 * cell as both the start and current grid on the IGameUIHandler, then starts the drag. Each drag
 * frame reprojects the object through the Piece camera and passes that screen point to HandleMove.
 */
using Domain;
using UnityEngine;

public class GamePieceDraggableItem : DraggableItem {
    public override bool CanBeDragged()
    {
        if (!base.CanBeDragged())
        {
            return false;
        }

        IBoardPiece iboardpiece = dataObject as IBoardPiece;
        if (iboardpiece == null || !iboardpiece.AllowInteraction)
        {
            return false;
        }

        // Without a game factory the tutorial check is skipped, so the piece is draggable once the
        // checks above pass.
        if (gs.fact != null)
        {
            ITutorialService tutorial = gs.fact.GetInstance<ITutorialService>();
            // An icon that carries no piece skips the tutorial check.
            if (iboardpiece.piece != null && !tutorial.CanMovePiece(gs, iboardpiece.piece.Id))
            {
                return false;
            }
        }
        return true;
    }

    protected override void OnMouseDownInner()
    {
        base.OnMouseDownInner();
        if (gs.fact == null)
        {
            return;
        }

        IGameUIHandler uihandler = gs.fact.GetInstance<IGameUIHandler>();
        IBoardPiece currentpiece = dataObject as IBoardPiece;
        BasePiece bp = null;
        if (currentpiece != null)
        {
            bp = currentpiece.piece;
        }

        // HandleStartDrag still runs when the piece or the data object is missing; only the grid
        // setup is skipped, and the case is logged.
        if (bp != null)
        {
            uihandler.StartGrid = new MyPoint(bp.X, bp.Y);
            uihandler.CurrentGrid = new MyPoint(bp.X, bp.Y);
        }
        else if (currentpiece != null)
        {
            UnityEngine.Debug.Log("Clicked icon with no piece " + currentpiece.Id);
        }
        else
        {
            UnityEngine.Debug.Log("Clicked on totally null piece");
        }
        uihandler.HandleStartDrag(currentpiece, new MyPointF(screenPoint.x, screenPoint.y, 0), gs, gs.game, Screen.width, Screen.height);
    }



    protected override void OnMouseDragInner()
    {
        base.OnMouseDragInner();

        // If no Piece camera exists, screenPoint keeps its value from the previous frame or from
        // mouse down.
        Camera cam = ObjScreenUtils.GetCamera("Piece");
        if (cam != null)
        {
            screenPoint = cam.WorldToScreenPoint(gameObject.transform.position);
        }

        if (gs.fact == null)
        {
            return;
        }
        IGameUIHandler uihandler = gs.fact.GetInstance<IGameUIHandler>();

        MyPoint currentgridstart = uihandler.CurrentGrid;

        // This point carries z, while the mouse-down call passes 0.
        uihandler.HandleMove(dataObject as IBoardPiece, new MyPointF(screenPoint.x, screenPoint.y, screenPoint.z), gs, gs.game, Screen.width, Screen.height);

        MyPoint currentgridend = uihandler.CurrentGrid;
        if (currentgridend != null && currentgridstart != null && currentgridstart.X == currentgridend.X && currentgridstart.Y != currentgridend.Y)
        {
        }
    }

    protected override void OnMouseUpInner()
    {
        base.OnMouseUpInner();
    }
}

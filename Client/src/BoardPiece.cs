/*
 * Links a domain piece to a draggable GameObject on the board. The constructor registers itself
 * with the piece, creates the object with a collider and a draggable component, parents it under
 * "PieceCont" and places it at the piece's grid cell. Redraw hands off to InnerRedraw unless the
 * view is being removed or a move display is in progress. OnRemove runs once and either destroys
 * the object at once or fades it out first. Both paths end in RemoveNow, which unlinks the piece
 * and the object.
 */
using UnityEngine;
using Domain;
using Services;

public class BoardPiece : IBoardPiece
{
	public BasePiece piece { get; set; }
	public string Name { get; set; }

	public bool AllowInteraction { get; set; }
	public bool FadeIn { get; set; }
    public int Id { get; set; }

	public bool Removing { get; set; }

	public GameObject go;

	public const float FadeTime = 0.2f;

	public BoardPiece(GameState gs, BasePiece pieceIn)
	{
		FadeIn = true;

		this.piece = pieceIn;

		// With no piece, no GameObject is created, so go stays null.
		if (piece == null)
			return;

        Id = piece.Id;

        AllowInteraction = true;

		// This back-reference is cleared again in RemoveNow.
		piece.SetBoardPiece(this);

		this.go = new GameObject();
		this.go.AddComponent<BoxCollider>();

		this.go.isStatic = false;

		if (gs!=null && gs.settings!=null)
			GameObjectUtils.AddComponent(this.go, gs.settings.Find("GamePrefix") + "DraggableItem");

		// The draggable gets this piece as its data object. If no DraggableItem component is
		// present, this step is skipped.
		DraggableItem draggable = this.go.GetComponent<DraggableItem>();
		if (draggable != null) draggable.dataObject = this;

		GameObject pieceCont = GameObjectUtils.FindSingleton("PieceCont");
		if (pieceCont!=null)
			this.go.transform.parent = pieceCont.transform;

		this.Name = "Piece" + piece.Id;
		go.name = this.Name;
		go.layer = LayerMask.NameToLayer("PieceLayer");

		BoardService bs = gs.fact.GetInstance<BoardService>();
		MyPointF imagePos = bs.GridToLoc(gs, new MyPoint(piece.X, piece.Y), Screen.width, Screen.height);
		GameObjectUtils.MoveObjectToScreenPos(this.go, imagePos.X, imagePos.Y, ObjScreenUtils.PieceZDepth, "Piece");

	}

	virtual public void ShowAction(GameState gs, string action) {}
	virtual public void Redraw(GameState gs)
	{
		if (Removing)
			return;

		// For example, while an AI move is being tried, Redraw does nothing. Once the game is
		// over, it redraws even if one of these flags is still set.
		if (gs==null || gs.game==null || (!gs.game.GameIsOver && (gs.game.ShowingFastMoves || gs.game.TryingAIMove || gs.game.ReadyToShowMoves)))
			return;

		InnerRedraw(gs);
	}

	protected virtual void InnerRedraw(GameState gs) {}

	public virtual void OnRemove(GameState gs, bool instantRemove=false)
	{
		// Removing also blocks Redraw and MoveToCell, so a piece that is fading out is neither
		// redrawn nor moved.
		if (Removing)
			return;

		Removing = true;

		if (instantRemove)
		{
			RemoveNow(gs, this.go);
			this.go = null;
		}
		else
			InnerRemove(gs);
	}

	// Interaction
	public virtual void MoveToCell(GameState gs, int x, int y)
	{
		if (Removing)
			return;

		if (gs==null || gs.fact==null || gs.game==null)
			return;

		if (!gs.game.IsValidPosition(x, y, false))
			return;

        BoardService bs = gs.fact.GetInstance<BoardService>();
		MyPointF imagePos = bs.GridToLoc(gs, new MyPoint(x, y), Screen.width, Screen.height);

		if (imagePos != null && go != null)
		{
			Camera cam = ObjScreenUtils.GetCamera("Piece");

			if (cam!=null)
			{
				// The screen z value is a distance from the camera. With the camera at z -10 and a
				// PieceZDepth of 5, the distance passed is 15, which puts the piece at world z 5.
				Vector3 worldPos = cam.ScreenToWorldPoint(new Vector3(imagePos.X, imagePos.Y, (ObjScreenUtils.PieceZDepth - cam.transform.position.z)));

				go.transform.position = worldPos;
			}

		}
	}

	protected virtual void InnerRemove(GameState gs)
	{
		// RemoveNow is passed in as the callback to run when the fade completes.
		RenderUtils.FadeOutRecursive(this.go, BoardPiece.FadeTime, RemoveNow);
	}

	void RemoveNow(GameState gs, object obj)
	{
		// Detaching first removes the piece from its container at once, because Destroy only takes
		// effect at the end of the frame.
		if (this.go != null)
			this.go.transform.parent = null;

		if (piece!=null)
			piece.SetBoardPiece(null);

		GameObjectUtils.DestroyAllChildren(go);
		GameObject.Destroy(go);
		this.go = null;
		this.piece = null;
	}
}

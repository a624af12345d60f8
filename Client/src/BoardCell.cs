/*
 * Each board cell owns a static GameObject that sits under a container and on a layer named from
 * its cell type. The constructor maps unusable types to normal, then calls SetImage. SetImage
 * picks an image name for the type. On its first call it builds a screen image sized from the
 * board service's cell size and moves the cell to its grid location. Every call then reparents and
 * relayers the cell for its type and requests the art asynchronously. OnDownloadArt puts the
 * downloaded texture on the image once it arrives.
 */
using UnityEngine;
using Domain;
using Services;

public class BoardCell : IBoardCell
{
	protected GameObject go { get; set; }

	public int CellType { get; set; }
	protected string ImageName { get; set; }

	public int X { get; set; }
	public int Y { get; set; }
	public string Name { get; set; }

	/// <summary>
	/// When true, the created image object replaces go instead of becoming its "BGImage" child.
	/// This also changes where OnDownloadArt puts the texture.
	/// </summary>
	bool removeRootGameObject = false;
	/// <summary>
	/// Makes sure the image is created and positioned only once. Later type changes only reparent,
	/// relayer and reload the art.
	/// </summary>
	bool setupImage = false;

	public BoardCell(GameState gs, int xIn, int yIn, int ctypeIn)
	{
		X = xIn;
		Y = yIn;
		CellType = ctypeIn;

		// The invalid value and any value at or above MAX_BCTYPES become normal, so the container
		// and layer names below refer to a known type.
		if (CellType == (int)(BoardCellTypes.BCTYPE_INVALID) || CellType >= (int)(BoardCellTypes.MAX_BCTYPES))
			CellType = (int)(BoardCellTypes.BCTYPE_NORMAL);

		go = new GameObject();

		GameObject cellCont = GameObjectUtils.FindSingleton("BoardCell" + CellType + "Cont");
		if (cellCont!=null)
			go.transform.parent = cellCont.transform;

		this.Name = "Cell" + X + "x" + Y;
		go.name = this.Name;
		go.layer = LayerMask.NameToLayer("BoardCell" + CellType + "Layer");
		go.isStatic = true;

		SetImage(gs, CellType);
	}

	/// <summary>
	/// Multipliers on the board cell size that give the image width and height. Subclasses can
	/// override them to draw larger or smaller images.
	/// </summary>
	public virtual float GetXScaleOverride(GameState gs) { return 1.0f; }
	public virtual float GetYScaleOverride(GameState gs) { return 1.0f; }

	public virtual IBoardCell CreateBoardCell(GameState gs, int x, int y, BoardCellTypes ctype) { return null; }

	public virtual void SetImage(GameState gs, int ctype)
	{
		if (gs==null || gs.fact==null)
			return;

		string newImageName = string.Empty;
		GameObject imageParent = null;

		if (ctype == (int)BoardCellTypes.BCTYPE_INVALID)
			return;
		else if (ctype == (int)BoardCellTypes.BCTYPE_NORMAL)
			newImageName = "BoardCellOpen";
		else if (ctype == (int)BoardCellTypes.BCTYPE_BLOCKED)
			newImageName = "BoardCellBlocked";
		else if (ctype == (int)BoardCellTypes.BCTYPE_HIGHLIGHT)
			newImageName = "BoardCellHighlight";

		// An unchanged image name means there is nothing to redo, so the early return skips
		// reparenting and the art download.
		if (newImageName == ImageName)
			return;

		ImageName = newImageName;
		CellType = ctype;

		if (!setupImage)
		{
			BoardService bs = gs.fact.GetInstance<BoardService>();
			// Converts the cell's grid coordinates to a screen location using the current screen
			// size.
			MyPointF imagePos = bs.GridToLoc(gs, new MyPoint(X, Y), Screen.width, Screen.height);
			float cellSize = bs.GetCellSize(gs, Screen.width, Screen.height);
			float imageWidth = cellSize*GetXScaleOverride(gs);
			float imageHeight = cellSize*GetYScaleOverride(gs);
			imageParent = GameObjectUtils.CreateScreenImage(gs, go, go.layer, imageWidth, imageHeight, ObjScreenUtils.CellZDepth, "BoardCell" + ctype);

			float zVal = ObjScreenUtils.CellZDepth;
			GameObjectUtils.MoveObjectToScreenPos(go, imagePos.X, imagePos.Y, zVal, "BoardCell" + ctype);

			setupImage = true;

			if (imageParent!=null)
			{
				if (removeRootGameObject==false)
				{
					imageParent.layer = go.layer;
					imageParent.transform.parent = go.transform;
					imageParent.name = "BGImage";
				}
				else
				{
					// The image object takes go's place: same parent, name and local position. go
					// then points at it, so the texture is later set with an empty child name.
					imageParent.transform.parent = go.transform.parent;
					imageParent.name = go.name;
					imageParent.transform.localPosition = go.transform.localPosition;
					this.go = imageParent;
				}

				imageParent.isStatic = true;
				
			}
		}
		else
			imageParent = go;

		// Moves the cell into the container for its possibly new type, so a cell that changes type
		// also changes container.
		GameObject newParentCont = GameObjectUtils.FindSingleton("BoardCell" + CellType + "Cont");
		if (newParentCont != null)
			go.transform.parent = newParentCont.transform;

		GameObjectUtils.SetLayerRecursive(go, "BoardCell" + CellType);

		IArtService artService = gs.fact.GetInstance<IArtService>();
		// The art arrives later through OnDownloadArt, not as a return value.
		artService.GetHttpFile(gs, ImageName, OnDownloadArt);
	}

	void OnDownloadArt(GameState gs, string url, object dl, object data = null)
	{
		// The download can finish after RemoveMeFromScene has cleared go. In that case the
		// callback does nothing.
		if (gs==null || go==null || gs.fact == null)
			return;

		if (dl==null)
			return;

		if (!(dl is Texture))
			return;

		Texture image = (Texture)dl;

		if (image == null)
			return;

		if (!removeRootGameObject)
			GameObjectUtils.SetChildImage(gs, go, "BGImage", image);
		else
			GameObjectUtils.SetChildImage(gs, go, string.Empty, image);
	
	}

	public virtual void RemoveMeFromScene(GameState gs)
	{
		// Clearing go afterwards makes any art callback still pending return early.
		GameObject.Destroy(go);
		this.go = null;
	}
}

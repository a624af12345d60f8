/*
 * Lets a game object be picked up and moved with the mouse in the Piece camera's view. MouseDown
 * checks whether dragging is allowed, records the start position and moves the object to the Drag
 * layer. MouseDrag then keeps it under the cursor, and MouseUp restores its original layer.
 * Subclasses add behaviour through the three Inner hooks and may override CanBeDragged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using Domain;
using Services;

public class DraggableItem : BaseBehaviour
{
	#region  Mouse Drag/Drop Support ( Just for Puzzle Pieces )
	protected Vector3 screenPoint;
	
	protected Vector3 offset;
	
	protected Vector3 startPos;
	
	public object dataObject ;
	
	protected string origLayerName = string.Empty;

	public bool canBeDragged = true ;

	public void MouseDown()
	{
		// A refused press plays an error sound, except when any screen is shown or no service
		// factory exists.
		if ( !CanBeDragged()) 
		{
			canBeDragged = false ;
			if ( gs.fact != null )
			{
				IScreenService screenService = gs.fact.GetInstance<IScreenService>() ;
				IList<object> screenList = screenService.GetShownScreens(gs) ;
				if ( screenList != null && screenList.Count > 0) return ;
			}
			if ( gs.fact == null ) return ;
				
			IAudioService audioService = gs.fact.GetInstance<IAudioService>() ;
			audioService.PlaySound(gs, "ErrorClick", 1, 1 ) ;
			return ;
		}
		canBeDragged = true ;

		if ( gs.fact == null ) return ;

		IGameUIHandler gameUIHandler = gs.fact.GetInstance<IGameUIHandler>() ;
		gameUIHandler.StartPos = new MyPointF( gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z ) ;

		Camera pieceCam = ObjScreenUtils.GetCamera("Piece") ;
		if ( pieceCam != null )
		{
			screenPoint = pieceCam.WorldToScreenPoint(gameObject.transform.position);
			
			// screenPoint keeps the object's screen depth, so MouseDrag can map the cursor back to
			// world space at that same depth.
			offset = gameObject.transform.position - pieceCam.ScreenToWorldPoint(new Vector3( 
				Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
		}

		if ( string.IsNullOrEmpty( origLayerName ))
		{
			origLayerName = LayerMask.LayerToName(gameObject.layer);
			// The layer name is captured only once, with "Layer" removed, so it can be passed back
			// to SetLayerRecursive on release.
			if ( origLayerName != null)origLayerName = origLayerName.Replace("Layer",string.Empty);
		}
		GameObjectUtils.SetLayerRecursive(gameObject, "Drag") ;

		OnMouseDownInner() ;
	}
	
	public void MouseDrag()
	{
		if ( !canBeDragged ) return ;

		Vector3 cur_screen_point;
		Vector3 cur_position;
		
		cur_screen_point = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
		
		Camera mainCam = ObjScreenUtils.GetCamera("Piece") ;
		if ( mainCam != null )
		{
			cur_position = mainCam.ScreenToWorldPoint(cur_screen_point);
			transform.position = cur_position;
		}

		OnMouseDragInner() ;
	}
	
	public void MouseUp()
	{
		if ( !canBeDragged || !CanBeDragged()) return ;
		// Clearing the flag stops MouseDrag from moving the object until the next accepted press.
		canBeDragged = false ;
		if ( string.IsNullOrEmpty( origLayerName ))
		{
			origLayerName = "Piece";
		}
		GameObjectUtils.SetLayerRecursive(gameObject, origLayerName) ;

		OnMouseUpInner() ; 
	}

	public virtual bool CanBeDragged()
	{
		return this.gameObject != null && dataObject != null ;
	}
	
	protected virtual void OnMouseDownInner()
	{
	}
	
	protected virtual void OnMouseDragInner()
	{
	}
	
	protected virtual void OnMouseUpInner()
	{
	}
	#endregion
}

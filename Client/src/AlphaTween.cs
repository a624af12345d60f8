/*
 * Fades the alpha of this object's renderer material from a start value to an end value over a set
 * time, stepping once per frame. When done it calls a completion handler and destroys itself
 * unless ReuseTween is set. The first alpha write swaps in a private copy of the shared material,
 * and Update puts the original back when a fade ends at full opacity.
 */
using UnityEngine;
using Domain;

public class AlphaTween : BaseBehaviour 
{
	/// <summary>
	/// Runs before the component is destroyed, so it may call SetData to start another fade.
	/// </summary>
	public GameStateObjectDelegate handler ;
	
	public float startAlpha = 1.0f ;
	public float endAlpha = 1.0f ;
	public float tweenTime = 1.0f ;
	public float currAlpha = 1.0f ;
	
	public Material oldSharedMaterial ;
	
	public bool ReuseTween = false ;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Start and end are clamped to 0..1 and time to zero or more. The handler is replaced on every
	/// call, so leaving it out clears an earlier one.
	/// </summary>
	public void SetData( float start, float end, float time, bool resetAlpha = true, GameStateObjectDelegate handlerIn = null )
	{
		handler = handlerIn ;
		
		if ( start < 0.0f ) start = 0.0f ;
		if ( start > 1.0f ) start = 1.0f ;
		if ( end < 0.0f ) end = 0.0f ;
		if ( end > 1.0f ) end = 1.0f ;
		if ( time < 0.0f ) time = 0.0f ;
		startAlpha = start ;
		endAlpha = end ;
		currAlpha = startAlpha ;
		tweenTime = time ;
		
		if ( resetAlpha ) SetAlpha( startAlpha ) ;
	}
	
	public void RemoveFromObject()
	{
		GameObject removeObject = this.transform.gameObject ;
		if ( handler != null ) handler( gs, removeObject ) ;
		if ( !ReuseTween ) Destroy( this ) ;
	}
	
	public void SetAlpha( float alpha )
	{
		if ( alpha < 0.0f ) alpha = 0.0f ;
		if ( alpha > 1.0f ) alpha = 1.0f ;
		if ( this.transform != null && this.transform.gameObject != null && this.transform.gameObject.GetComponent<Renderer>() != null
			&& this.transform.gameObject.GetComponent<Renderer>().sharedMaterial != null )
		{
			if ( oldSharedMaterial == null )
			{
				oldSharedMaterial = this.transform.gameObject.GetComponent<Renderer>().sharedMaterial ;
				// The renderer gets its own copy so that alpha changes don't alter other objects
				// sharing the original material.
				this.transform.gameObject.GetComponent<Renderer>().material = new Material( oldSharedMaterial );
			}
			Color curColor = this.transform.gameObject.GetComponent<Renderer>().sharedMaterial.color ;
			curColor.a = alpha ;
			this.transform.gameObject.GetComponent<Renderer>().sharedMaterial.color = curColor ;
		}
		currAlpha = alpha ;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float deltaTime = Time.deltaTime ;
		
		GameObject curGO = this.transform.gameObject ;
		if ( curGO == null )
		{
			RemoveFromObject() ;
			return ;
		}

		// Durations under 0.01 seconds finish at once, which also keeps the division below away
		// from zero.
		if ( tweenTime < 0.01 )
		{
			RemoveFromObject() ;
			return ;
		}
		
		float amt = endAlpha - startAlpha ;
		// The step is constant per frame: from 0 to 1 over 0.5 seconds at a 0.02 second frame,
		// each step adds 0.04.
		float deltaAlpha = amt * deltaTime / tweenTime ;
		bool remove = false ;
		Color curColor = Color.white ;
		if ( curGO.GetComponent<Renderer>() != null && curGO.GetComponent<Renderer>().sharedMaterial != null )
		{
			curColor = curGO.GetComponent<Renderer>().sharedMaterial.color ;
			// Progress is read back from the material each frame, so alpha changes made elsewhere
			// shift the fade.
			currAlpha = curColor.a ;
		}
		
		currAlpha += deltaAlpha ;
		
		if ( endAlpha >= startAlpha && currAlpha >= endAlpha )
		{
			// we overshot the end so set to end and set flag to remove
			currAlpha = endAlpha ;
			remove = true ;
			
			// A fade ending at 1 restores the original material and forces it opaque if its own
			// alpha is zero.
			if ( endAlpha == 1.0f && curGO.GetComponent<Renderer>() != null && oldSharedMaterial != null )
			{
				Destroy( curGO.GetComponent<Renderer>().material ) ;
				curGO.GetComponent<Renderer>().sharedMaterial = oldSharedMaterial ;
				if ( curGO.GetComponent<Renderer>().sharedMaterial.color.a == 0.0f )
				{
					curColor = curGO.GetComponent<Renderer>().sharedMaterial.color ;
					curGO.GetComponent<Renderer>().sharedMaterial.color = new Color( curColor.r, curColor.g, curColor.b, 1.0f ) ;
				}
				oldSharedMaterial = null ;
			}
		}
		
		if ( endAlpha <= startAlpha && currAlpha <= endAlpha ) 
		{
			currAlpha = endAlpha ;
			remove = true ;
		}
		
		if ( !remove || endAlpha < 1.0f )
		{
			if ( curGO.GetComponent<Renderer>() != null && curGO.GetComponent<Renderer>().material != null )
			{
				curColor.a = currAlpha ;
				curGO.GetComponent<Renderer>().sharedMaterial.color = curColor ;
			}
		}
		
		if ( remove )
		{
			RemoveFromObject() ;
			return ;
		}
	}
	
}

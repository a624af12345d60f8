/*
 * Keeps the object fading out and in repeatedly. OnFinishTween starts an AlphaTween toward
 * fadeTarget, passes itself as the finish callback and then flips the target, so each completed
 * fade begins the opposite one.
 */
using UnityEngine;
using Domain;

public class FadeInOut : BaseBehaviour 
{
	public float FadeTime = 0.75f ;
	
	private float fadeTarget = 0.0f ;
	
	// Use this for initialization
	void Start () 
	{
		OnFinishTween( gs, this.transform.gameObject ) ;
	}
	
	public void OnFinishTween( GameState gs, object obj )
	{
		GameObject thisGO = this.transform.gameObject ;
		if ( thisGO == null ) 
		{
			return ;
		}
		
		AlphaTween alphaTween = GameObjectUtils.GetComponentNamed<AlphaTween>(transform.gameObject, string.Empty) ;
		if ( alphaTween == null )
		{
			alphaTween = this.transform.gameObject.AddComponent<AlphaTween>() ;
		}
		
		alphaTween.SetData( 1.0f - fadeTarget, fadeTarget, FadeTime, true, this.OnFinishTween ) ;
		alphaTween.ReuseTween = true ;
		
		fadeTarget = 1.0f - fadeTarget ;
	}
}

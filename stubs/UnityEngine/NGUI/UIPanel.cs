// Stands in for NGUI's UIPanel: the container that draws the widgets under it; its alpha fades them all.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public bool depthPass;

	private float _alpha = 1f;

	public float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Rebuilds the draw calls in NGUI; nothing is drawn here.
	/// </summary>
	public void Refresh()
	{
	}
}

using UnityEngine;

/// <summary>
/// Extended activate button to work with touchscreens.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	/// <summary>
	/// state true activates the target and false deactivates it. A null target is ignored.
	/// </summary>
	void OnClick ()
	{
		if (target != null)
		{
			NGUITools.SetActive(target, state);
		}
	}
}

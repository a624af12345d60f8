// Stands in for the BlexBox sun-shafts image effect: a camera script whose sun colour the ambient script sets; no effect is drawn.
using UnityEngine;

namespace BlexBox
{
	public class bbSunShafts : MonoBehaviour
	{
		public Color sunColor = Color.white;
	}
}

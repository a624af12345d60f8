// Stands in for UnityEngine.TextMesh and Font: 3D text in the world keeps its text and look; nothing is drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;

		public Font font { get; set; }

		public int fontSize { get; set; }

		public float characterSize { get; set; } = 1f;

		public float offsetZ { get; set; }

		public Color color { get; set; } = Color.white;

		public TextAlignment alignment { get; set; } = TextAlignment.Left;

		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}
}

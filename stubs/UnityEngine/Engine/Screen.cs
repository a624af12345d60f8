// Stands in for UnityEngine.Screen: a fixed 1024x768 landscape screen, the size the UI was laid out for.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1024;

		public static int height { get; set; } = 768;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static bool autorotateToPortrait { get; set; }

		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}
}

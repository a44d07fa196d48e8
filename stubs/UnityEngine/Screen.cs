// Stands in for UnityEngine.Screen and ScreenOrientation: a fixed 1024 x 768 landscape screen.
namespace UnityEngine
{
	public enum ScreenOrientation { LandscapeLeft }

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static ScreenOrientation orientation { get { return ScreenOrientation.LandscapeLeft; } }
	}
}

// Stands in for UnityEngine.Application and RuntimePlatform: the platform the host chose (the editor by default),
// the working folder as the data folder, and OpenURL as a line on standard output.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android }

	public static class Application
	{
		internal static RuntimePlatform s_platform = RuntimePlatform.OSXEditor;
		internal static bool s_isEditor = true;

		public static RuntimePlatform platform { get { return s_platform; } }
		public static bool isEditor { get { return s_isEditor; } }
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
	}
}

// Stands in for the Facebook poster MainFrm.FacebookPostImage calls on Android. No network here: it prints the post.
using System;

public static class FacebookService
{
	public static void postImage(byte[] png, string message) { Console.WriteLine("FacebookService postImage " + png.Length + " bytes: " + message); }
}

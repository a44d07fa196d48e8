// Stands in for InternalAPI, the game's iOS native bridge (photo picker, colour picker, share menu, spinner).
// No device here: each call prints what it was asked, and a picker answers what the host's `answer` command
// queued (Player.NextAnswer), taken when the game first polls it after opening; until then it stays open.
//   photo picker: a PNG file path (anything else: no photo)   colour picker: "r g b [a]", 0-255 (else unchanged)
//   share menu: 0/facebook, 1/twitter, 2/save (else nothing)
using System;
using System.IO;
using UnityEngine.Hosting;

public static class InternalAPI
{
	static bool s_photoOpen, s_colorOpen, s_exportOpen;
	static string s_photoAnswer, s_colorAnswer, s_exportAnswer;
	static byte[] s_color = new byte[4];

	static void Print(string line) { Console.WriteLine("InternalAPI " + line); }

	// true once the open dialog has an answer
	static bool Closed(ref bool open, ref string answer, string dialog)
	{
		if (!open) return true;
		answer = Player.NextAnswer();
		if (answer == null) return false;
		open = false;
		Print(dialog + " answered: " + answer);
		return true;
	}

	public static void iOSShowSpinner(bool show) { Print("iOSShowSpinner " + show); }

	public static void iOSReguestPhoto(int x, int y)
	{
		Print("iOSReguestPhoto " + x + " " + y);
		s_photoOpen = true;
		s_photoAnswer = null;
	}

	public static bool iOSIsTerminatedReguestPhoto() { return Closed(ref s_photoOpen, ref s_photoAnswer, "photo picker"); }

	static byte[] Photo() { return s_photoAnswer != null && File.Exists(s_photoAnswer) ? File.ReadAllBytes(s_photoAnswer) : new byte[0]; }

	// the byte length of the chosen PNG; size gets its width and height
	public static int iOSGetPhotoSize(int[] size)
	{
		byte[] png = Photo();
		if (png.Length >= 24)
		{
			size[0] = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
			size[1] = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
		}
		return png.Length;
	}

	public static void iOSGetPhotoData(byte[] buffer)
	{
		byte[] png = Photo();
		Array.Copy(png, buffer, Math.Min(png.Length, buffer.Length));
	}

	public static void iOSReguestColor(byte[] rgba, int x, int y)
	{
		Print("iOSReguestColor " + string.Join(" ", rgba) + " at " + x + " " + y);
		Array.Copy(rgba, s_color, 4);
		s_colorOpen = true;
		s_colorAnswer = null;
	}

	public static bool iOSIsTerminatedReguestColor() { return Closed(ref s_colorOpen, ref s_colorAnswer, "colour picker"); }

	public static void iOSGetColor(byte[] rgba)
	{
		string[] parts = (s_colorAnswer ?? "").Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
		byte[] chosen = { 0, 0, 0, 255 };
		bool ok = parts.Length == 3 || parts.Length == 4;
		for (int i = 0; ok && i < parts.Length; i++) ok = byte.TryParse(parts[i], out chosen[i]);
		if (ok) s_color = chosen;
		Array.Copy(s_color, rgba, 4);
	}

	public static void iOSHideColor()
	{
		Print("iOSHideColor");
		s_colorOpen = false;
	}

	public static void iOSRequestExport(int x, int y)
	{
		Print("iOSRequestExport " + x + " " + y);
		s_exportOpen = true;
		s_exportAnswer = null;
	}

	public static bool iOSIsTerminatedRequestExport() { return Closed(ref s_exportOpen, ref s_exportAnswer, "share menu"); }

	// 0 Facebook, 1 Twitter, 2 save photo, -1 nothing
	public static int iOSGetExportIndex()
	{
		int index;
		if (int.TryParse(s_exportAnswer, out index)) return index;
		return Array.IndexOf(new string[] { "facebook", "twitter", "save" }, (s_exportAnswer ?? "").Trim().ToLowerInvariant());
	}

	public static void iOSFacebook(byte[] png, int length) { Print("iOSFacebook " + length + " bytes"); }

	public static void iOSTwitter(byte[] png, int length) { Print("iOSTwitter " + length + " bytes"); }

	public static void iOSSavePhoto(byte[] png, int length) { Print("iOSSavePhoto " + length + " bytes"); }
}

// Stands in for Prime31's EtceteraAndroid plug-in (progress dialog, album picker, gallery). No device here: each call
// prints what it was asked. The album picker answers, when it opens, what the host's `answer` command queued
// (Player.NextAnswer): a PNG file path becomes `texture`; anything else picks nothing.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Hosting;

public static class EtceteraAndroid
{
	// the image picked from the album
	public static Texture2D texture;

	public static void showProgressDialog(string title, string message) { Console.WriteLine("EtceteraAndroid showProgressDialog " + title + ": " + message); }

	public static void hideProgressDialog() { Console.WriteLine("EtceteraAndroid hideProgressDialog"); }

	public static void promptForPictureFromAlbum(int desiredWidth, int desiredHeight, string albumName)
	{
		Console.WriteLine("EtceteraAndroid promptForPictureFromAlbum " + desiredWidth + " " + desiredHeight + " " + albumName);
		string answer = Player.NextAnswer();
		Texture2D picked = answer != null ? Texture2D.LoadPngFile(answer) : null;
		Console.WriteLine("EtceteraAndroid album picker answered: " + (answer ?? "nothing") + (picked != null ? " (" + picked.width + "x" + picked.height + ")" : ""));
		if (picked != null)
		{
			picked.name = Path.GetFileNameWithoutExtension(answer);
			texture = picked;
		}
	}

	public static bool saveImageToGallery(string pathToPhoto, string title)
	{
		Console.WriteLine("EtceteraAndroid saveImageToGallery " + pathToPhoto + " " + title);
		return File.Exists(pathToPhoto);
	}
}

// The host: what the Unity player does for PLapp. It makes the main camera with MainFrm on it, then runs frames
// while it reads commands (one a line) from a script file or standard input. Coordinates are screen pixels from
// the top-left of the 1024 x 768 screen.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Hosting;

public static class Program
{
	static bool s_device;

	static int Main(string[] args)
	{
		string platform = "editor", script = null;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "--platform" && i + 1 < args.Length) platform = args[++i];
			else script = args[i];
		Start(platform);
		TextReader input = script != null ? new StreamReader(script) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
			if (!Run(line)) break;
		return 0;
	}

	// the main camera with MainFrm on it, on the given platform (editor, iphone or android)
	public static MainFrm Start(string platform)
	{
		s_device = platform != "editor";
		Player.SetPlatform(platform == "iphone" ? RuntimePlatform.IPhonePlayer : platform == "android" ? RuntimePlatform.Android : RuntimePlatform.OSXEditor, !s_device);
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent(typeof(Camera));
		return (MainFrm)cam.AddComponent(typeof(MainFrm));
	}

	// one command line; false at quit
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		float[] n = new float[w.Length];
		for (int i = 1; i < w.Length; i++) float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]);
		switch (w[0])
		{
			case "wait": Frames(n[1]); break;
			case "click": Mouse(n[1], n[2], true, false, TouchPhase.Began, 1); Mouse(n[1], n[2], false, false, TouchPhase.Ended, 1); break;
			case "rclick": Mouse(n[1], n[2], false, true, TouchPhase.Began, 2); Mouse(n[1], n[2], false, false, TouchPhase.Ended, 2); break;
			case "down": Mouse(n[1], n[2], true, false, TouchPhase.Began, 1); break;
			case "move": Mouse(n[1], n[2], Input.GetMouseButton(0), false, TouchPhase.Moved, 1); break;
			case "up": Mouse(n[1], n[2], false, false, TouchPhase.Ended, 1); break;
			case "drag": Drag(n[1], n[2], n[3], n[4], w.Length > 5 ? n[5] : 0.5f); break;
			case "pinch": Fingers(n[1], n[2], n[3], 0f, 0f, 0f, w.Length > 4 ? n[4] : 0.5f); break;
			case "twist": Fingers(n[1], n[2], 0f, n[3], 0f, 0f, w.Length > 4 ? n[4] : 0.5f); break;
			case "pan": Fingers(n[1], n[2], 0f, 0f, n[3], n[4], w.Length > 5 ? n[5] : 0.5f); break;
			case "answer": Player.Answer(line.Trim().Substring(6).Trim()); break;
			case "screen": Console.Out.Write(Player.DescribeScreen()); break;
			case "quit": return false;
			default: Console.Error.WriteLine("unknown command: " + line); break;
		}
		return true;
	}

	static void Frames(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Player.FrameTime); i > 0; i--) Player.Step();
	}

	static Vector2 s_last;

	// one frame with the mouse (and on a device one finger) at x, y
	static void Mouse(float x, float y, bool left, bool right, TouchPhase phase, int taps)
	{
		Vector2 p = new Vector2(x, Screen.height - y);
		Player.SetMouse(p.x, p.y, left, right);
		if (s_device) Player.SetTouches(Finger(0, p, phase == TouchPhase.Began ? Vector2.zero : p - s_last, phase, taps));
		s_last = p;
		Player.Step();
	}

	static void Drag(float x1, float y1, float x2, float y2, float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / Player.FrameTime));
		Mouse(x1, y1, true, false, TouchPhase.Began, 1);
		for (int i = 1; i <= frames; i++)
			Mouse(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames, true, false, TouchPhase.Moved, 1);
		Mouse(x2, y2, false, false, TouchPhase.Ended, 1);
	}

	// two fingers about x, y (top-left pixels): their distance grows by `spread` pixels, they turn by `degrees`
	// and their midpoint moves by dx, dy
	static void Fingers(float x, float y, float spread, float degrees, float dx, float dy, float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / Player.FrameTime));
		Vector2 c = new Vector2(x, Screen.height - y), a0 = Vector2.zero, b0 = Vector2.zero;
		for (int i = 0; i <= frames + 1; i++)
		{
			float t = Math.Min(i, frames) / (float)frames, r = 100f + spread * t / 2f, rad = degrees * t * (float)Math.PI / 180f;
			Vector2 d = new Vector2(r * (float)Math.Cos(rad), r * (float)Math.Sin(rad));
			Vector2 m = c + new Vector2(dx, -dy) * t, a = m + d, b = m - d;
			TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
			Player.SetTouches(Finger(0, a, i == 0 ? Vector2.zero : a - a0, phase, 1), Finger(1, b, i == 0 ? Vector2.zero : b - b0, phase, 1));
			a0 = a;
			b0 = b;
			Player.Step();
		}
	}

	static Touch Finger(int id, Vector2 p, Vector2 delta, TouchPhase phase, int taps)
	{
		return new Touch { fingerId = id, position = p, deltaPosition = delta, phase = phase, tapCount = taps };
	}
}

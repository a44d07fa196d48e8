// Stands in for UnityEngine.GUI, the immediate-mode GUI (rects with a top-left origin). Nothing is drawn: each call
// is recorded for the host's screen listing, and a button answers true when the left mouse button went up inside
// its rect this frame.
using System.Globalization;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;

		public static bool Button(Rect position, string text) { return Record("button \"" + text + "\"", position, true); }

		public static bool Button(Rect position, Texture image) { return Record("button " + Name(image), position, true); }

		public static void DrawTexture(Rect position, Texture image) { Record("image " + Name(image), position, false); }

		public static void Label(Rect position, string text) { Record("label \"" + text + "\"", position, false); }

		static string Name(Texture t) { return t == null ? "-" : t.name; }

		static bool Record(string what, Rect r, bool button)
		{
			string line = string.Format(CultureInfo.InvariantCulture, "  GUI {0} {1:0} {2:0} {3:0} {4:0}", what, r.x, r.y, r.width, r.height);
			if (color.a < 1f) line += string.Format(CultureInfo.InvariantCulture, " alpha {0:0.##}", color.a);
			Player.s_gui.Add(line);
			// Any release inside counts, even if the press began elsewhere. Unity's button needs
			// the press inside too.
			if (!button || !Input.GetMouseButtonUp(0)) return false;
			Vector3 m = Input.mousePosition;
			return r.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}
}

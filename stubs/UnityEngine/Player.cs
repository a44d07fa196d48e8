// The host API (not Unity's): what the Unity player does around the game's scripts. It keeps the scene (objects,
// scripts, cameras, coroutines), runs one frame per Step at a fixed 1/30 s, takes the mouse, touches, platform and
// native-dialog answers from the host, and describes what the cameras and the GUI show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine.Hosting
{
	public static class Player
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Camera> s_cameras = new List<Camera>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<string> s_gui = new List<string>();
		static readonly List<KeyValuePair<Object, int>> s_destroyLater = new List<KeyValuePair<Object, int>>();
		static readonly Queue<string> s_answers = new Queue<string>();
		internal static int s_frame;
		internal static Vector3 s_mouse;
		internal static bool[] s_buttons = new bool[2], s_buttonsPrev = new bool[2];
		internal static Touch[] s_touches = new Touch[0];

		/// <summary>
		/// This is fixed here; in a Unity player, a frame's time varies with how long the frame
		/// takes.
		/// </summary>
		public static float FrameTime { get { return 1f / 30f; } }
		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string SettingsRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "ProjectSettings");

		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				go.DestroyNow();
			s_objects.Clear();
			s_behaviours.Clear();
			s_cameras.Clear();
			s_coroutines.Clear();
			s_gui.Clear();
			s_destroyLater.Clear();
			s_answers.Clear();
			Resources.s_loaded.Clear();
			s_frame = 0;
			s_mouse = Vector3.zero;
			s_buttons = new bool[2];
			s_buttonsPrev = new bool[2];
			s_touches = new Touch[0];
		}

		public static void Step()
		{
			MonoBehaviour[] scripts = s_behaviours.ToArray();
			foreach (MonoBehaviour b in scripts)
				if (!b.m_started && b.isActiveAndEnabled) { b.m_started = true; b.Call(MonoBehaviour.START); }
			foreach (MonoBehaviour b in scripts)
				if (b.m_started && b.isActiveAndEnabled) b.Call(MonoBehaviour.UPDATE);
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.Tick()) s_coroutines.Remove(co);
			s_gui.Clear();
			GUI.color = Color.white;
			// OnGUI runs once per step here; Unity can call it several times a frame, once for
			// each GUI event, layout and repaint included.
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_started && b.isActiveAndEnabled) b.Call(MonoBehaviour.ONGUI);
			foreach (KeyValuePair<Object, int> d in s_destroyLater.ToArray())
				if (d.Value <= s_frame) { s_destroyLater.Remove(d); Object.DestroyImmediate(d.Key); }
			s_frame++;
			s_buttonsPrev = (bool[])s_buttons.Clone();
			s_touches = s_touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}

		public static void SetMouse(float x, float y, bool left, bool right)
		{
			s_mouse = new Vector3(x, y, 0f);
			s_buttons = new[] { left, right };
		}

		public static void SetTouches(params Touch[] touches) { s_touches = touches; }

		public static void SetPlatform(RuntimePlatform platform, bool isEditor)
		{
			Application.s_platform = platform;
			Application.s_isEditor = isEditor;
		}

		public static void Answer(string answer) { s_answers.Enqueue(answer); }

		public static string NextAnswer() { return s_answers.Count > 0 ? s_answers.Dequeue() : null; }

		// each enabled camera (by depth) with the visible objects on its layers, then the last frame's GUI draws
		public static string DescribeScreen()
		{
			StringBuilder sb = new StringBuilder("screen\n");
			foreach (Camera cam in s_cameras.Where(c => c.enabled && c.gameObject.activeInHierarchy && c.targetTexture == null).OrderBy(c => c.depth))
			{
				foreach (GameObject go in s_objects)
				{
					if ((cam.cullingMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
					Rect r;
					float alpha;
					if (!OnScreen(cam, go, out r, out alpha)) continue;
					sb.AppendFormat(CultureInfo.InvariantCulture, "  {0} {1} {2:0} {3:0} {4:0} {5:0}", cam.name, go.name, r.x, Screen.height - r.y - r.height, r.width, r.height);
					if (alpha < 1f) sb.AppendFormat(CultureInfo.InvariantCulture, " alpha {0:0.##}", alpha);
					sb.Append('\n');
				}
			}
			foreach (string line in s_gui)
				sb.Append(line).Append('\n');
			return sb.ToString();
		}

		// the object's rect on screen (origin bottom-left) when an enabled renderer or GUITexture of it shows there
		static bool OnScreen(Camera cam, GameObject go, out Rect rect, out float alpha)
		{
			rect = new Rect();
			alpha = 1f;
			GUITexture gt = go.guiTexture;
			if (gt != null && gt.enabled && gt.texture != null)
			{
				rect = gt.ScreenRect();
				alpha = Math.Min(1f, gt.color.a * 2f);
			}
			else
			{
				Renderer ren = go.renderer;
				if (ren == null || !ren.enabled) return false;
				Bounds b = ren.bounds;
				float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = b.center + new Vector3(((i & 1) * 2 - 1) * b.extents.x, ((i >> 1 & 1) * 2 - 1) * b.extents.y, ((i >> 2 & 1) * 2 - 1) * b.extents.z);
					Vector3 s = cam.WorldToScreenPoint(corner);
					if (s.z < cam.nearClipPlane || s.z > cam.farClipPlane) continue;
					x0 = Math.Min(x0, s.x); y0 = Math.Min(y0, s.y); x1 = Math.Max(x1, s.x); y1 = Math.Max(y1, s.y);
				}
				if (x0 > x1) return false;
				rect = new Rect(x0, y0, x1 - x0, y1 - y0);
				if (ren.sharedMaterial != null) alpha = ren.sharedMaterial.color.a;
			}
			return rect.x < Screen.width && rect.x + rect.width > 0 && rect.y < Screen.height && rect.y + rect.height > 0;
		}

		internal static void DestroyLater(Object obj, float t)
		{
			s_destroyLater.Add(new KeyValuePair<Object, int>(obj, s_frame + (int)Math.Ceiling(t / FrameTime - 1e-4)));
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
			if (c is Camera) s_cameras.Add((Camera)c);
		}

		internal static void Unregister(Component c)
		{
			if (c is MonoBehaviour) s_behaviours.Remove((MonoBehaviour)c);
			if (c is Camera) s_cameras.Remove((Camera)c);
		}
	}
}

// Stands in for UnityEngine.Input, Touch and TouchPhase: the mouse and touches the host sets for each frame
// (screen pixels, origin bottom-left); button "down"/"up" are this frame's changes.
using UnityEngine.Hosting;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return Player.s_mouse; } }

		public static bool GetMouseButton(int button) { return button < 2 && Player.s_buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return button < 2 && Player.s_buttons[button] && !Player.s_buttonsPrev[button]; }
		public static bool GetMouseButtonUp(int button) { return button < 2 && !Player.s_buttons[button] && Player.s_buttonsPrev[button]; }

		public static int touchCount { get { return Player.s_touches.Length; } }
		public static Touch GetTouch(int index) { return Player.s_touches[index]; }
	}
}

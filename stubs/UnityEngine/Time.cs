// Stands in for UnityEngine.Time: the player's fixed frame step and the time since the start (or Player.Reset).
using UnityEngine.Hosting;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Player.FrameTime; } }
		public static float time { get { return (float)(Player.s_frame * (double)Player.FrameTime); } }
	}
}

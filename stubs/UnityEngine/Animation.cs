// Stands in for UnityEngine.Animation, AnimationState, AnimationClip and WrapMode: a GameObject's named clips and
// which one is playing. Nothing moves; a clip plays for its length (1 s unless set), or until stopped if it loops.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
	}

	public sealed class AnimationState
	{
		internal AnimationClip m_clip;

		public string name { get { return m_clip.name; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float normalizedTime { get; set; }
	}

	public sealed class Animation : Behaviour
	{
		List<AnimationState> m_states = new List<AnimationState>();
		AnimationState m_playing;
		float m_playEnd;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_states)
					if (s.name == name) return s;
				return null;
			}
		}

		public bool isPlaying
		{
			get { return m_playing != null && (m_playing.wrapMode == WrapMode.Loop || Time.time < m_playEnd); }
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			m_playing = this[animation];
			if (m_playing == null) return false;
			m_playEnd = Time.time + m_playing.m_clip.length;
			return true;
		}

		public void Stop() { m_playing = null; }

		public void Sample() { }

		// a clip of the prefab (the first one is the default clip)
		internal void AddClip(AnimationClip c)
		{
			m_states.Add(new AnimationState { m_clip = c });
			if (clip == null) clip = c;
		}

		internal override Component Clone(GameObject owner)
		{
			Animation a = (Animation)base.Clone(owner);
			a.m_states = new List<AnimationState>();
			foreach (AnimationState s in m_states)
				a.m_states.Add(new AnimationState { m_clip = s.m_clip, wrapMode = s.wrapMode, enabled = s.enabled, normalizedTime = s.normalizedTime });
			a.m_playing = null;
			return a;
		}
	}
}

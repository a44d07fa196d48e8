// Stands in for UnityEngine.Coroutine, WaitForSeconds and AsyncOperation: what a coroutine may
// yield. A Coroutine is one running routine; the player resumes it when what it yielded is over.
using System.Collections;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class AsyncOperation { }

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour m_owner;
		readonly IEnumerator m_routine;
		internal bool m_done;
		Coroutine m_waitFor;    // a yielded Coroutine or nested IEnumerator
		double m_resumeTime;    // WaitForSeconds
		int m_resumeFrame;      // null and everything else: the next frame

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		// runs the routine to its next yield and notes what it waits for
		internal void Advance()
		{
			if (!m_routine.MoveNext()) { m_done = true; return; }
			object y = m_routine.Current;
			m_waitFor = null;
			m_resumeTime = 0;
			// An AsyncOperation also resumes next frame; Unity waits for it to finish.
			m_resumeFrame = Player.s_frame + 1;
			if (y is WaitForSeconds) m_resumeTime = Player.s_frame * (double)Player.FrameTime + ((WaitForSeconds)y).m_seconds;
			else if (y is Coroutine) m_waitFor = (Coroutine)y;
			else if (y is IEnumerator) m_waitFor = m_owner.StartCoroutine((IEnumerator)y);
		}

		// one frame's turn: false once the routine is over or its behaviour gone
		internal bool Tick()
		{
			if (m_owner == null || !m_owner.gameObject.activeInHierarchy) m_done = true;
			if (m_done) return false;
			bool ready = m_waitFor != null ? m_waitFor.m_done
				: Player.s_frame >= m_resumeFrame && Player.s_frame * (double)Player.FrameTime >= m_resumeTime - 1e-4;
			if (ready) Advance();
			return !m_done;
		}
	}
}

// Stands in for UnityEngine.LineRenderer: a line through points; keeps the points, widths and space, draws nothing.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		internal Vector3[] m_positions = { Vector3.zero, Vector3.forward };
		internal float m_startWidth = 1f, m_endWidth = 1f;

		public bool useWorldSpace { get; set; } = true;

		public void SetVertexCount(int count) { System.Array.Resize(ref m_positions, count); }

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < m_positions.Length) m_positions[index] = position;
		}

		public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }

		// world-space box around the points
		public override Bounds bounds { get { return WorldBounds(m_positions, !useWorldSpace); } }

		internal override Component Clone(GameObject owner)
		{
			LineRenderer r = (LineRenderer)base.Clone(owner);
			r.m_positions = (Vector3[])m_positions.Clone();
			return r;
		}
	}
}

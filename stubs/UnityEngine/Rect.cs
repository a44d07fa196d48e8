// Stands in for UnityEngine.Rect: x, y (the minimum corner), width, height.
namespace UnityEngine
{
	public struct Rect
	{
		float m_x, m_y, m_width, m_height;

		public Rect(float left, float top, float width, float height) { m_x = left; m_y = top; m_width = width; m_height = height; }

		/// <summary>
		/// Read-only here. Unity lets x and y be set.
		/// </summary>
		public float x { get { return m_x; } }
		public float y { get { return m_y; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		// the minimum edges are inside, the maximum edges outside
		public bool Contains(Vector2 point) { return point.x >= m_x && point.x < m_x + m_width && point.y >= m_y && point.y < m_y + m_height; }
		public bool Contains(Vector3 point) { return Contains((Vector2)point); }

		public override string ToString()
		{
			return "(x:" + m_x.ToString("F2") + ", y:" + m_y.ToString("F2") + ", width:" + m_width.ToString("F2") + ", height:" + m_height.ToString("F2") + ")";
		}
	}
}

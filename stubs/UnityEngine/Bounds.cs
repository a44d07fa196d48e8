// Stands in for UnityEngine.Bounds: an axis-aligned box (center, extents = half size).
namespace UnityEngine
{
	/// <summary>
	/// Keeps a box as center and half-size extents, and derives size, min and max from them; unlike
	/// Unity's Bounds, these properties cannot be set.
	/// </summary>
	public struct Bounds
	{
		Vector3 m_center, m_extents;

		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		public Vector3 center { get { return m_center; } }
		public Vector3 extents { get { return m_extents; } }
		public Vector3 size { get { return m_extents * 2f; } }
		public Vector3 min { get { return m_center - m_extents; } }
		public Vector3 max { get { return m_center + m_extents; } }

		public void Encapsulate(Bounds bounds)
		{
			Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
			lo = new Vector3(System.Math.Min(lo.x, blo.x), System.Math.Min(lo.y, blo.y), System.Math.Min(lo.z, blo.z));
			hi = new Vector3(System.Math.Max(hi.x, bhi.x), System.Math.Max(hi.y, bhi.y), System.Math.Max(hi.z, bhi.z));
			m_center = (lo + hi) * 0.5f;
			m_extents = (hi - lo) * 0.5f;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}

		public override string ToString() { return "Center: " + m_center + ", Extents: " + m_extents; }
	}
}

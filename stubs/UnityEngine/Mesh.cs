// Stands in for UnityEngine.Mesh: vertices, uv and triangles; bounds follow the vertices.
namespace UnityEngine
{
	public class Mesh : Object
	{
		internal Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];
		Bounds m_bounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_triangles.Clone(); }
			set { m_triangles = (int[])value.Clone(); }
		}

		public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { m_bounds = new Bounds(); return; }
			Vector3 lo = m_vertices[0], hi = m_vertices[0];
			foreach (Vector3 v in m_vertices)
			{
				lo = new Vector3(System.Math.Min(lo.x, v.x), System.Math.Min(lo.y, v.y), System.Math.Min(lo.z, v.z));
				hi = new Vector3(System.Math.Max(hi.x, v.x), System.Math.Max(hi.y, v.y), System.Math.Max(hi.z, v.z));
			}
			m_bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		internal Mesh Copy()
		{
			Mesh m = (Mesh)MemberwiseClone();
			m.m_vertices = (Vector3[])m_vertices.Clone();
			m.m_uv = (Vector2[])m_uv.Clone();
			m.m_triangles = (int[])m_triangles.Clone();
			return m;
		}
	}
}

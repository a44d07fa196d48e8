// Stands in for UnityEngine.Mesh: vertices, uv and triangles (a renderer takes its bounds from the vertices).
namespace UnityEngine
{
	public class Mesh : Object
	{
		internal Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = (Vector3[])value.Clone(); }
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

		/// <summary>
		/// This does nothing here; Unity's recomputes the bounds from the vertices.
		/// </summary>
		public void RecalculateBounds() { }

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

// Stands in for UnityEngine.MeshFilter: holds the mesh a renderer draws; `mesh` gives the filter its own copy on
// first access (an empty mesh when none), `sharedMesh` the mesh as assigned.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		Mesh m_mesh;
		bool m_ownMesh;

		public Mesh sharedMesh { get { return m_mesh; } }

		public Mesh mesh
		{
			get
			{
				if (!m_ownMesh)
				{
					m_mesh = m_mesh != null ? m_mesh.Copy() : new Mesh();
					m_ownMesh = true;
				}
				return m_mesh;
			}
			set { m_mesh = value; m_ownMesh = true; }
		}

		internal override Component Clone(GameObject owner)
		{
			MeshFilter f = (MeshFilter)base.Clone(owner);
			f.m_ownMesh = false;
			return f;
		}
	}
}

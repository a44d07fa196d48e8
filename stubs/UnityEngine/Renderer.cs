// Stands in for UnityEngine.Renderer: draws its GameObject's mesh with a material. Nothing is drawn; it keeps the
// enabled flag, the material (own copy on first `material` access, as Unity) and gives the world bounds of the mesh.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_material;
		bool m_ownMaterial;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_material; }
			set { m_material = value; m_ownMaterial = false; }
		}

		public Material material
		{
			get
			{
				if (!m_ownMaterial)
				{
					m_material = m_material != null ? new Material(m_material) : new Material(Shader.Find("Diffuse"));
					m_ownMaterial = true;
				}
				return m_material;
			}
			set { sharedMaterial = value; }
		}

		// world-space box around the mesh vertices
		public virtual Bounds bounds
		{
			get
			{
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				return mesh != null ? WorldBounds(mesh.m_vertices, true) : new Bounds(transform.position, Vector3.zero);
			}
		}

		internal Bounds WorldBounds(Vector3[] points, bool local)
		{
			if (points.Length == 0) return new Bounds(transform.position, Vector3.zero);
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			foreach (Vector3 p in points)
			{
				Vector3 w = local ? transform.TransformPoint(p) : p;
				lo = new Vector3(System.Math.Min(lo.x, w.x), System.Math.Min(lo.y, w.y), System.Math.Min(lo.z, w.z));
				hi = new Vector3(System.Math.Max(hi.x, w.x), System.Math.Max(hi.y, w.y), System.Math.Max(hi.z, w.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		// a copy makes its own material instance again on first access
		internal override Component Clone(GameObject owner)
		{
			Renderer r = (Renderer)base.Clone(owner);
			r.m_ownMaterial = false;
			return r;
		}
	}
}

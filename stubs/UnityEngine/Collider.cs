// Stands in for UnityEngine.Collider and MeshCollider: what Physics.Raycast hits. Its world bounds are those of
// the renderer on the same GameObject (the mesh's box), or a point at the object's position without one.
namespace UnityEngine
{
	public class Collider : Component
	{
		public Bounds bounds
		{
			get
			{
				// Unity takes collider bounds from the collider's own shape instead.
				Renderer r = gameObject.renderer;
				return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshCollider : Collider { }
}

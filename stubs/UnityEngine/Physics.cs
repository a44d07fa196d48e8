// Stands in for UnityEngine.Physics, Ray and RaycastHit: a ray cast hits the nearest collider's world
// bounds (a slab test against the box; no meshes, no rigid bodies).
using System;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_origin, m_direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 origin { get { return m_origin; } }
		public Vector3 direction { get { return m_direction; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach (GameObject go in Player.s_objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					Collider col = c as Collider;
					float d;
					if (col == null || !Slab(ray, col.bounds, out d) || d > best) continue;
					best = d;
					hitInfo.collider = col;
				}
			}
			return hitInfo.collider != null;
		}

		// distance along the ray to where it enters the box (0 when it starts inside); false when it misses
		static bool Slab(Ray ray, Bounds b, out float enter)
		{
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] c = { b.center.x, b.center.y, b.center.z }, e = { b.extents.x, b.extents.y, b.extents.z };
			float tmin = 0f, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float lo = c[i] - e[i], hi = c[i] + e[i];
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo || o[i] > hi) { enter = 0f; return false; }
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			enter = tmin;
			return tmin <= tmax;
		}
	}
}

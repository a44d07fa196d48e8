// Stands in for UnityEngine.Transform: position, rotation and scale of a GameObject, local to its parent and
// composed into world values; the hierarchy of children. Re-parenting keeps the world pose, as Unity does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;
		Vector3 m_euler;        // localEulerAngles as last set (Unity gives back the triple it was given)
		bool m_eulerSet;

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; m_eulerSet = false; }
		}

		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 localEulerAngles
		{
			get { return m_eulerSet ? m_euler : m_localRotation.eulerAngles; }
			set { m_euler = value; m_eulerSet = true; m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// Multiplies the scales down the parent chain axis by axis and ignores every rotation,
			// whereas Unity derives lossyScale from the world matrix, so under a rotated parent
			// with non-uniform scale the two can differ.
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Transform p = value == null ? null : value;
				for (Transform t = p; t != null; t = t.m_parent)
					if (t == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				SetParentRaw(p);
				position = pos;
				rotation = rot;
				m_localScale = p == null ? scale : Divide(scale, p.lossyScale);
			}
		}

		public int childCount { get { return m_children.Count; } }

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.m_children)
					if (child.name == part) { found = child; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public void DetachChildren()
		{
			foreach (Transform child in m_children.ToArray())
				child.parent = null;
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			if (m_parent != null) position = m_parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_localRotation) * (position - m_localPosition), m_localScale);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		internal void SetParentRaw(Transform p)
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
		}

		internal void CopyLocal(Transform from)
		{
			m_localPosition = from.m_localPosition;
			m_localRotation = from.m_localRotation;
			m_localScale = from.m_localScale;
			m_euler = from.m_euler;
			m_eulerSet = from.m_eulerSet;
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}
}

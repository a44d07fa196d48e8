// Stands in for UnityEngine.Object: the base of every engine object. A destroyed object compares equal to null
// and converts to false while C# references to it remain; Instantiate deep-copies, Destroy/DestroyImmediate destroy.
using System.Runtime.CompilerServices;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return original.CloneObject(); }

		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Player.DestroyLater(obj, t); }

		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }

		// what Destroy does to this object (GameObjects and components override it)
		internal virtual void DestroyNow() { m_destroyed = true; }

		// what Instantiate makes of this object (assets: a shallow copy)
		internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }
	}
}

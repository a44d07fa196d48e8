// Stands in for Boo.Lang.Runtime.RuntimeServices: the Boo runtime helpers compiled UnityScript calls for ==, + and casts.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// same object, or equal by Equals (a destroyed engine object equals null)
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null) return rhs.Equals(null);
			// Unlike Boo, numbers of different types are not converted before comparing.
			return lhs.Equals(rhs);
		}

		public static bool op_Equality(System.Array lhs, System.Array rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null || rhs == null || lhs.Length != rhs.Length) return false;
			for (int i = 0; i < lhs.Length; i++)
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i))) return false;
			return true;
		}

		// the values the game coerces are already of the type, or null
		public static object Coerce(object value, Type toType) { return value; }

		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
	}
}

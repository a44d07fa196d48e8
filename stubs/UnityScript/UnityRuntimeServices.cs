// Stands in for UnityScript.Lang.UnityRuntimeServices: the helpers compiled UnityScript `for (x in y)` loops call.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		public static IEnumerator GetEnumerator(object obj) { return ((IEnumerable)obj).GetEnumerator(); }

		// writes a loop variable back into the collection: nothing to do for the collections the game walks
		public static void Update(IEnumerator e, object newValue) { }
	}
}

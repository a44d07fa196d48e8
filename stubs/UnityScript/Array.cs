// Stands in for UnityScript.Lang.Array: UnityScript's untyped, growable list of objects (nulls included).
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> m_items = new List<object>();

		public Array() { }

		// `length` nulls
		public Array(int length) { for (int i = 0; i < length; i++) m_items.Add(null); }

		public Array(IEnumerable collection) { foreach (object o in collection) m_items.Add(o); }

		public int length { get { return m_items.Count; } }

		public int Count { get { return m_items.Count; } }

		public object this[int index] { get { return m_items[index]; } set { m_items[index] = value; } }

		public int Push(object value) { m_items.Add(value); return m_items.Count; }

		public void Clear() { m_items.Clear(); }

		public void RemoveAt(int index) { m_items.RemoveAt(index); }

		public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
	}
}

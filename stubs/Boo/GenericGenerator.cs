// Stands in for Boo.Lang.GenericGenerator<T>: the base of the generator classes the UnityScript compiler emitted.
// GetEnumerator is virtual (not abstract): some decompiled generators lack it; none is ever run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public virtual IEnumerator<T> GetEnumerator() { throw new NotSupportedException(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}

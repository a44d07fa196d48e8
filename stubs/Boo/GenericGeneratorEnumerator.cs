// Stands in for Boo.Lang.GenericGeneratorEnumerator<T>: the state machine base of those generators (_state, Yield,
// YieldDefault). MoveNext is virtual (not abstract): one decompiled enumerator lacks it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;
		protected int _state;

		public T Current { get { return _current; } }

		object IEnumerator.Current { get { return _current; } }

		public virtual bool MoveNext() { return false; }

		public void Reset() { throw new NotSupportedException(); }

		public virtual void Dispose() { }

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}

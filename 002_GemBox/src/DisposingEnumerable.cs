/*
 * Wraps a sequence of disposable items so that each item is disposed once the enumerator moves
 * past it, is reset, or is disposed. Callers must not keep an item after calling MoveNext again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal struct DisposingEnumerable<T> : IEnumerable<T>, IEnumerable where T : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IEnumerable<T> source;

	public DisposingEnumerable(IEnumerable<T> source)
	{
		this.source = source;
	}

	/// <summary>
	/// Both GetEnumerator methods return the struct enumerator boxed as an interface, so its
	/// hasCurrent flag lives in that one box.
	/// </summary>
	public IEnumerator<T> GetEnumerator()
	{
		return new DisposingEnumerator(source.GetEnumerator());
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new DisposingEnumerator(source.GetEnumerator());
	}

	private struct DisposingEnumerator : IEnumerator<T>, IEnumerator, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IEnumerator<T> inner;

		/// <summary>
		/// True only while the inner enumerator sits on an item. This makes DisposeCurrent dispose
		/// each item once and never read Current before the first MoveNext or after the end.
		/// </summary>
		private bool hasCurrent;

		public DisposingEnumerator(IEnumerator<T> inner)
		{
			this.inner = inner;
			this.hasCurrent = false;
		}

		public object Current
		{
			get
			{
				return inner.Current;
			}
		}

		T IEnumerator<T>.Current
		{
			get
			{
				return inner.Current;
			}
		}

		public void Dispose()
		{
			DisposeCurrent();
			inner.Dispose();
		}

		public bool MoveNext()
		{
			DisposeCurrent();
			hasCurrent = inner.MoveNext();
			return hasCurrent;
		}

		public void Reset()
		{
			DisposeCurrent();
			inner.Reset();
		}

		/// <summary>
		/// inner.Current is read only while the inner enumerator is positioned on an item. A null
		/// item is skipped.
		/// </summary>
		private void DisposeCurrent()
		{
			if (!hasCurrent)
			{
				return;
			}
			hasCurrent = false;
			T current = inner.Current;
			if (current != null)
			{
				current.Dispose();
			}
		}
	}
}

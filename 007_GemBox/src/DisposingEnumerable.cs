/*
 * Wraps a sequence of disposable items so that each item is disposed as soon as the enumerator
 * moves past it, resets or is itself disposed. Every GetEnumerator call hands out a new
 * DisposingEnumerator over a fresh base enumerator. Callers must not keep an item after advancing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal struct DisposingEnumerable<T> : IEnumerable<T> where T : IDisposable
{
	public DisposingEnumerable(IEnumerable<T> source)
		=> this.source = source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IEnumerable<T> source;

	public IEnumerator<T> GetEnumerator()
		=> new DisposingEnumerator(this.source.GetEnumerator());

	IEnumerator IEnumerable.GetEnumerator()
		=> new DisposingEnumerator(this.source.GetEnumerator());

	private struct DisposingEnumerator : IEnumerator<T>
	{
		public DisposingEnumerator(IEnumerator<T> baseEnumerator)
			=> this.baseEnumerator = baseEnumerator;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IEnumerator<T> baseEnumerator;

		/// <summary>
		/// True only while the base enumerator sits on an item; DisposeCurrent clears it before
		/// disposing, so an item is disposed once and nothing is read before the first MoveNext.
		/// </summary>
		private bool hasCurrent;

		public object Current
			=> this.baseEnumerator.Current;

		T IEnumerator<T>.Current
			=> this.baseEnumerator.Current;

		public void Dispose()
		{
			this.DisposeCurrent();
			this.baseEnumerator.Dispose();
		}

		public bool MoveNext()
		{
			// The current item is disposed before advancing; Current is read only while the base
			// enumerator is positioned on an item.
			this.DisposeCurrent();
			return this.hasCurrent = this.baseEnumerator.MoveNext();
		}

		public void Reset()
		{
			this.DisposeCurrent();
			this.baseEnumerator.Reset();
		}

		private void DisposeCurrent()
		{
			if (this.hasCurrent)
			{
				this.hasCurrent = false;
				// Null items are skipped by the conditional call.
				this.baseEnumerator.Current?.Dispose();
			}
		}
	}
}

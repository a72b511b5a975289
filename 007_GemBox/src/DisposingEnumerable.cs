using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Wraps a sequence so each item is disposed once the enumerator moves past it, resets, or is
/// disposed; callers must not keep an item after moving on.
/// </summary>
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

		public object Current
			=> this.baseEnumerator.Current;

		T IEnumerator<T>.Current
			=> this.baseEnumerator.Current;

		public void Dispose()
		{
			this.baseEnumerator.Current?.Dispose();
			this.baseEnumerator.Dispose();
		}

		public bool MoveNext()
		{
			// The current item is disposed before advancing; Current is read first, which some
			// enumerators do not allow before the first MoveNext.
			this.baseEnumerator.Current?.Dispose();
			return this.baseEnumerator.MoveNext();
		}

		public void Reset()
		{
			this.baseEnumerator.Current?.Dispose();
			this.baseEnumerator.Reset();
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

#pragma warning disable 1591

/// <summary>
/// Disposes every element as the enumeration moves past it; callers must not keep elements after
/// advancing.
/// </summary>
internal struct DisposingEnumerable<T>(IEnumerable<T> originalEnumerable) : IEnumerable<T> where T : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerable<T> source = originalEnumerable;

    public IEnumerator<T> GetEnumerator() =>
        new DisposingEnumerator(source.GetEnumerator());

    IEnumerator IEnumerable.GetEnumerator() =>
        new DisposingEnumerator(source.GetEnumerator());

    private readonly struct DisposingEnumerator(IEnumerator<T> originalEnumerator) : IEnumerator<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEnumerator<T> inner = originalEnumerator;

        public object Current => inner.Current;

        T IEnumerator<T>.Current => inner.Current;

        /// <summary>
        /// Disposes the current element before the inner enumerator is disposed.
        /// </summary>
        public void Dispose()
        {
            inner.Current?.Dispose();
            inner.Dispose();
        }

        public bool MoveNext()
        {
            // Disposes the element being left; before the first MoveNext, Current may be default,
            // which the null check covers.
            inner.Current?.Dispose();
            return inner.MoveNext();
        }

        public void Reset()
        {
            inner.Current?.Dispose();
            inner.Reset();
        }
    }
}

#pragma warning restore 1591

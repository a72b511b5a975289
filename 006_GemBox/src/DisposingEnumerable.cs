/*
 * Wraps a sequence of disposable items so that each item is disposed once enumeration moves past
 * it, resets, or ends. The enumerator uses hasCurrent to track whether the inner enumerator sits
 * on an element. DisposeCurrent clears that flag before disposing, so a repeated call does
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

#pragma warning disable 1591

internal struct DisposingEnumerable<T>(IEnumerable<T> originalEnumerable) : IEnumerable<T> where T : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerable<T> source = originalEnumerable;

    public IEnumerator<T> GetEnumerator() =>
        new DisposingEnumerator(source.GetEnumerator());

    IEnumerator IEnumerable.GetEnumerator() =>
        new DisposingEnumerator(source.GetEnumerator());

    private struct DisposingEnumerator(IEnumerator<T> originalEnumerator) : IEnumerator<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEnumerator<T> inner = originalEnumerator;

        /// <summary>
        /// Set by each MoveNext to its result. This keeps DisposeCurrent from touching Current
        /// before the first element or after the end.
        /// </summary>
        private bool hasCurrent;

        public object Current => inner.Current;

        T IEnumerator<T>.Current => inner.Current;

        public void Dispose()
        {
            DisposeCurrent();
            // The current element is disposed before the inner enumerator, while Current can still
            // be read.
            inner.Dispose();
        }

        public bool MoveNext()
        {
            // Disposes the element being left; Current is read only while the inner enumerator
            // is positioned on an element.
            DisposeCurrent();
            return hasCurrent = inner.MoveNext();
        }

        public void Reset()
        {
            DisposeCurrent();
            inner.Reset();
        }

        private void DisposeCurrent()
        {
            if (hasCurrent)
            {
                hasCurrent = false;
                // Null elements are not disposed.
                inner.Current?.Dispose();
            }
        }
    }
}

#pragma warning restore 1591

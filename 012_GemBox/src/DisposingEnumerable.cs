/*
 * Wraps a sequence of disposable items so that each item is disposed as soon as enumeration moves
 * past it, resets, or the enumerator is disposed. The hasCurrent flag records whether the inner
 * enumerator sits on an element, so the disposal step reads Current only after a MoveNext that
 * returned true. Callers must not keep an item past the next MoveNext, because by then it has been
 * disposed.
 */
using System.Collections.Generic;
using System.Diagnostics;
internal struct DisposingEnumerable<T> : System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable where T : System.IDisposable
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private readonly System.Collections.Generic.IEnumerable<T> source;
public DisposingEnumerable(System.Collections.Generic.IEnumerable<T> sequence)
{
source = sequence;
}
public System.Collections.Generic.IEnumerator<T> GetEnumerator()
{
return new DisposingEnumerable<T>.DisposingEnumerator(source.GetEnumerator());
}
System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
{
return new DisposingEnumerable<T>.DisposingEnumerator(source.GetEnumerator());
}
private struct DisposingEnumerator : System.Collections.Generic.IEnumerator<T>, System.Collections.IEnumerator, System.IDisposable
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private readonly System.Collections.Generic.IEnumerator<T> inner;
private bool hasCurrent;
public DisposingEnumerator(System.Collections.Generic.IEnumerator<T> enumerator)
{
inner = enumerator;
}
public object Current
{
get
{
return inner.Current;
}
}
T System.Collections.Generic.IEnumerator<T>.Current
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
// After the last element MoveNext returns false, which clears the flag, so a later Dispose or
// Reset disposes nothing more.
return hasCurrent = inner.MoveNext();
}
public void Reset()
{
DisposeCurrent();
inner.Reset();
}
/// <summary>
/// inner.Current is read only while the inner enumerator is positioned on an element.
/// </summary>
private void DisposeCurrent()
{
if (!hasCurrent)
{
return;
}
// The flag is cleared before Dispose runs, so if that Dispose throws, a later call does not
// dispose the same item again.
hasCurrent = false;
T current = inner.Current;
if (current == null)
{
}
else
{
current.Dispose();
}
}
}
}

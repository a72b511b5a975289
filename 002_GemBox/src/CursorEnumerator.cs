/*
 * Walks the current element's attributes: MoveNext advances the reader, Current wraps it in a new
 * Handle, and Dispose or Reset return it to the element.
 */
using System.Collections;
using System.Collections.Generic;

internal struct CursorEnumerator : IEnumerator<Handle>
{
    readonly XmlPeekReader reader;

    internal CursorEnumerator(XmlPeekReader reader)
        => this.reader = reader;

    public Handle Current => new Handle(reader);

    public bool MoveNext() => reader.NextAttribute();

    public void Dispose() => reader.ReturnToElement();
    public void Reset() => reader.ReturnToElement();

    object IEnumerator.Current => Current;
}

/*
 * Exposes the elements read through an XmlReaderWrapper as an enumerable; each enumeration starts
 * a fresh ElementEnumerator over the same owner, and both interface paths go through
 * CreateEnumerator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal struct ContentEnumerable : IEnumerable<Element3>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly XmlReaderWrapper owner;

    internal ContentEnumerable(XmlReaderWrapper owner)
    {
        this.owner = owner;
    }
    public ElementEnumerator CreateEnumerator()
    {
        return new ElementEnumerator(this.owner);
    }
    IEnumerator<Element3> IEnumerable<Element3>.GetEnumerator()
    {
        return this.CreateEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.CreateEnumerator();
    }
}

/*
 * Pairs a base URI with a sequence of FontBase items; enumeration forwards to the stored sequence,
 * so it reflects that sequence each time it is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class UriItemCollection : IEnumerable<FontBase>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerable<FontBase> items;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Uri baseUri;

    internal UriItemCollection(Uri baseUri, IEnumerable<FontBase> items)
    {
        this.baseUri = baseUri;
        this.items = items;
    }

    internal Uri GetBaseUri()
    {
        return this.baseUri;
    }

    public IEnumerator<FontBase> GetEnumerator()
    {
        // A null items sequence makes this throw NullReferenceException, since the constructor
        // stores items as given.
        return this.items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable) this.items).GetEnumerator();
    }
}

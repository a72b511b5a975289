/*
 * Holds a version, a header identifier, crypto-provider entries, page references and a byte array,
 * all set once in the constructor and returned unchanged by the getters.
 */
using System.Collections.Generic;

#nullable disable
#pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
#pragma warning disable CS8602 // Dereference of a possibly null reference.

internal sealed class ParseResult
{
    private readonly int _version;
    private readonly ObjectIdentifier _header;
    private readonly IList<ICryptoProvider> _entries;
    private readonly IList<PageReference> _resources;
    private readonly byte[] _data;

    internal ParseResult(int version, ObjectIdentifier header, ICryptoProvider[] entries, PageReference[] resources, byte[] data)
    {
        _version = version;
        _header = header;
        // The arrays are kept by reference, not copied, so later writes by the caller show through
        // GetEntries and GetResources, and the returned lists are fixed-size arrays.
        _entries = entries;
        _resources = resources;
        _data = data;
    }

    public int GetVersion()
    {
        return _version;
    }

    public ObjectIdentifier GetHeader()
    {
        return _header;
    }

    public IList<ICryptoProvider> GetEntries()
    {
        return _entries;
    }

    public IList<PageReference> GetResources()
    {
        return _resources;
    }

    internal byte[] GetData()
    {
        return _data;
    }
}

/*
 * Holds an algorithm identifier string together with its raw parameter bytes. ToOid prefers the
 * Oid known to BinaryText.ContentTypes and otherwise builds one whose value and friendly name are
 * both the raw string, and ToString formats that Oid through OidMap.
 */
using System.Diagnostics;
using System.Security.Cryptography;

#nullable disable
internal readonly struct AlgorithmIdentifier2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _Oid;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] _Parameters;

    internal AlgorithmIdentifier2(string oid, byte[] parameters)
    {
        this._Oid = oid;
        this._Parameters = parameters;
    }

    public Oid ToOid()
    {
        return BinaryText.ContentTypes.GetOidByCode(this._Oid) ?? new Oid(this._Oid, this._Oid);
    }

    public byte[] GetParameters()
    {
        return this._Parameters;
    }

    public override string ToString()
    {
        return OidMap.FormatOid(this.ToOid());
    }
}
#nullable restore

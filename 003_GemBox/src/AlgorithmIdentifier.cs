/*
 * Holds an object identifier string with its raw parameter bytes, and exposes them as a resolved
 * Oid and a text description.
 */
using System.Diagnostics;
using System.Security.Cryptography;

internal readonly struct AlgorithmIdentifier
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string oidValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] parameters;

    internal AlgorithmIdentifier(string oidValue, byte[] parameters)
    {
        this.oidValue = oidValue;
        this.parameters = parameters;
    }

    public Oid GetOid()
    {
        // A null identifier gives a null Oid without any catalog lookup.
        if (oidValue == null)
            return null;

        // An identifier the catalog doesn't know gets a new Oid whose friendly name repeats the
        // value.
        return OidCatalog.Instance.FindByValue(oidValue) ?? new Oid(oidValue, oidValue);
    }

    /// <summary>
    /// Returns the stored array reference, so callers share it with this struct.
    /// </summary>
    public byte[] GetParameters()
        => parameters;

    public override string ToString()
        => LookupBuilder.Describe(GetOid());
}

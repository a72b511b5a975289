/*
 * Wraps the encoded bytes of an X.500 distinguished name and decodes them on demand through
 * X500DistinguishedName. Equality and the cached hash both come from the raw bytes, so two
 * instances with identical encodings are interchangeable as dictionary keys.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

internal sealed class CertificateName : IEquatable<CertificateName>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] rawData;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string name;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int? hashCode;

    public CertificateName(byte[] rawData)
    {
        this.rawData = rawData;
    }

    public int GetByteCount() => rawData.Length;

    public string GetName()
    {
        // The name is decoded once and cached, and later calls reuse the string.
        if (name == null)
            name = new X500DistinguishedName(rawData).Name;

        return name;
    }

    public string GetValueOf(string key)
    {
        if (string.IsNullOrEmpty(key))
            return GetName();

        // Format(true) puts each RDN on its own line. The first line that starts with key plus '='
        // supplies the text after the '=': key CN on the line CN=Root gives Root. When no line
        // matches, the result is null.
        return new X500DistinguishedName(rawData).Format(true)
            .Split(Delimiters.NewlineChars, StringSplitOptions.RemoveEmptyEntries)
            .FirstOrDefault(l => l.StartsWith(key + "=", StringComparison.Ordinal))?.Substring(key.Length + 1);
    }

    public bool Equals(CertificateName other)
    {
        if (other == null)
            return false;

        return ByteArrays.ArraysEqual(rawData, other.rawData);
    }

    public override bool Equals(object obj) => obj is CertificateName other && Equals(other);

    public override int GetHashCode()
    {
        // The hash is cached on first call, which assumes the byte array is not changed
        // afterwards.
        if (!hashCode.HasValue)
            hashCode = ByteArrays.ComputeHash(rawData, 0, rawData.Length);

        return hashCode.GetValueOrDefault();
    }

    public override string ToString() => GetName();
}

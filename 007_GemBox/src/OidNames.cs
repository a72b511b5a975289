/*
 * Maps a hash algorithm OID to an algorithm name by comparing its dotted value with four pooled
 * strings. Any other OID throws NotSupportedException. The name-based entry point first turns a
 * name into an OID through HashAlgorithms.OidMap and then runs the same mapping.
 */
using System;
using System.Security.Cryptography;

internal static class OidNames
{
    public static string GetAlgorithmName(Oid oid)
    {
        string value = oid.Value;
        if (value == StringPool.GetString(-1530270694))
        {
            return StringPool.GetString(-1530266150);
        }
        if (value == StringPool.GetString(-1530270682))
        {
            return StringPool.GetString(-1530267121);
        }
        if (value == StringPool.GetString(-1530270645))
        {
            return StringPool.GetString(-1530267075);
        }
        if (value == StringPool.GetString(-1530270616))
        {
            return StringPool.GetString(-1530267031);
        }
        throw new NotSupportedException("The '" + oid.Value + "' hash Object Identifier is not supported.");
    }

    public static string GetAlgorithmNameFromValue(string value)
    {
        return GetAlgorithmName(HashAlgorithms.OidMap.GetOidByName(value));
    }
}

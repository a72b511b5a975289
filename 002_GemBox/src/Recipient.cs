/*
 * Holds an object identifier string and a list of encoded byte values, either passed in directly
 * or produced by encoding one value with a CryptoProvider. Values are decoded back through the
 * provider on request, the identifier resolves to an Oid through a name table, and equality
 * compares the identifier and every byte of every value.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

internal readonly struct Recipient : IEquatable<Recipient>
{
    private readonly string _oid;
    private readonly IList<byte[]> _values;

    public Recipient(string oid, byte[][] values)
    {
        _oid = oid;
        _values = values;
    }

    public Recipient(string oid, object value, CryptoProvider provider)
        : this(oid, new byte[][] { provider.Encode(value, true) })
    {
    }

    /// <summary>
    /// A null identifier gives null. When the table has no match, the result is an Oid whose value
    /// and friendly name are both the identifier string.
    /// </summary>
    public Oid GetOid()
    {
        if (_oid == null)
        {
            return null;
        }

        return LookupTables.NameTable.GetOidByCode(_oid) ?? new Oid(_oid, _oid);
    }

    public IList<byte[]> GetValues()
    {
        return _values;
    }

    /// <summary>
    /// The index must fall within the value list; the decode target type comes from T, and the
    /// result is cast to T.
    /// </summary>
    public T GetValue<T>(int index, CryptoProvider provider)
    {
        return (T)provider.Decode(GetValues()[index], typeof(T));
    }

    /// <summary>
    /// Identifiers are compared ordinally. Values are compared in order, first by length and then
    /// byte by byte, so the same arrays in a different order are unequal.
    /// </summary>
    public bool Equals(Recipient other)
    {
        if (_oid != other._oid)
        {
            return false;
        }

        if (GetValues().Count != other.GetValues().Count)
        {
            return false;
        }

        for (int i = 0; i < GetValues().Count; i++)
        {
            byte[] value = GetValues()[i];
            byte[] otherValue = other.GetValues()[i];

            if (value.Length != otherValue.Length)
            {
                return false;
            }

            for (int j = 0; j < value.Length; j++)
            {
                if (value[j] != otherValue[j])
                {
                    return false;
                }
            }
        }

        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj is Recipient other)
        {
            return Equals(other);
        }

        return false;
    }

    /// <summary>
    /// The hash uses only the identifier, which equal recipients always share.
    /// </summary>
    public override int GetHashCode()
    {
        return EqualityExtensions.GetSafeHashCode(_oid);
    }

    public override string ToString()
    {
        return OidMap.FormatOid(GetOid());
    }
}

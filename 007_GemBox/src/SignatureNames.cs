using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Ocsp;

#region SignatureNames

internal static class SignatureNames
{
    public static readonly OidMap Table;

    /// <summary>
    /// Hash names in a fixed order, and every resultIds list in LookupAlgorithm follows this order.
    /// </summary>
    private static readonly int[] HashNameIds =
    {
        -1530270705, -1530270694, -1530270682, -1530270645, -1530270616
    };

    static SignatureNames()
    {
        var map = new OidMap();
        map.Add(StringPool.GetString(-1530270325), StringPool.GetString(-1530268226));
        map.Add(StringPool.GetString(-1530270320), StringPool.GetString(-1530268219));
        map.Add(StringPool.GetString(-1530268178), StringPool.GetString(-1530268175));
        map.Add(StringPool.GetString(-1530271544), StringPool.GetString(-1530269181));
        map.Add(StringPool.GetString(-1530269140), StringPool.GetString(-1530269136));
        map.Add(StringPool.GetString(-1530269092), StringPool.GetString(-1530269088));
        map.Add(StringPool.GetString(-1530269044), StringPool.GetString(-1530269040));
        map.Add(StringPool.GetString(-1530268996), StringPool.GetString(-1530268988));
        map.Add(StringPool.GetString(-1530268976), StringPool.GetString(-1530268934));
        map.Add(StringPool.GetString(-1530268928), StringPool.GetString(-1530268886));
        map.Add(StringPool.GetString(-1530268880), StringPool.GetString(-1530268838));
        map.Add(StringPool.GetString(-1530268832), StringPool.GetString(-1530268792));
        map.Add(StringPool.GetString(-1530268774), StringPool.GetString(-1530268737));
        map.Add(StringPool.GetString(-1530268725), StringPool.GetString(-1530268696));
        map.Add(StringPool.GetString(-1530268684), StringPool.GetString(-1530269671));
        Table = map.Build();
    }

    public static string LookupAlgorithm(string keyAlgorithm, string hashAlgorithm, object padding)
    {
        if (keyAlgorithm == StringPool.GetString(-1530273755))
        {
            string paddingName = padding?.ToString();

            if (paddingName == StringPool.GetString(-1530273530))
            {
                return StringPool.GetString(-1530271544);
            }

            // A null padding is handled the same as the one accepted padding name. Any other
            // padding gives null.
            if (paddingName != StringPool.GetString(-1530268531) && paddingName != null)
            {
                return null;
            }

            return SelectByHash(hashAlgorithm, -1530270325, -1530268178, -1530269140, -1530269092, -1530269044);
        }

        if (keyAlgorithm == StringPool.GetString(-1530273726))
        {
            // The 0 in the first position leaves this key type without a result for the first hash
            // name.
            return SelectByHash(hashAlgorithm, 0, -1530268832, -1530268774, -1530268725, -1530268684);
        }

        if (keyAlgorithm == StringPool.GetString(-1530273668))
        {
            return SelectByHash(hashAlgorithm, -1530270320, -1530268996, -1530268976, -1530268928, -1530268880);
        }

        return null;
    }

    private static string SelectByHash(string hashAlgorithm, params int[] resultIds)
    {
        for (int i = 0; i < HashNameIds.Length; i++)
        {
            // resultIds runs parallel to HashNameIds and must have at least as many entries. A
            // zero entry means that hash has no algorithm for this key type.
            if (resultIds[i] != 0 && hashAlgorithm == StringPool.GetString(HashNameIds[i]))
            {
                return StringPool.GetString(resultIds[i]);
            }
        }

        return null;
    }
}

#endregion SignatureNames

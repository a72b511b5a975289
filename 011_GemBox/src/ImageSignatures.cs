using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using External.Wmf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;

internal static class ImageSignatures
{
    public static readonly Encoding TextEncoding = Encoding.ASCII;

    public static readonly IEnumerable<string> KnownNames = new string[1]
    {
        StringTable.GetString(-1060741049)
    };

    public static readonly IEnumerable<string> AliasNames = new string[1]
    {
        StringTable.GetString(-1060741033)
    };

    internal static ReadOnlySpan<byte> GifSignature()
    {
        return new byte[6]
        {
            71,
            73,
            70,
            56,
            57,
            97
        };
    }

    internal static ReadOnlySpan<byte> NetscapeSignature()
    {
        return new byte[11]
        {
            78,
            69,
            84,
            83,
            67,
            65,
            80,
            69,
            50,
            46,
            48
        };
    }

    internal static ReadOnlySpan<byte> XmpSignature()
    {
        return new byte[11]
        {
            88,
            77,
            80,
            32,
            68,
            97,
            116,
            97,
            88,
            77,
            80
        };
    }
}

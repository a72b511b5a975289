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

internal static class StringWriterExtensions
{
    public static void WriteAttribute(this StringWriter writer, string name, object value, bool quoted)
    {
        // A null value writes nothing at all, not even the name. An empty value still writes name=
        // followed by a line break.
        if (value == null)
        {
            return;
        }
        writer.Write(name);
        writer.Write('=');
        if (quoted)
        {
            writer.Write('"');
        }
        writer.Write(value);
        if (quoted)
        {
            writer.Write('"');
        }
        writer.WriteLine();
    }
}

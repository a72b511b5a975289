using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using floatP = System.Single;

internal static class ResourceExtensions
{

    public static byte[] ReadResourceBytes(this System.Reflection.Assembly assembly, string name)
    {
        Stream stream = assembly.GetManifestResourceStream(name);
        byte[] bytes = new byte[stream.Length];
        // Stream.Read may return fewer bytes than requested, so reading repeats until the buffer
        // is full. The buffer size comes from stream.Length, so the stream must report its length.
        for (int offset = 0; offset < bytes.Length;)
        {
            offset += stream.Read(bytes, offset, bytes.Length - offset);
        }
        return bytes;
    }
}

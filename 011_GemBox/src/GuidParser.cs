#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.

using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using GemBox.Presentation;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class GuidParser
{
    public static bool TryParseGuid(string input, IFormatProvider? provider, out Guid result)
        => Guid.TryParse(input, out result);
    public static bool TryParseGuidExact(ReadOnlySpan<char> input, ReadOnlySpan<char> format, out Guid result)
        => Guid.TryParseExact(input, format, out result);
    /// <summary>
    /// The span is copied to a string. provider is ignored, as in the string overload.
    /// </summary>
    public static bool TryParseGuidSpan(ReadOnlySpan<char> input, IFormatProvider? provider, out Guid result)
        => Guid.TryParse(input.ToString(), out result);
    public static bool TryParseGuidSpanOnly(ReadOnlySpan<char> input, out Guid result)
        => Guid.TryParse(input, out result);
}

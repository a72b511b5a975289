/*
 * Sbyte TryParse overloads over spans and UTF-8 bytes that turn the input into a string and call
 * sbyte.TryParse, using NumberStyles.Integer unless a style is passed.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class SByteParser
{
  public static bool TryParse(string? text, IFormatProvider? provider, out sbyte result)
  {
    return sbyte.TryParse(text, NumberStyles.Integer, provider, out result);
  }

  public static bool TryParse(ReadOnlySpan<byte> utf8Text, IFormatProvider? provider, out sbyte result)
  {
    // UTF-8 bytes are decoded first; an invalid sequence becomes a replacement character, which
    // then fails to parse.
    return sbyte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
  }

  public static bool TryParse(ReadOnlySpan<char> text, out sbyte result)
  {
    // Without a provider or style, sbyte.TryParse uses the current culture and
    // NumberStyles.Integer.
    return sbyte.TryParse(text.ToString(), out result);
  }

  public static bool TryParse(ReadOnlySpan<char> text, IFormatProvider? provider, out sbyte result)
  {
    return sbyte.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
  }

  public static bool TryParse(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider? provider, out sbyte result)
  {
    return sbyte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
  }

  public static bool TryParse(ReadOnlySpan<byte> utf8Text, out sbyte result)
  {
    // Results outside -128 to 127, such as 200, return false with result 0.
    return sbyte.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
  }

  public static bool TryParse(ReadOnlySpan<char> text, NumberStyles style, IFormatProvider? provider, out sbyte result)
  {
    return sbyte.TryParse(text.ToString(), style, provider, out result);
  }
}

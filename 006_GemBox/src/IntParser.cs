/// <summary>
/// Integer parsing overloads for text and UTF-8 bytes that all end in the string-based
/// int.TryParse. Char spans are turned into strings, and byte spans are copied to an array and
/// decoded as UTF-8, so each call allocates.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class IntParser
{
  public static bool TryParseInt(string text, System.IFormatProvider provider, out int result)
  {
    return int.TryParse(text, System.Globalization.NumberStyles.Integer, provider, out result);
  }

  /// <summary>
  /// Encoding.UTF8 replaces invalid byte sequences with replacement characters, so bad input makes
  /// the parse return false instead of throwing.
  /// </summary>
  public static bool TryParseInt(System.ReadOnlySpan<byte> utf8Text, System.IFormatProvider provider, out int result)
  {
    return int.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), System.Globalization.NumberStyles.Integer, provider, out result);
  }

  /// <summary>
  /// With no style or provider, int.TryParse uses NumberStyles.Integer and the current culture.
  /// </summary>
  public static bool TryParseInt(System.ReadOnlySpan<char> text, out int result)
  {
    return int.TryParse(text.ToString(), out result);
  }

  public static bool TryParseInt(System.ReadOnlySpan<char> text, System.IFormatProvider provider, out int result)
  {
    return int.TryParse(text.ToString(), System.Globalization.NumberStyles.Integer, provider, out result);
  }

  public static bool TryParseInt(System.ReadOnlySpan<byte> utf8Text, System.Globalization.NumberStyles styles, System.IFormatProvider provider, out int result)
  {
    return int.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), styles, provider, out result);
  }

  /// <summary>
  /// A null provider makes int.TryParse use the current culture, so this matches the char-span
  /// overload that takes no provider.
  /// </summary>
  public static bool TryParseInt(System.ReadOnlySpan<byte> utf8Text, out int result)
  {
    return int.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), System.Globalization.NumberStyles.Integer, null, out result);
  }

  public static bool TryParseInt(System.ReadOnlySpan<char> text, System.Globalization.NumberStyles styles, System.IFormatProvider provider, out int result)
  {
    return int.TryParse(text.ToString(), styles, provider, out result);
  }
}

/*
 * Wraps UInt16.TryParse for strings, char spans and UTF-8 byte spans. The byte overloads decode to
 * a string first, and the overloads without a style use NumberStyles.Integer.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using ByteArray = System.ReadOnlySpan<byte>;
using CharArray = System.ReadOnlySpan<char>;
using CsUshort = System.UInt16;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class UShortParser
{
   public static bool TryParse(string text, IFormatProvider provider, out CsUshort result)
   {
      return CsUshort.TryParse(text, NumberStyles.Integer, provider, out result);
   }

   public static bool TryParse(ByteArray utf8Text, IFormatProvider provider, out CsUshort result)
   {
      // The UTF-8 bytes are decoded into a new string before parsing, so every call allocates.
      return CsUshort.TryParse(Encoding.UTF8.GetString(utf8Text), NumberStyles.Integer, provider, out result);
   }

   public static bool TryParse(CharArray text, out CsUshort result)
   {
      // Relies on UInt16.TryParse's own defaults instead of passing a style or provider.
      return CsUshort.TryParse(text, out result);
   }

   public static bool TryParse(CharArray text, IFormatProvider provider, out CsUshort result)
   {
      return CsUshort.TryParse(text, NumberStyles.Integer, provider, out result);
   }

   public static bool TryParse(ByteArray utf8Text, NumberStyles style, IFormatProvider provider, out CsUshort result)
   {
      return CsUshort.TryParse(Encoding.UTF8.GetString(utf8Text), style, provider, out result);
   }

   public static bool TryParse(ByteArray utf8Text, out CsUshort result)
   {
      // A null provider makes the parse use the current culture's number format.
      return CsUshort.TryParse(Encoding.UTF8.GetString(utf8Text), NumberStyles.Integer, null, out result);
   }

   public static bool TryParse(CharArray text, NumberStyles style, IFormatProvider provider, out CsUshort result)
   {
      return CsUshort.TryParse(text, style, provider, out result);
   }
}

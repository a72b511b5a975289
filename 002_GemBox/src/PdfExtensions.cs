/*
 * Converts between PdfString or PdfStream objects and .NET values. Dates use a prefixed text form,
 * GUIDs use 16-byte strings and identifiers become bracketed text. Text is decoded according to a
 * leading byte-order mark. Dates are parsed by normalising the text and trying each DateFormats
 * entry, and they are written with the first entry. Long strings and existing streams become
 * FlateDecode streams.
 */
using System;
using System.Globalization;
using System.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

static class PdfExtensions
{
   static readonly string[] DateFormats = new[] { ResourceStrings.ResolveString(1898105810), ResourceStrings.ResolveString(1898105848), ResourceStrings.ResolveString(1898105828), ResourceStrings.ResolveString(1898104854), ResourceStrings.ResolveString(1898104838), ResourceStrings.ResolveString(1898104884) };
   static readonly char[] QuoteChars = new[] { '\'' };

   #region System.DateTimeOffset? <--> PdfObject converters

   public static DateTimeOffset? ToDateTimeOffset(this PdfString str) => str.TryParseDate(out var result) ? result : (DateTimeOffset?)null;

   public static bool TryParseDate(this PdfString str, out DateTimeOffset result)
   {
      // A null value, or one no longer than the two-character prefix, cannot carry a date.
      if (str == null || str.Length <= 2)
      {
         result = default(DateTimeOffset);
         return false;
      }

      // Check the date prefix.
      for (var i = 0; i < 2; i++)
         if (str[i] != ResourceStrings.ResolveString(1898104872)[i])
         {
            result = default(DateTimeOffset);
            return false;
         }

      // Once the prefix is removed, trailing quotes are trimmed and inner quotes become colons. A
      // text ending in the resource suffix loses its last 5 characters. AssumeUniversal treats a
      // text without an offset as UTC.
      var text = str.ToString(PdfEncoding.ASCII);
      // Remove the prefix.
      text = text.Substring(2);
      // Remove possibly trailing "'" characters.
      text = text.TrimEnd(QuoteChars);
      // Replace all "'" characters with ":" characters.
      text = text.Replace('\'', ':');
      if (text.EndsWith(ResourceStrings.ResolveString(1898104865), StringComparison.Ordinal))
         text = text.Substring(0, text.Length - 5);

      return DateTimeOffset.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal,
         out result);
   }

   public static PdfString ToPdfString(this DateTimeOffset? value) => value?.ToPdfString();

   /// <summary>
   /// Formats with DateFormats[0] and turns colons into quotes, the reverse of the parsing above,
   /// between the same prefix and a resource suffix.
   /// </summary>
   public static PdfString ToPdfString(this DateTimeOffset value) =>
      PdfString.Create(ResourceStrings.ResolveString(1898104872) +
         value.ToString(DateFormats[0], CultureInfo.InvariantCulture).Replace(':', '\'') + ResourceStrings.ResolveString(1898420869),
         PdfEncoding.ASCII, PdfStringForm.Literal);

   #endregion

   public static Guid ToGuid(this PdfString str)
   {
      if (str == null)
         return Guid.Empty;

      var buffer = str.__n004fb3ac266f947c471777a5();

      // Only exactly 16 bytes make a GUID; any other length gives Guid.Empty.
      return buffer.jgb() != 16 ? Guid.Empty : new Guid(buffer.jgg());
   }

   public static PdfString ToPdfString(this Guid guid) => PdfString.bowi(PdfStringForm.Hexadecimal, guid.ToByteArray());

   public static string ToBracketedId(this PdfString str) => ResourceStrings.ResolveString(1898332246) + str.FormatId() + ResourceStrings.ResolveString(1898379879);

   static string FormatId(this PdfString str)
   {
      var guid = str.ToGuid();

      // Data that yields Guid.Empty is shown as BitConverter's dash-separated hex bytes, such as
      // 01-AB-FF.
      if (guid == Guid.Empty)
      {
         var buf = str.__n004fb3ac266f947c471777a5();

         return BitConverter.ToString(buf.jfz, buf.jfx, buf.jgb());
      }

      return guid.ToString(ResourceStrings.ResolveString(1898417177));
   }

   public static string ToText(this PdfBasicObject basicObject)
   {
      if (basicObject == null)
         return null;

      switch (basicObject.ObjectType)
      {
         case PdfBasicObjectType.String:
            return ((PdfString)basicObject).__n004fb3ac266f947c471777a5().ToText();
         case PdfBasicObjectType.Stream:
            return ((PdfStream)basicObject).bovk().ToText();
         default:
            return null;
      }
   }

   static string ToText(this ByteSegment array)
   {
      PdfEncoding encoding;

      var bom = UnicodeBigEndianEncoding.atfo;

      // A leading two-byte mark matching UnicodeBigEndianEncoding.atfo selects UTF-16BE. Anything
      // else, including data shorter than two bytes, decodes as PDFDoc.
      if (array.jgb() >= 2 && array[0] == bom[0] && array[1] == bom[1])
         encoding = PdfEncoding.UTF16BE;
      else
         encoding = PdfEncoding.PDFDoc;

      return encoding.DecodeBytes(array);
   }

   public static PdfBasicObject ToPdfObject(this string str, PdfEncoding encoding, int minLength)
   {
      var span = str.AsSpan();

      // With no encoding given, PDFDoc is used when the text fits it and UTF-16BE otherwise.
      encoding ??= PdfEncoding.IsPdfDocText(span) ? PdfEncoding.PDFDoc : PdfEncoding.UTF16BE;

      var encodedString = encoding.GetBytes(span);

      // With minLength 10, a 4-byte encoding stays a literal string and a 12-byte one becomes a
      // FlateDecode stream; with minLength 0, every input becomes a stream.
      if (encodedString.Length < minLength)
         return PdfString.bowi(PdfStringForm.Literal, encodedString);

      var stream = PdfStream.bouk();

      stream.Filters.AddFilter(PdfFilterType.FlateDecode);

      using (var outputStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
         outputStream.Write(encodedString, 0, encodedString.Length);

      stream.bovb(null);

      return stream;
   }

   public static PdfBasicObject Recompress(this PdfBasicObject basicObject)
   {
      if (basicObject == null)
         return null;

      switch (basicObject.ObjectType)
      {
         case PdfBasicObjectType.String:
            return basicObject;

         // The source is read in decoded form and written decoded into a new FlateDecode stream,
         // so its data is recompressed with that filter.
         case PdfBasicObjectType.Stream:

            var stream = PdfStream.bouk();

            stream.Filters.AddFilter(PdfFilterType.FlateDecode);

            using (var inputStream = ((PdfStream)basicObject).Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            using (var outputStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
               inputStream.CopyTo(outputStream);

            stream.bovb(null);

            return stream;

         default:
            return null;
      }
   }
}

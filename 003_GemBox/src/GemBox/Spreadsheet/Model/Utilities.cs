using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Globalization;
using System.Runtime.CompilerServices;

// The DataGridView converter (008) is the component's friend assembly.
[assembly: InternalsVisibleTo("GemBox.Spreadsheet.WinFormsUtilities")]

namespace GemBox.Spreadsheet
{
    internal static class Utilities
    {
        public static bool IsIntegralType(Type type) =>
            type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort) ||
            type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong);

        public static bool IsNumericType(Type type) =>
            IsIntegralType(type) || type == typeof(float) || type == typeof(double) || type == typeof(decimal);

        /// <summary>Values a number format applies to: numbers, dates and times.</summary>
        public static bool IsFormattingValue(object value) =>
            value != null && (IsNumericType(value.GetType()) || value is DateTime || value is TimeSpan);

        // XML attribute helpers of the XLSX reader. "Req" throws when the attribute is missing; "Opt" gives the default.
        public static string GetReqAttrString(XmlReader reader, string name) =>
            reader.GetAttribute(name) ?? throw new SpreadsheetException("Required attribute '" + name + "' of element '" + reader.Name + "' is missing.");

        public static int GetReqAttrInt32(XmlReader reader, string name) => int.Parse(GetReqAttrString(reader, name), CultureInfo.InvariantCulture);

        public static float GetReqAttrFloat(XmlReader reader, string name) => float.Parse(GetReqAttrString(reader, name), NumberStyles.Float, CultureInfo.InvariantCulture);

        public static int GetOptAttrInt32(XmlReader reader, string name, int defaultValue)
        {
            var value = reader.GetAttribute(name);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static uint GetOptAttrUInt32(XmlReader reader, string name, uint defaultValue)
        {
            var value = reader.GetAttribute(name);
            return value == null ? defaultValue : uint.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float GetOptAttrFloat(XmlReader reader, string name, float defaultValue)
        {
            var value = reader.GetAttribute(name);
            return value == null ? defaultValue : float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>Reads an xsd:boolean attribute ("1"/"0"/"true"/"false").</summary>
        public static bool GetOptAttrBool01(XmlReader reader, string name, bool defaultValue)
        {
            var value = reader.GetAttribute(name);
            return value == null ? defaultValue : value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public static bool AttrStrToBool01(string value) => value == "1" || value == "true";

        public static bool ReadToFollowing(XmlReader reader, string localName)
        {
            while (reader.Read())
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == localName)
                    return true;
            return false;
        }

        public static Color RgbStringToColor(string rgb)
        {
            var value = int.Parse(rgb, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return rgb.Length > 6 ? Color.FromArgb(value) : Color.FromArgb(255, Color.FromArgb(value));
        }

        public static string ColorToRgbString(Color color) => (color.ToArgb() & 0xFFFFFF).ToString("X6", CultureInfo.InvariantCulture);

        public static string ColorToArgbString(Color color) => color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);

        public static bool IsStringNumeric(string s) => s.Length > 0 && s.All(char.IsDigit);

        public static int CountCharOccurenceInString(string s, char c) => s.Count(x => x == c);

        /// <summary>A whole number that fits an int comes back as int, any other number as double.</summary>
        public static object TryCastingToInt(double value) =>
            value == Math.Floor(value) && value >= int.MinValue && value <= int.MaxValue ? (object)(int)value : value;

        public static void CopyStream(Stream source, Stream destination) => source.CopyTo(destination);

        /// <summary>Copies, closes the source and rewinds the destination.</summary>
        public static void CopyStreamCloseSeek(Stream source, Stream destination)
        {
            using (source)
                source.CopyTo(destination);
            destination.Seek(0, SeekOrigin.Begin);
        }

        public static void WriteRawDataIfNeeded(string data, XmlWriter writer)
        {
            if (data != null)
                writer.WriteRaw(data);
        }

        /// <summary>Characters XML 1.0 allows in text.</summary>
        public static bool IsCharValidXml(char ch) => ch == 0x9 || ch == 0xA || ch == 0xD || ch >= 0x20 && ch <= 0xD7FF || ch >= 0xE000 && ch <= 0xFFFD || char.IsSurrogate(ch);

        public static bool ContainsInvalidChar(string s) => s.Any(ch => !IsCharValidXml(ch));

        /// <summary>An OOXML escape "_xHHHH_" at the position.</summary>
        public static bool IsEscapeSequence(string s, int start) =>
            start + 7 <= s.Length && s[start] == '_' && s[start + 1] == 'x' && s[start + 6] == '_' &&
            s.Substring(start + 2, 4).All(Uri.IsHexDigit);

        public static bool ContainsEscapeSequence(string s)
        {
            for (int i = s.IndexOf("_x", StringComparison.Ordinal); i >= 0; i = s.IndexOf("_x", i + 1, StringComparison.Ordinal))
                if (IsEscapeSequence(s, i))
                    return true;
            return false;
        }
    }

    /// <summary>A colour as the spreadsheet stores it (an RGB value).</summary>
    public struct SpreadsheetColor : IEquatable<SpreadsheetColor>
    {
        private readonly int argb;

        public SpreadsheetColor(Color color) { argb = color.ToArgb(); }

        public static implicit operator Color(SpreadsheetColor color) => Color.FromArgb(color.argb);
        public static implicit operator SpreadsheetColor(Color color) => new SpreadsheetColor(color);

        public bool Equals(SpreadsheetColor other) => argb == other.argb;
        public override bool Equals(object obj) => obj is SpreadsheetColor c && Equals(c);
        public override int GetHashCode() => argb;
    }
}

namespace GemBox.Spreadsheet.NumberFormatParser
{
    public enum NumberFormatAlignment { NotSet, Left, Center, Right }

    /// <summary>
    /// Formats values with Excel number format codes: picks the section by sign (positive;negative;zero;text),
    /// reads a [Color] tag from it and formats the rest with .NET custom formatting. Numbers are right-aligned,
    /// text left-aligned. Date serials count from 1900 (or 1904).
    /// </summary>
    public sealed class NumberFormatFactory
    {
        private readonly bool use1904DateSystem;
        private readonly CultureInfo culture;

        public NumberFormatFactory(bool use1904DateSystem, bool useInvariantCulture)
        {
            this.use1904DateSystem = use1904DateSystem;
            culture = useInvariantCulture ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
        }

        public string GetOrCreateFormattedValue(object value, string format, ref NumberFormatAlignment alignment, ref SpreadsheetColor? color)
        {
            if (value == null)
                return string.Empty;
            var sections = string.IsNullOrEmpty(format) ? new[] { "General" } : format.Split(';');
            string section;
            if (value is string)
            {
                alignment = NumberFormatAlignment.Left;
                section = sections.Length > 3 ? sections[3] : "@";
            }
            else
            {
                alignment = NumberFormatAlignment.Right;
                double number = value is DateTime d ? d.ToOADate() - (use1904DateSystem ? 1462 : 0) : Convert.ToDouble(value, culture);
                section = number < 0 && sections.Length > 1 ? sections[1] : number == 0 && sections.Length > 2 ? sections[2] : sections[0];
                if (number < 0 && sections.Length > 1)
                    value = -number;
            }

            var match = System.Text.RegularExpressions.Regex.Match(section, @"\[(Black|Blue|Cyan|Green|Magenta|Red|White|Yellow)\]", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success)
                color = Color.FromName(match.Groups[1].Value);

            if (value is string s)
                return section.Contains("@") ? CellStyle.ToNetFormat(section).Replace("@", s).Trim('"') : s;
            if (section == "General" || section.Length == 0)
                return value is DateTime dt ? dt.ToString(culture) : Convert.ToDouble(value, culture).ToString(culture);
            return value is IFormattable f ? f.ToString(CellStyle.ToNetFormat(section), culture) : value.ToString();
        }
    }
}

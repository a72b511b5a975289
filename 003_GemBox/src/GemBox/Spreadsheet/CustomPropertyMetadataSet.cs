/*
 * Maps custom document property value types between their Open XML element names and CLR types.
 * Each table entry pairs a local element name and a CLR type with three delegates: one picks the
 * element name to write for a given value, one parses element text into a value, and one formats a
 * value as text. The two lookups scan the table in order, return the first entry whose name or
 * type matches, and return null when none does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet.OpenXml.Metadata;

namespace GemBox.Spreadsheet
{
    internal static class CustomPropertyMetadataSet
    {
        /// <summary>
        /// Namespace URI of the custom properties part.
        /// </summary>
        internal const string CustomNamespaceURI = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
        /// <summary>
        /// Namespace URI of the variant-type elements, such as bool, lpwstr, i4 and r8, that hold
        /// each property value.
        /// </summary>
        internal const string DocPropsTypesNamespaceURI = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

        /// <summary>
        /// Reading uses the entry's own name, but writing narrows integer types to "i4" or "r8".
        /// Signed types write "i4" only for values from zero to Int32.MaxValue, so Int32 -5 becomes
        /// "r8" and Int64 3000000000 becomes "r8", while Int64 42 stays "i4". Byte and UInt16
        /// always write "i4". UInt32 and UInt64 write "i4" up to Int32.MaxValue, so 2147483648
        /// becomes "r8". Single always writes "r8". Text uses the invariant culture, and filetime
        /// is parsed as UTC and written after ToUniversalTime in whole seconds, so any fractional
        /// seconds are dropped.
        /// </summary>
        private static IList<CustomPropertyMetadata> metadataSet = new CustomPropertyMetadata[] {
            new CustomPropertyMetadata("bool", typeof(Boolean),
                delegate(Object item) { return "bool"; },
                delegate(String value) { return Boolean.Parse(value); },
                delegate(Object item) { return item.ToString().ToLowerInvariant(); }),
            new CustomPropertyMetadata("filetime", typeof(DateTime),
                delegate(Object item) { return "filetime"; },
                delegate(String value) { return DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal); },
                delegate(Object item) { return ((DateTime) item).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("lpwstr", typeof(String),
                delegate(Object item) { return "lpwstr"; },
                delegate(String value) { return value; },
                delegate(Object item) { return item.ToString(); }),
            new CustomPropertyMetadata("i1", typeof(SByte),
                delegate(Object item) { return ((SByte) item) >= 0 ? "i4" : "r8"; },
                delegate(String value) { return SByte.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((SByte) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("ui1", typeof(Byte),
                delegate(Object item) { return "i4"; },
                delegate(String value) { return Byte.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((Byte) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("i2", typeof(Int16),
                delegate(Object item) { return ((Int16) item) >= 0 ? "i4" : "r8"; },
                delegate(String value) { return Int16.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((Int16) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("ui2", typeof(UInt16),
                delegate(Object item) { return "i4"; },
                delegate(String value) { return UInt16.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((UInt16) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("i4", typeof(Int32),
                delegate(Object item) { return ((Int32) item) >= 0 ? "i4" : "r8"; },
                delegate(String value) { return Int32.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((Int32) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("ui4", typeof(UInt32),
                delegate(Object item) { return ((UInt32) item) <= int.MaxValue ? "i4" : "r8"; },
                delegate(String value) { return UInt32.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((UInt32) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("i8", typeof(Int64),
                delegate(Object item) { return ((Int64) item) >= 0 && ((Int64) item) <= int.MaxValue ? "i4" : "r8"; },
                delegate(String value) { return Int64.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((Int64) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("ui8", typeof(UInt64),
                delegate(Object item) { return ((UInt64) item) <= int.MaxValue ? "i4" : "r8"; },
                delegate(String value) { return UInt64.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((UInt64) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("r4", typeof(Single),
                delegate(Object item) { return "r8"; },
                delegate(String value) { return Single.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((Single) item).ToString(CultureInfo.InvariantCulture); }),
            new CustomPropertyMetadata("r8", typeof(Double),
                delegate(Object item) { return "r8"; },
                delegate(String value) { return Double.Parse(value, CultureInfo.InvariantCulture); },
                delegate(Object item) { return ((Double) item).ToString(CultureInfo.InvariantCulture); })
        };

        /// <summary>
        /// Finds the entry for an element name read from a file.
        /// </summary>
        public static CustomPropertyMetadata GetCustomPropertyMetadata(String localName)
        {
            foreach (CustomPropertyMetadata info in metadataSet) {
                // string.Equals is an ordinal, case-sensitive comparison, so "I4" does not match
                // "i4" and the method returns null.
                if (info.LocalName.Equals(localName)) return info;
            }
            return null;
        }

        /// <summary>
        /// Finds the entry for a value's CLR type before it is written.
        /// </summary>
        public static CustomPropertyMetadata GetCustomPropertyMetadata(Type clrType)
        {
            foreach (CustomPropertyMetadata info in metadataSet) {
                // Type.Equals matches only the exact type, so a Decimal, a nullable int or a
                // derived type finds no entry and the method returns null.
                if (info.ClrType.Equals(clrType)) return info;
            }
            return null;
        }

    }
}

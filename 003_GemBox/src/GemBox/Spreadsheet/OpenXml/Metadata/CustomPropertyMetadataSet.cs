using System;
using System.Collections.Generic;
using System.Globalization;

namespace GemBox.Spreadsheet.OpenXml.Metadata
{
	/// <summary>
	/// Metadata about a property value in an OPC Extended Properties part.
	/// </summary>
	internal sealed class CustomPropertyMetadata
    {
        /// <summary>
        /// Local name of the OPC property schema element.
        /// </summary>
        public string LocalName { get; private set; }

        /// <summary>
        /// CLR type that can be set for this property according to the XSD's simple type rules.
        /// </summary>
        public Type ClrType { get; private set; }

        /// <summary>
        /// Converter from property value to a string that can be the OPC property schema element's local name.
        /// </summary>
        public Converter<object, string> ToLocalName { get; private set; }

        /// <summary>
        /// Parses property value from the inner text of the OPC property schema element.
        /// </summary>
        public Converter<string, object> Parse { get; private set; }

        /// <summary>
        /// Converts property value to a string that can be the inner text of the OPC property schema element.
        /// </summary>
        public Converter<object, string> ToString { get; private set; }

        /// <summary>
        /// CTOR.
        /// </summary>
        public CustomPropertyMetadata(string localName, Type clrType, Converter<object, string> toLocalName,
            Converter<string, object> parse, Converter<object, string> toString)
        {
            this.LocalName = localName;
            this.ClrType = clrType;
            this.ToLocalName = toLocalName;
            this.Parse = parse;
            this.ToString = toString;
        }

        /// <inheritdoc cref="ToLocalName" />
        /// <returns>a string in format vt:{LocalName}.</returns>
        public string ToPrefixedName(object value) => "vt:" + this.ToLocalName(value);
    }

    /// <summary>
    /// Container for <see cref="CustomPropertyMetadata"/> objects.
    /// </summary>
    internal static class CustomPropertyMetadataSet
    {
        /// <summary>
        /// The order matters: lookup by name or by type returns the first entry that matches.
        /// </summary>
        private static readonly IList<CustomPropertyMetadata> metadataSet = new CustomPropertyMetadata[]
        {
            new CustomPropertyMetadata(
                localName: "bool",
                clrType: typeof(Boolean),
                toLocalName: _ => "bool",
                parse: value => Utilities.AttrStrToBool01(value.ToLowerInvariant()),
                toString: item => item.ToString().ToLowerInvariant()),

            new CustomPropertyMetadata(
                localName: "filetime",
                clrType: typeof(DateTime),
                toLocalName: _ => "filetime",
                parse: value => DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal),
                toString: item => {
                    var dateTime = (DateTime) item;
                    // ToUniversalTime treats Unspecified kind values as local time.
                    dateTime = dateTime.ToUniversalTime();
                    return dateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                }),

            new CustomPropertyMetadata(
                localName: "lpwstr",
                clrType: typeof(String),
                toLocalName: _ => "lpwstr",
                parse: value => value,
                toString: item => item.ToString()),

            new CustomPropertyMetadata(
                localName: "i1",
                clrType: typeof(SByte),
                toLocalName: item => (SByte) item >= 0 ? "i4" : "r8",
                parse: value => SByte.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((SByte) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "ui1",
                clrType: typeof(Byte),
                toLocalName: _ => "i4",
                parse: value => Byte.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((Byte) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "i2",
                clrType: typeof(Int16),
                toLocalName: item => (Int16) item >= 0 ? "i4" : "r8",
                parse: value => Int16.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((Int16) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "ui2",
                clrType: typeof(UInt16),
                toLocalName: _ => "i4",
                parse: value => UInt16.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((UInt16) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "i4",
                clrType: typeof(Int32),
                toLocalName: item => (Int32) item >= 0 ? "i4" : "r8",
                parse: value => Int32.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((Int32) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "ui4",
                clrType: typeof(UInt32),
                toLocalName: item => (UInt32) item <= Int32.MaxValue ? "i4" : "r8",
                parse: value => UInt32.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((UInt32) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "i8",
                clrType: typeof(Int64),
                toLocalName: item => (Int64) item >= 0 && (Int64) item <= Int32.MaxValue ? "i4" : "r8",
                parse: value => Int64.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((Int64) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "ui8",
                clrType: typeof(UInt64),
                toLocalName: item => (UInt64) item <= Int32.MaxValue ? "i4" : "r8",
                parse: value => UInt64.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((UInt64) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "r4",
                clrType: typeof(Single),
                toLocalName: _ => "r8",
                parse: value => Single.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((Single) item).ToString(CultureInfo.InvariantCulture)),

            new CustomPropertyMetadata(
                localName: "r8",
                clrType: typeof(Double),
                toLocalName: _ => "r8",
                parse: value => Double.Parse(value, CultureInfo.InvariantCulture),
                toString: item => ((Double) item).ToString(CultureInfo.InvariantCulture)),
        };

        /// <summary>
        /// Gets <see cref="CustomPropertyMetadata"/> object that corresponds to the specified <paramref name="localName"/>.
        /// Returns <c>null</c> if none is found.
        /// </summary>
        public static CustomPropertyMetadata GetCustomPropertyMetadata(string localName)
        {
            foreach (var item in metadataSet)
                if (item.LocalName.Equals(localName))
                    return item;

            return null;
        }

        /// <summary>
        /// Gets <see cref="CustomPropertyMetadata"/> object that corresponds to the specified CLR <paramref name="clrType"/>.
        /// Returns <c>null</c> if none is found.
        /// </summary>
        public static CustomPropertyMetadata GetCustomPropertyMetadata(Type clrType)
        {
            foreach (var item in metadataSet)
                if (item.ClrType.Equals(clrType))
                    return item;

            return null;
        }
    }
}

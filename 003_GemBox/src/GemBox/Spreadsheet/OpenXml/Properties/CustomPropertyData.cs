/*
 * Describes one typed custom property value: its local element name, its CLR type, and three
 * delegates that choose the element name for a value, parse text into a value, and format a value
 * as text.
 */
using System;

namespace GemBox.Spreadsheet.OpenXml.Properties
{
	internal sealed class CustomPropertyData
	{
		public string LocalName { get; private set; }

		public Type ClrType { get; private set; }

		public Converter<object, string> ToLocalName { get; private set; }

		public Converter<string, object> Parse { get; private set; }

		public Converter<object, string> ToString { get; private set; }

		public CustomPropertyData(string localName, Type clrType, Converter<object, string> toLocalName, Converter<string, object> parse, Converter<object, string> toString)
		{
			this.LocalName = localName;
			this.ClrType = clrType;
			this.ToLocalName = toLocalName;
			this.Parse = parse;
			this.ToString = toString;
		}

		/// <summary>
		/// Builds the element name by prepending "vt:" to whatever the ToLocalName delegate returns
		/// for this value.
		/// </summary>
		public string ToPrefixedName(object value)
		{
			return "vt:" + this.ToLocalName(value);
		}
	}
}

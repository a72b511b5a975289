/*
 * Writes a declaration string made of CRLF-separated key="value" pairs to an XWriter as
 * attributes.
 */
using System;

namespace GemBox.Spreadsheet.OpenXml
{
	internal static class OpenXmlWriterHelper
	{
		public static void WriteXmlDeclaration(GemBox.OpenXml.Xml.XWriter writer, string declaration)
		{
			var parts = declaration.Split(new[] { "\r\n", "=" }, StringSplitOptions.None).GetEnumerator();
			while (parts.MoveNext())
			{
				var key = (string)parts.Current;
				parts.MoveNext();
				var value = (string)parts.Current;

				// Substring drops the first and last characters, so "1" becomes 1.
				writer.WriteAttribute(key, value.Substring(1, value.Length - 2));
			}
		}
	}
}

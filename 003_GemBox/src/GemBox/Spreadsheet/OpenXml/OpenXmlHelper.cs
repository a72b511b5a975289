/*
 * Writes XML declaration attributes and reads and writes extLst elements. Ext content the caller
 * does not handle is kept as raw XML so that it can be written back on save.
 */
using System;
using GemBox.OpenXml;
using GemBox.OpenXml.Xml;

namespace GemBox.Spreadsheet.OpenXml
{
	internal static class OpenXmlHelper
	{
		/// <summary>
		/// Splits on CRLF and "=" into alternating names and quoted values, then strips each
		/// value's first and last character. For example, "version=\"1.0\"\r\nencoding=\"UTF-8\""
		/// gives the attributes version=1.0 and encoding=UTF-8. The parts must come in pairs.
		/// </summary>
		public static void WriteXmlDeclaration(XWriter writer, string declaration)
		{
			var parts = declaration.Split(new string[] { "\r\n", "=" }, StringSplitOptions.None);
			for (int i = 0; i < parts.Length; i += 2)
			{
				var name = parts[i];
				var value = parts[i + 1];
				writer.WriteAttribute(name, value.Substring(1, value.Length - 2));
			}
		}

		public static PreservedExtList ReadExtLst(XElement extLst, Func<XElement, bool> extContentElementReader)
		{
			var preservedExtList = new PreservedExtList();

			foreach (var element in extLst.Elements)
			{
				var preservedExt = new PreservedExt();

				foreach (var pair in element.Attributes)
					preservedExt.Attributes.Add(new Tuple<string, string>(pair.Key, pair.Value));

				foreach (var contentElement in element.Elements)
				{
					var xml = contentElement.Xml;
					// Each child's raw markup goes to the caller's reader; markup the reader
					// returns false for is kept verbatim.
					XElement.Root(xml, (element) =>
					{
						if (!extContentElementReader(element))
							preservedExt.Elements.Add(xml);
					});
				}

				// An ext whose children were all handled is dropped, attributes included.
				if (preservedExt.Elements.Count > 0)
					preservedExtList.Exts.Add(preservedExt);
			}

			// Returns null instead of an empty list when nothing was preserved.
			return preservedExtList.Exts.Count > 0 ? preservedExtList : null;
		}

		public static void WriteExtLst(XWriter writer, PreservedExtList preservedExtList, Action additionalExtWriter, string prefix = null)
		{
			// Returns without writing only when there are no preserved exts and no additional
			// writer.
			if (preservedExtList == null || preservedExtList.Exts.Count == 0)
				if (additionalExtWriter == null)
					return;

			// A prefix such as "x" gives element names like "x:extLst".
			prefix = prefix == null ? "" : (prefix + ":");

			writer.WriteStartElement(prefix + "extLst");

			if (preservedExtList != null)
			{
				foreach (var preservedExt in preservedExtList.Exts)
				{
					writer.WriteStartElement(prefix + "ext");

					foreach (var attribute in preservedExt.Attributes)
									writer.WriteAttribute(attribute.Item1, attribute.Item2);

					foreach (var element in preservedExt.Elements)
						writer.WriteRaw(element);

					writer.WriteEndElement();
				}
			}

			// Extra ext content goes after the preserved exts, inside the same extLst element.
			if (additionalExtWriter != null)
				additionalExtWriter();

			writer.WriteEndElement();
		}
	}
}

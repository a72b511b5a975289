/*
 * Reads and writes the package's content-types part, which maps each package part to a content
 * type. ParseContentXml fills in builder.Parts: an Override entry sets the type of a named part,
 * and any part still without a type takes the Default registered for its file extension. On
 * writing, the rels and xml extensions get Default entries, and WritePart emits an Override only
 * for parts those defaults don't already describe.
 */
using GemBox.OpenXml.IO.Packaging;
using System.Collections.Generic;
using System.Xml;

namespace GemBox.Spreadsheet.OpenXml
{
	sealed class XlsxFormatStrategy : FileFormatStrategy
	{
		public XlsxFormatStrategy() : base(PackagePartTypes.ContentTypes.GetCommonPath()) {}

		public override void ParseContentXml(PackageBuilderBase builder)
		{
			var contentTypes = new Dictionary<string, string>();
			string filePath, extension, contentType;

			var reader = new XmlTextReader(builder.GetPart(ContentXmlPath));

			try
			{
				// No resolver is set, so DTDs and external entities in the part are not fetched.
				reader.XmlResolver = null;
				reader.MoveToContent();

				while (reader.Read())
				{
					if (reader.NodeType != XmlNodeType.Element)
						continue;

					switch (reader.Name)
					{
						case "Override":
							filePath = Utilities.GetReqAttrString(reader, "PartName");
							contentType = Utilities.GetReqAttrString(reader, "ContentType");

							// Overrides that name parts absent from the package are ignored rather
							// than added.
							if (builder.Parts.ContainsKey(filePath))
								builder.Parts[filePath] = contentType;

							break;

						case "Default":
							extension = Utilities.GetReqAttrString(reader, "Extension");
							contentType = Utilities.GetReqAttrString(reader, "ContentType");
							contentTypes[extension] = contentType;
							break;
					}
				}
			}
			finally
			{
				reader.Close();
			}

			// Iterates over a copy because builder.Parts is modified inside the loop, which would
			// break enumeration of the original.
			using (var enumerator = new Dictionary<string, string>(builder.Parts).GetEnumerator())
				while (enumerator.MoveNext())
				{
					var current = enumerator.Current;
					// A null value means no Override covered this part, so a Default for its
					// extension must exist. For example, "/xl/media/image1.png" needs a "png"
					// Default, or loading fails.
					if (current.Value == null)
					{
						extension = Utilities.GetExtensionNoDot(current.Key);
						if (contentTypes.ContainsKey(extension))
							builder.Parts[current.Key] = contentTypes[extension];
						else
							throw new SpreadsheetException("XLSX part \"" + current.Key + "\" is of undefined content type.");
					}
				}
		}

		public override IDictionary<string, string> GetPredefinedTypes()
		{
			return new Dictionary<string, string> {
				{ "rels", PackagePartTypes.Relationships.ContentType },
				{ "xml", PackagePartTypes.ApplicationXml.ContentType }
			};
		}

		public override void WriteStart(XmlTextWriter writer)
		{
			writer.WriteStartElement("Types");
			writer.WriteAttributeString("xmlns", PackagePartTypes.ContentTypes.RootNamespace);
		}

		public override void WritePredefinedType(XmlTextWriter writer, KeyValuePair<string, string> pathContentTypePair)
		{
			writer.WriteStartElement("Default");
			writer.WriteAttributeString("Extension", pathContentTypePair.Key);
			writer.WriteAttributeString("ContentType", pathContentTypePair.Value);
			writer.WriteEndElement();
		}

		public override void WritePart(XmlTextWriter writer, KeyValuePair<string, string> pathContentTypePair, IDictionary<string, string> predefinedTypes)
		{
			var filePath = pathContentTypePair.Key;
			var contentType = pathContentTypePair.Value;
			var extension = Utilities.GetExtensionNoDot(filePath);

			// Parts whose extension default already matches are skipped.
			// "/xl/_rels/workbook.xml.rels" with the relationships type needs no Override, but
			// "/xl/workbook.xml" has a spreadsheet type that differs from the xml default, so it
			// gets one.
			if (!(predefinedTypes.TryGetValue(extension, out var predefinedContentType) && predefinedContentType == contentType))
			{
				writer.WriteStartElement("Override");
				writer.WriteAttributeString("PartName", filePath);
				writer.WriteAttributeString("ContentType", contentType);
				writer.WriteEndElement();
			}
		}
	}
}

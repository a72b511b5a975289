/*
 * Serializes a StringTable of font records as XML into the stream created by the name provider.
 * WriteFontTable opens one root element and adds one child element per record with a non-empty
 * name. Each child gets sub-elements for the alternate name, character set, family, panose bytes,
 * pitch, an optional non-TrueType marker and six signature bitfields. It then closes the root and
 * flushes. Every element and attribute uses the same prefix and namespace, both taken from
 * resource strings.
 */
using System.IO;
using System.Xml;

namespace GemBox.Document
{
	using Text;

	/// <exclude/>
	internal sealed class FontTableXmlWriter : XmlDocumentWriterBase, IWriter<External.Office.Doc.StringTable>
    {
        /// <summary>
        /// The XmlWriter is created once, over the provider's new stream, with the context's
        /// settings. Each WriteFontTable call writes a whole root element.
        /// </summary>
        public FontTableXmlWriter(DocxWriterContext dc, NameProviderBase fs)
            : base(XmlWriter.Create(fs.CreateStream(), dc.GetXmlSettings()))
        {
		}

		#region IWriter<External.Office.Doc.StringTable> Members

		public void WriteFontTable(External.Office.Doc.StringTable t)
		{
			writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398880), ResourceStrings.GetString(-1865396802));

			foreach (var fn in t.Data)
			{
                // Records whose joined name is null or empty are skipped entirely, so the output
                // can have fewer children than t.Data.
                string fontName = StringJoiner2.ToText(fn.xszFtn);
				if (!string.IsNullOrEmpty(fontName))
				{
					writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398723), ResourceStrings.GetString(-1865396802));
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865257806), ResourceStrings.GetString(-1865396802), fontName);

					// The alternate-name element appears only for a non-null, non-empty alternate.
					if (fn.xszAlt != null && fn.xszAlt.Length > 0)
					{
						writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398892), ResourceStrings.GetString(-1865396802));
						writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802), fn.xszAlt);
						writer.WriteEndElement();
					}

					writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865264558), ResourceStrings.GetString(-1865396802));
					// The character set uses the same format string that is later applied to each
					// panose byte.
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802), string.Format(ResourceStrings.GetString(-1865399796), fn.chs));
					writer.WriteEndElement();

					writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398906), ResourceStrings.GetString(-1865396802));
					// This cast maps fn.ff by position in FontFamilyType, from auto = 0 to decorative =
					// 5. Any other value prints as its number.
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802), ((FontFamilyType)fn.ff).ToString());
					writer.WriteEndElement();

					writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398903), ResourceStrings.GetString(-1865396802));
					writer.WriteStartAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
					// All panose bytes go into one attribute value, written back to back with no
					// separator between them.
					foreach (var b in fn.panose)
					{
						writer.WriteString(string.Format(ResourceStrings.GetString(-1865399796), b));
					}
					writer.WriteEndAttribute();
					writer.WriteEndElement();

					writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398789), ResourceStrings.GetString(-1865396802));
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802), getPitch(fn.prq));
					writer.WriteEndElement();

					// The marker element is written only for fonts that are not TrueType, with a
					// fixed value from resources.
					if (!fn.fTrueType)
					{
						writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398801), ResourceStrings.GetString(-1865396802));
						writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802), ResourceStrings.GetString(-1865187463));
						writer.WriteEndElement();
					}

					// Six attributes are written in a fixed order: four Unicode subset bitfields,
					// then two code page bitfields, each through the same format string.
					writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398819), ResourceStrings.GetString(-1865396802));
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398845), ResourceStrings.GetString(-1865396802), string.Format(ResourceStrings.GetString(-1865398840), fn.fs.UnicodeSubsetBitfield0));
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399237), ResourceStrings.GetString(-1865396802), string.Format(ResourceStrings.GetString(-1865398840), fn.fs.UnicodeSubsetBitfield1));
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399264), ResourceStrings.GetString(-1865396802), string.Format(ResourceStrings.GetString(-1865398840), fn.fs.UnicodeSubsetBitfield2));
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399275), ResourceStrings.GetString(-1865396802), string.Format(ResourceStrings.GetString(-1865398840), fn.fs.UnicodeSubsetBitfield3));
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399270), ResourceStrings.GetString(-1865396802), string.Format(ResourceStrings.GetString(-1865398840), fn.fs.CodePageBitfield0));
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399281), ResourceStrings.GetString(-1865396802), string.Format(ResourceStrings.GetString(-1865398840), fn.fs.CodePageBitfield1));
					writer.WriteEndElement();

					// Closes the per-font element. Start and end calls must stay balanced, or the
					// following fonts would nest inside this one.
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
			// Flush pushes buffered output into the stream; this method does not close the stream.
			writer.Flush();
		}

		#endregion

		/// <summary>
		/// Values 1 and 2 get their own strings, while 0 and any other value share the first
		/// string.
		/// </summary>
		private static string getPitch(byte prq)
        {
			switch (prq)
			{
				case 0: return ResourceStrings.GetString(-1865399657);
				case 1: return ResourceStrings.GetString(-1865399180);
				case 2: return ResourceStrings.GetString(-1865399176);
				default: return ResourceStrings.GetString(-1865399657);
			}
		}

		/// <summary>
		/// ToString writes the member names as they are, so renaming or reordering members changes
		/// the written family value.
		/// </summary>
		protected enum FontFamilyType
        {
            auto,
            roman,
            swiss,
            modern,
            script,
            decorative
        }
	}
}

/*
 * Writes one property-set section as a custom-properties XML document. The section's dictionary,
 * found at the entry with property id 0, supplies the names, and each name's value is looked up by
 * id and written as a property element holding one typed child. Only string, 32-bit integer,
 * double, boolean and file-time values are written; values of any other type are skipped. The
 * writer is flushed at the end but not closed.
 */
using System;
using System.Globalization;
using System.Xml;

sealed class PropertyXmlWriter : XmlValueWriterBase, IApplier<PropertySetStream.PropertySection>
{
	/// <summary>
	/// The XmlWriter is created over the stream taken from output, using the given settings.
	/// </summary>
	public PropertyXmlWriter(XmlWriterSettings settings, StreamTarget output) : base(XmlWriter.Create(output.GetStream(), settings)) { }

	public void Apply(PropertySetStream.PropertySection section)
	{
		Writer.WriteStartDocument();
		Writer.WriteStartElement("Properties", "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");

		Writer.WriteAttributeString("xmlns", "vt", null, "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");

		// Property ids start at 2 and grow only when a property is written, so skipped values
		// leave no gaps: three supported values get 2, 3 and 4.
		int propertyId = 2;

		PropertySetStream.PropertyDictionary dictionary = GetDictionary(section);
		if (dictionary != null)
		{
			foreach (PropertySetStream.PropertyName item in dictionary.Names)
			{
				PropertySetStream.PropertyValue value = XmlValueWriterBase.GetNode(section, item.Id);
				if (value != null)
				{
					switch (value.Type)
					{
						case PropertySetStream.VariantType.VT_LPSTR:
						// Both ANSI and wide strings are written as lpwstr, decoded with the
						// section's own encoding.
						case PropertySetStream.VariantType.VT_LPWSTR:
						{
							WritePropertyStart(propertyId++, item.Name);
							Writer.WriteElementString("vt", "lpwstr", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes",
								value.GetString(section.GetEncoding()));
							Writer.WriteEndElement();
						}
						break;
						case PropertySetStream.VariantType.VT_I4:
						{
							WritePropertyStart(propertyId++, item.Name);
							Writer.WriteElementString("vt", "i4", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes",
								XmlConvert.ToString(BitConverter.ToInt32(value.Data, 0)));
							Writer.WriteEndElement();
						}
						break;
						case PropertySetStream.VariantType.VT_R8:
						{
							WritePropertyStart(propertyId++, item.Name);
							Writer.WriteElementString("vt", "r8", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes",
								XmlConvert.ToString(BitConverter.ToDouble(value.Data, 0)));
							Writer.WriteEndElement();
						}
						break;
						case PropertySetStream.VariantType.VT_BOOL:
						{
							WritePropertyStart(propertyId++, item.Name);
							Writer.WriteElementString("vt", "bool", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes",
								XmlConvert.ToString(BitConverter.ToUInt16(value.Data, 0) != 0));
							Writer.WriteEndElement();
						}
						break;
						case PropertySetStream.VariantType.VT_FILETIME:
						{
							WritePropertyStart(propertyId++, item.Name);
							Writer.WriteElementString("vt", "filetime", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes",
								XmlConvert.ToString(value.GetDateTime(), XmlDateTimeSerializationMode.Utc));
							Writer.WriteEndElement();
						}
						break;
					}
				}
			}
		}

		Writer.WriteEndElement();
		Writer.WriteEndDocument();
		Writer.Flush();
	}

	static PropertySetStream.PropertyDictionary GetDictionary(PropertySetStream.PropertySection section)
	{
		for (int i = 0; i < section.Entries.Length; i++)
		{
			// Only the first entry with property id 0 is used; if there is none, null is returned
			// and the document holds an empty Properties element.
			if (section.Entries[i].PropertyId != 0u)
				continue;

			return (PropertySetStream.PropertyDictionary)section.Values[i];
		}

		return null;
	}

	void WritePropertyStart(int propertyId, string name)
	{
		// Leaves the property element open, so the caller writes the typed child and then closes
		// the element with WriteEndElement.
		Writer.WriteStartElement("property", "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");
		Writer.WriteAttributeString("fmtid", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
		Writer.WriteAttributeString("pid", propertyId.ToString(NumberFormatInfo.InvariantInfo));
		Writer.WriteAttributeString("name", name);
	}
}

/*
 * Writes a property set as an XML document. Write opens a root element with a namespace
 * declaration and finds the section whose btnu is 0. For each of that section's bindings that
 * resolves to a property, it emits a property element holding one typed child value. The
 * property's OLE variant type picks the child element and how the stored bytes become text, and
 * types outside the five handled groups are skipped. WriteStartProperty opens each property
 * element, and Write closes it after the value.
 */
using System;
using System.Text;
using System.Xml;

namespace GemBox.Document
{
    internal sealed class PropertiesXmlWriter : XmlElementWriter, IWriter<hxo.hxq>
    {
        public PropertiesXmlWriter(XmlWriterSettings settings, eau target) : base(XmlWriter.Create(target.cglg(), settings))
        {
        }

        public void Write(hxo.hxq properties)
        {
            writer.WriteStartDocument();
            writer.WriteStartElement(ResourceStrings.GetString(-1865215338), ResourceStrings.GetString(-1865214078));
            writer.WriteAttributeString(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865215687), null, ResourceStrings.GetString(-1865215712));
            // Ids go only to properties that are actually written, starting at 2, so the first
            // written property gets 2 and the next gets 3 even when skipped bindings lie between
            // them.
            int propertyId = 2;

            var section = FindUserSection(properties);

            if (section != null)
            {
                foreach (var binding in section.btnt)
                {
                    var property = XmlElementWriter.GetElement(properties, binding.btnd);
                    // Bindings whose property lookup returns null are skipped and use up no id.
                    if (property == null)
                    {
                        continue;
                    }

                    switch (property.btnw)
                    {
                        case hxo.hxs.VT_LPSTR:
                        case hxo.hxs.VT_LPWSTR:
                            WriteStartProperty(propertyId++, binding.btne);
                            writer.WriteElementString(ResourceStrings.GetString(-1865215687), ResourceStrings.GetString(-1865214412), ResourceStrings.GetString(-1865215712),
                                property.btny(properties.btnn()));
                            writer.WriteEndElement();
                            break;
                        case hxo.hxs.VT_I4:
                            WriteStartProperty(propertyId++, binding.btne);
                            // The value is read from the first four bytes of btnx with
                            // BitConverter, which uses the machine's byte order.
                            writer.WriteElementString(ResourceStrings.GetString(-1865215687), ResourceStrings.GetString(-1865214425), ResourceStrings.GetString(-1865215712),
                                XmlConvert.ToString(BitConverter.ToInt32(property.btnx, 0)));
                            writer.WriteEndElement();
                            break;
                        case hxo.hxs.VT_R8:
                            WriteStartProperty(propertyId++, binding.btne);
                            writer.WriteElementString(ResourceStrings.GetString(-1865215687), ResourceStrings.GetString(-1865214418), ResourceStrings.GetString(-1865215712),
                                XmlConvert.ToString(BitConverter.ToDouble(property.btnx, 0)));
                            writer.WriteEndElement();
                            break;
                        case hxo.hxs.VT_BOOL:
                            WriteStartProperty(propertyId++, binding.btne);
                            // Any non-zero 16-bit value is written as true.
                            writer.WriteElementString(ResourceStrings.GetString(-1865215687), ResourceStrings.GetString(-1865214443), ResourceStrings.GetString(-1865215712),
                                XmlConvert.ToString(BitConverter.ToUInt16(property.btnx, 0) != 0));
                            writer.WriteEndElement();
                            break;
                        case hxo.hxs.VT_FILETIME:
                            WriteStartProperty(propertyId++, binding.btne);
                            // btnz() is written in UTC serialization mode.
                            writer.WriteElementString(ResourceStrings.GetString(-1865215687), ResourceStrings.GetString(-1865214438), ResourceStrings.GetString(-1865215712),
                                XmlConvert.ToString(property.btnz(), XmlDateTimeSerializationMode.Utc));
                            writer.WriteEndElement();
                            break;
                    }
                }
            }

            // Closes the root; when no section is found, the document still ends up with an empty
            // root.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        /// <summary>
        /// btni and btnj are parallel arrays. The first index whose btni entry has btnu 0 gives the
        /// section, cast to hxo.hxr, and null means there is no such section.
        /// </summary>
        private static hxo.hxr FindUserSection(hxo.hxq properties)
        {
            for (int i = 0; i < properties.btni.Length; i++)
            {
                if (properties.btni[i].btnu == 0)
                {
                    return (hxo.hxr) properties.btnj[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Leaves the element open, so the caller writes the value child and then calls
        /// WriteEndElement. The id is formatted with the invariant culture, so it does not depend
        /// on the current locale.
        /// </summary>
        private void WriteStartProperty(int propertyId, string name)
        {
            writer.WriteStartElement(ResourceStrings.GetString(-1865214453), ResourceStrings.GetString(-1865214078));
            writer.WriteAttributeString(ResourceStrings.GetString(-1865214340), ResourceStrings.GetString(-1865214368));
            writer.WriteAttributeString(ResourceStrings.GetString(-1865214285), propertyId.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString(ResourceStrings.GetString(-1865257806), name);
        }
    }
}

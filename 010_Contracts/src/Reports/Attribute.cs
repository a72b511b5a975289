/*
 * Serialises attribute values and attribute definitions into report XML. GenerateAttributeList
 * walks a list, skips attributes whose is_visible flag is false, and wraps each remaining one in
 * an attribute element filled by GenerateAttribute; one overload takes plain AttributeInfo and the
 * other unwraps SourcedAttributeInfo. GenerateAttributeDefinition is separate and describes an
 * attribute's shape, including its enum list values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Contracts.Data;

namespace Contracts.Reports
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class Attribute
    {
        /// <summary>
        /// Generate the attribute into the XML doc
        /// </summary>
        public static void GenerateAttribute(XmlDocument doc,
                                             XmlElement elem,
                                             Data.AttributeInfo attrib)
        {
            Data.Report.AppendValueNode(doc, elem, "name", attrib.name);
            // When no display name is set the internal name is reused, so the display_name element
            // falls back to the name instead of being left out.
            if (attrib.display_name == null)
                Data.Report.AppendValueNode(doc, elem, "display_name", attrib.name);
            else
                Data.Report.AppendValueNode(doc, elem, "display_name", attrib.display_name);

            string value = "";
            // A missing value, or one whose inner Value is null, becomes an empty string, giving
            // an empty value element rather than omitting it.
            if (attrib.value != null && attrib.value.Value != null)
                value = attrib.value.ToString();
            Data.Report.AppendValueNode(doc, elem, "value", value);
        }

        /// <summary>
        /// Generate the attribute definition into the XML doc
        /// </summary>
        public static void GenerateAttributeDefinition(XmlDocument doc,
                                                       XmlElement elem,
                                                       Data.AttributeInfo attrib)
        {
            Data.Report.AppendValueNode(doc, elem, "name", attrib.name);
            Data.Report.AppendValueNode(doc, elem, "display_name", attrib.display_name);
            Data.Report.AppendValueNode(doc, elem, "description", attrib.description);
            Data.Report.AppendValueNode(doc, elem, "type", attrib.type.ToString());
            // Only Enum attributes get a list_values child; each enum item becomes a list_value
            // holding its stored value and its display name.
            if(attrib.type == AttributeType.Enum)
            {
                XmlElement node_enum = doc.CreateElement("list_values");
                elem.AppendChild(node_enum);

                foreach(var enum_value in attrib.enum_items)
                {
                    XmlElement node_enum_value = doc.CreateElement("list_value");
                    node_enum.AppendChild(node_enum_value);
                    Data.Report.AppendValueNode(doc, node_enum_value, "value", enum_value.value);
                    Data.Report.AppendValueNode(doc, node_enum_value, "display_name", enum_value.display_name);
                }
            }
        }

        /// <summary>
        /// Generate the attribute list into the XML doc
        /// </summary>
        public static void GenerateAttributeList(XmlDocument doc,
                                                 XmlElement elem,
                                                 List<Data.AttributeInfo> attribs)
        {
            // A null list is treated as empty and leaves elem unchanged.
            if (attribs == null) return;
            foreach (Data.AttributeInfo attrib in attribs)
            {
                if (attrib.is_visible == false) continue;
                XmlElement node_attrib = doc.CreateElement("attribute");
                GenerateAttribute(doc, node_attrib, attrib);
                elem.AppendChild(node_attrib);
            }
        }

        public static void GenerateAttributeList(XmlDocument doc,
                                                 XmlElement elem,
                                                 List<SourcedAttributeInfo> attribs)
        {
            foreach (SourcedAttributeInfo attrib in attribs)
            {
                // Visibility is read from the wrapped attribute, and only that inner AttributeInfo
                // is written; the source information is not emitted.
                if (attrib.attribute.is_visible == false) continue;
                XmlElement node_attrib = doc.CreateElement("attribute");
                GenerateAttribute(doc, node_attrib, attrib.attribute);
                elem.AppendChild(node_attrib);
            }
        }
    }
}

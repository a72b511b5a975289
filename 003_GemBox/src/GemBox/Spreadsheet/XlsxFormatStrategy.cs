/*
 * Reads and writes the content-types part of an XLSX package. Parsing first gives parts the types
 * named by Override elements, then gives each part still without a type the Default type for its
 * extension, and throws if a part has neither. Writing starts a Types root, emits Default elements
 * for the predefined extensions, and emits an Override for a part only when its type differs from
 * its extension's predefined type.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Specifies costants and methods representing format and specification of OPEN XML data.
    /// </summary>
    internal class XlsxFormatStrategy : FileFormatStrategy
    {
        #region Constructors (1) 

        /// <summary>
        /// Passes the content-types part path to the base class, which exposes it as
        /// ContentXmlPath.
        /// </summary>
        public XlsxFormatStrategy()
            : base("/[Content_Types].xml")
        {
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (4) 

        public override void ParseContentXml(PackageBuilderBase builder)
        {
            string partName;
            string extension;
            Hashtable defaults = new Hashtable();
            Stream contentStream = builder.GetPart(this.ContentXmlPath);

            System.Xml.XmlTextReader reader = new XmlTextReader(contentStream);
            reader.XmlResolver = null;
            try {
                // Reads every element in document order, so an Override or Default can appear
                // anywhere in the part.
                reader.MoveToContent();
                while (reader.Read()) {
                    if (reader.NodeType == XmlNodeType.Element) {
                        switch (reader.Name) {
                            case "Override":
                                partName = Utilities.GetReqAttrString(reader, "PartName");
                                string contentType = Utilities.GetReqAttrString(reader, "ContentType");
                                // An Override for a part that is not in the builder's table is
                                // ignored, and no new entry is created.
                                if (builder.Parts.Contains(partName)) {
                                    builder.Parts[partName] = contentType;
                                }
                                break;
                            case "Default":
                                extension = Utilities.GetReqAttrString(reader, "Extension");
                                contentType = Utilities.GetReqAttrString(reader, "ContentType");
                                // If two Default elements name the same extension, the later one
                                // wins.
                                defaults[extension] = contentType;
                                break;
                        }
                    }
                }
            } finally { reader.Close(); }
            // Loops over a clone because the body writes into builder.Parts, and changing a
            // Hashtable while enumerating it throws. For example, "/xl/media/image1.png" with no
            // Override gets the type of the "png" Default. If no "png" Default exists, loading
            // fails.
            foreach (DictionaryEntry partEntry in (Hashtable)builder.Parts.Clone()) {
                if (partEntry.Value == null) {
                    extension = Utilities.GetExtensionNoDot((string)partEntry.Key);
                    if (defaults.Contains(extension)) {
                        builder.Parts[partEntry.Key] = (string)defaults[extension];
                    } else {
                        throw new SpreadsheetException(
                            "XLSX part \"" + partEntry.Key + "\" is of undefined content type.");
                    }
                }
            }
        }

        /// <summary>
        /// Only rels and xml are predefined. Every other part type is written as an Override.
        /// </summary>
        public override Hashtable GetPredefinedTypes()
        {
            Hashtable hashtable = new Hashtable();
            hashtable["rels"] = "application/vnd.openxmlformats-package.relationships+xml";
            hashtable["xml"] = "application/xml";
            return hashtable;
        }

        public override void WritePredefinedType(XmlTextWriter writer, DictionaryEntry entry)
        {
            writer.WriteStartElement("Default");
            writer.WriteAttributeString("Extension", (string)entry.Key);
            writer.WriteAttributeString("ContentType", (string)entry.Value);
            writer.WriteEndElement();
        }

        public override void WritePart(XmlTextWriter writer, DictionaryEntry entry, Hashtable predefinedTypes)
        {
            string partName = (string)entry.Key;
            string contentType = (string)entry.Value;
            string extension = Utilities.GetExtensionNoDot(partName);
            // For example, a "/xl/_rels/workbook.xml.rels" part with the relationships type
            // matches its default and is skipped, while "/xl/workbook.xml" with a workbook type
            // differs from "application/xml" and gets an Override. An extension with no predefined
            // type gives null, so any non-null type is written as an Override.
            if (((string)predefinedTypes[extension]) != contentType) {
                writer.WriteStartElement("Override");
                writer.WriteAttributeString("PartName", partName);
                writer.WriteAttributeString("ContentType", contentType);
                writer.WriteEndElement();
            }
        }

        #endregion Methods

        /// <summary>
        /// Opens the Types root in the content-types namespace. The matching end element is not
        /// written here.
        /// </summary>
        public override void WriteStart(XmlTextWriter writer)
        {
            writer.WriteStartElement("Types");
            writer.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/package/2006/content-types");
        }
    } //class
} //namespace

/*
 * Writes XML through an XmlWriter, with helper methods for elements, attributes and typed values.
 * The stream-based constructors wrap the stream in a UTF-8 writer that checks text characters, and
 * they write a standalone XML declaration. The XmlWriter-based constructors use the given writer
 * as is. Values go through NumberParser2.FormatValue. The typed-attribute helpers write an element
 * that carries the value in an attribute whose name may be prefixed by a namespace. Dispose closes
 * the underlying writer in every case.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

#pragma warning disable IDE0130 // Namespace does not match folder structure.
namespace GemBox.Document
{
    /// <exclude />
    internal sealed class XmlContentWriter : IDisposable
    {
        /// <summary>
        /// XmlTextWriter subclass whose UTF8Encoding(false) omits the byte order mark.
        /// </summary>
        internal sealed class Utf8XmlTextWriter : XmlTextWriter
        {
            public Utf8XmlTextWriter(Stream stream) : base(stream, new UTF8Encoding(false))
            {
            }

            public override void WriteString(string? text)
            {
                // VerifyXmlChars throws XmlException on any character not allowed in XML, so
                // invalid text fails here instead of being written. Null passes straight through.
                base.WriteString(text != null ? XmlConvert.VerifyXmlChars(text) : null);
            }

            /// <summary>
            /// Non-throwing check that applies the same rule and treats null as valid.
            /// </summary>
            public static bool IsValidXmlText(string? str)
            {
                if (str == null)
                {
                    return true;
                }

                try
                {
                    XmlConvert.VerifyXmlChars(str);

                    return true;
                }
                catch (XmlException)
                {
                    return false;
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly XmlWriter writer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string valueAttribute = ResourceStrings.GetString(-1865397158);

        public XmlContentWriter(
            Stream stream) : this(stream, null)
        {
        }

        public XmlContentWriter(
            Stream stream,
            string? ns) : this(new Utf8XmlTextWriter(stream), ns, true)
        {
        }

        public XmlContentWriter(
            XmlWriter writer) : this(writer, null)
        {
        }

        public XmlContentWriter(
            XmlWriter writer,
            string? ns) : this(writer, ns, false)
        {
        }

        private XmlContentWriter(
            XmlWriter writer,
            string? ns,
            bool writePrologue)
        {
            this.writer = writer;

            if (!string.IsNullOrEmpty(ns))
            {
                // Only a non-empty namespace changes the attribute name; null and empty leave it
                // unprefixed.
                valueAttribute = ns + ResourceStrings.GetString(-1865223597) + valueAttribute;
            }

            if (writePrologue)
            {
                // The argument true makes the declaration standalone; only the stream constructors
                // ask for a declaration at all.
                this.writer.WriteStartDocument(true);
            }
        }

        public void Flush()
        {
            writer.Flush();
        }

        public void StartElement(string name)
        {
            writer.WriteStartElement(name);
        }

        public void StartElement(
            string name,
            string? ns)
        {
            writer.WriteStartElement(name, ns);
        }

        public void EndElement()
        {
            // WriteEndElement may close an element with no content as a self-closing tag, while
            // EndFullElement always writes a separate end tag.
            writer.WriteEndElement();
        }

        public void EndFullElement()
        {
            writer.WriteFullEndElement();
        }

        public void WriteValue<T>(T value)
        {
            writer.WriteString(NumberParser2.FormatValue<T>(value));
        }

        public void WriteEmptyElement(
            string name)
        {
            StartElement(name);
            EndElement();
        }

        public void WriteElement<T>(
            string name,
            T value)
        {
            StartElement(name);
            WriteValue<T>(value);
            EndElement();
        }

        public void WriteAttribute<T>(
            string localName,
            T value)
        {
            // A null reference writes nothing. For a non-nullable value type this test is always
            // true.
            if (value != null)
            {
                writer.WriteAttributeString(localName, NumberParser2.FormatValue<T>(value));
            }
        }

        public void WriteAttribute<T>(
            string localName,
            T value,
            string? ns)
        {
            if (value != null)
            {
                writer.WriteAttributeString(localName, NumberParser2.FormatValue<T>(value, ns));
            }
        }

        public void WriteAttribute<T>(
            string localName,
            T? value) where T : struct
        {
            if (value.HasValue)
            {
                writer.WriteAttributeString(localName, NumberParser2.FormatValue<T>(value.Value));
            }
        }

        public void WriteAttribute<T>(
            string localName,
            T? value,
            string ns) where T : struct
        {
            if (value.HasValue)
            {
                writer.WriteAttributeString(localName, NumberParser2.FormatValue<T>(value.Value, ns));
            }
        }

        public void WriteElementWithAttribute<T>(
            string elementName,
            string localName,
            T value)
        {
            StartElement(elementName);
            this.WriteAttribute<T>(localName, value);
            EndElement();
        }

        public void WriteElementWithAttribute<T>(
            string elementName,
            string localName,
            T value,
            string? ns)
        {
            StartElement(elementName);
            this.WriteAttribute<T>(localName, value, ns);
            EndElement();
        }

        public void WriteTypedAttribute<T>(
            string localName,
            T value)
        {
            if (value != null)
            {
                // The element is named localName, and the value goes into the attribute named by
                // valueAttribute.
                this.WriteElementWithAttribute<T>(localName, valueAttribute, value);
            }
        }

        public void WriteTypedAttribute(
            string localName,
            bool value)
        {
            // true is written as a bare empty element with no value attribute, while false is
            // written explicitly in the value attribute.
            if (value)
            {
                WriteEmptyElement(localName);
            }
            else
            {
                this.WriteElementWithAttribute<bool>(localName, valueAttribute, value);
            }
        }

        public void WriteTypedAttribute(
            string localName,
            bool? value)
        {
            if (value.HasValue)
            {
                WriteTypedAttribute(localName, value.Value);
            }
        }

        public void WriteTypedAttribute<T>(
            string localName,
            T? value) where T : struct
        {
            if (value.HasValue)
            {
                this.WriteElementWithAttribute<T>(localName, valueAttribute, value.Value);
            }
        }

        public void WriteTypedAttribute<T>(
            string localName,
            T? value,
            string ns) where T : struct
        {
            if (value.HasValue)
            {
                this.WriteElementWithAttribute<T>(localName, valueAttribute, value.Value, ns);
            }
        }

        public void WriteNamespaceDeclaration(
            string alias,
            string value)
        {
            // The attribute name is a resource prefix alone for an empty alias, or the prefix, a
            // separator and the alias otherwise. A null value writes nothing.
            this.WriteAttribute<string>(ResourceStrings.GetString(-1865215691) + (string.IsNullOrEmpty(alias) ? string.Empty : ResourceStrings.GetString(-1865223597) + alias), value);
        }

        public void WriteRawContent(
            string? xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }

            // WriteRaw emits the text unescaped and skips the character check done in WriteString,
            // so xml must already be well-formed.
            writer.WriteRaw(xml!);
        }

        public XmlWriterWrapper ToResult()
        {
            return XmlWriterWrapper.Create(writer);
        }

        public void Dispose()
        {
            // Closes the writer even when it came from the caller. With the stream constructors,
            // XmlTextWriter.Close also closes the stream.
            writer.Close();
        }
    }
}

/*
 * Helpers for reading and writing XML with XmlReader and XmlWriter. They include factories that
 * create both over a caller-owned stream, readers for attribute values with a leading {} escape,
 * and writers that omit default-valued attributes. Other helpers reject unexpected attributes and
 * elements and build FormatException messages prefixed with the reader's BaseURI. Each reader gets
 * its own NameTable preloaded with the names it compares, and TryGetVersion maps one attribute's
 * text to a Version through a fixed table. The error builders return exceptions rather than throw
 * them, so each call site does the throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using Vector2 = System.Numerics.Vector2;

internal static class XmlExtensions
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, Version> knownVersions = new Dictionary<string, Version>(StringComparer.Ordinal)
    {
        { StringResources.GetString(1104273785), new Version(5, 1, 2600, 2180) },
        { StringResources.GetString(1104273770), new Version(5, 1, 2600) },
        { StringResources.GetString(1104281223), new Version(6, 0, 6000) },
        { StringResources.GetString(1104281264), new Version(6, 0, 6001) },
        { StringResources.GetString(1104281262), new Version(6, 0, 6002) },
        { StringResources.GetString(1104281284), new Version(6, 1, 7600) },
        { StringResources.GetString(1104281333), new Version(6, 1, 7601) },
        { StringResources.GetString(1104281319), new Version(6, 2, 9200) },
        { StringResources.GetString(1104281108), new Version(6, 3, 9600) },
        { StringResources.GetString(1104281091), new Version(6, 2, 9200) },
        { StringResources.GetString(1104281139), new Version(6, 2, 9200) },
        { StringResources.GetString(1104281132), new Version(6, 2, 9200) },
        { StringResources.GetString(1104281177), new Version(6, 2, 9200) },
        { StringResources.GetString(1104281162), new Version(6, 2, 9200) },
        { StringResources.GetString(1104281191), new Version(6, 2, 9200) },
    };



    /// <summary>
    /// Creates a <see cref="System.Xml.NameTable"/> instance to prevent all the string comparisons from being repeated and save memory.
    /// </summary>
    private static NameTable CreateNameTable()
    {
        // A new table is made per call, so readers never share one; names read later that match a
        // preloaded entry come back as the same string instances.
        var srcNameTable = new NameTable();

        srcNameTable.Add(StringResources.GetString(1104281488));
        srcNameTable.Add(StringResources.GetString(1104273508));
        srcNameTable.Add(StringResources.GetString(1104274206));
        srcNameTable.Add(StringResources.GetString(1104273792));
        srcNameTable.Add(StringResources.GetString(1104273462));
        srcNameTable.Add(StringResources.GetString(1104274415));
        srcNameTable.Add(StringResources.GetString(1104275484));
        srcNameTable.Add(StringResources.GetString(1104321409));
        srcNameTable.Add(StringResources.GetString(1104274264));
        srcNameTable.Add(StringResources.GetString(1104273574));
        srcNameTable.Add(StringResources.GetString(1104273577));
        srcNameTable.Add(StringResources.GetString(1104273612));
        srcNameTable.Add(StringResources.GetString(1104273647));
        srcNameTable.Add(StringResources.GetString(1104273411));
        srcNameTable.Add(StringResources.GetString(1104273477));
        srcNameTable.Add(StringResources.GetString(1104269442));
        srcNameTable.Add(StringResources.GetString(1104273856));
        srcNameTable.Add(StringResources.GetString(1104273866));
        srcNameTable.Add(StringResources.GetString(1104346920));
        srcNameTable.Add(StringResources.GetString(1104273918));
        srcNameTable.Add(StringResources.GetString(1104347002));
        srcNameTable.Add(StringResources.GetString(1104346258));
        srcNameTable.Add(StringResources.GetString(1104275490));
        srcNameTable.Add(StringResources.GetString(1104275526));
        srcNameTable.Add(StringResources.GetString(1104275469));
        srcNameTable.Add(StringResources.GetString(1104275516));
        srcNameTable.Add(StringResources.GetString(1104273900));
        srcNameTable.Add(StringResources.GetString(1104273691));
        srcNameTable.Add(StringResources.GetString(1104273707));
        srcNameTable.Add(StringResources.GetString(1104273728));
        srcNameTable.Add(StringResources.GetString(1104269487));
        srcNameTable.Add(StringResources.GetString(1104269533));
        srcNameTable.Add(StringResources.GetString(1104274089));
        srcNameTable.Add(StringResources.GetString(1104269502));

        return srcNameTable;
    }

    public static bool TryGetVersion(this XmlReader reader, out Version version)
    {
        // This attribute name is one of the preloaded NameTable entries. A missing attribute
        // returns false with a null version, and an unknown value does the same through
        // TryGetValue.
        string value = reader.GetAttribute(StringResources.GetString(1104273574));
        if (value != null)
        {
            return knownVersions.TryGetValue(value, out version);
        }
        else
        {
            version = null;
            return false;
        }
    }

    public static XmlReader CreateReader(Stream stream)
    {
        // CloseInput false leaves the stream open for the caller to dispose. Prohibiting DTDs
        // makes a DOCTYPE raise XmlException, and comments are dropped while whitespace nodes are
        // kept.
        return XmlReader.Create(stream, new XmlReaderSettings()
        {
            CloseInput = false,
            IgnoreComments = true,
            IgnoreWhitespace = false,
            DtdProcessing = DtdProcessing.Prohibit,
            NameTable = CreateNameTable(),
        });
    }

    public static XmlWriter CreateWriter(Stream stream)
    {
        // Output has no XML declaration, is indented, and puts each attribute on its own line;
        // CloseOutput false keeps the stream open after the writer is disposed.
        return XmlWriter.Create(stream, new XmlWriterSettings()
        {
            CloseOutput = false,
            OmitXmlDeclaration = true,
            Indent = true,
            IndentChars = StringResources.GetString(1104313500),
            NewLineOnAttributes = true,
        });
    }

    public static bool IsDefaultNamespace(this XmlReader reader)
    {
        string namespaceUri = reader.NamespaceURI;
        // A missing namespace counts as default, as does the one named namespace, which
        // SkipElementContent also refuses to skip.
        return string.IsNullOrEmpty(namespaceUri) || (namespaceUri == StringResources.GetString(1104274206));
    }

    public static bool IsSpecialNamespace(this XmlReader reader)
    {
        string namespaceUri = reader.NamespaceURI;
        // These two namespaces are the only ones ValidateAttributes accepts.
        return (namespaceUri == StringResources.GetString(1104281488)) || (namespaceUri == StringResources.GetString(1104273508));
    }


    public static string ReadTrimmedValue(this XmlReader reader)
    {
        string value = reader.Value;
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }

        // A leading "{}" is stripped, so "{}{a}" reads as "{a}"; any other leading brace,
        // including a lone "{", throws. No whitespace is removed.
        if (value[0] == '{')
        {
            if ((value.Length > 1) && (value[1] == '}'))
            {
                value = value.Substring(2);
            }
            else
            {
                throw CreateUnexpectedNodeError(reader, null);
            }
        }

        return value;
    }

    public static void WriteOptionalAttribute(this XmlWriter writer, string localName, string ns, string value)
    {
        // Null and empty strings both omit the attribute entirely rather than writing an empty
        // one.
        if (!string.IsNullOrEmpty(value))
        {
            writer.WriteStartAttribute(localName, ns);
            writer.WriteString(value);
            writer.WriteEndAttribute();
        }
    }

    public static double ReadDouble(this XmlReader reader)
    {
        // XmlConvert parses the culture-independent XML Schema form, so "1.5" reads the same under
        // every locale, and an empty or malformed value throws FormatException.
        return XmlConvert.ToDouble(ReadTrimmedValue(reader));
    }

    /// <summary>
    /// Negative zero also equals 0 and is skipped, while NaN compares unequal to 0 and is written.
    /// </summary>
    public static void WriteOptionalAttribute(this XmlWriter writer, string localName, string ns, double value)
    {
        // Write value only if it's not a default value (0).
        if (value != 0)
        {
            writer.WriteStartAttribute(localName, ns);
            writer.WriteValue(value);
            writer.WriteEndAttribute();
        }
    }

    public static ColorSpec ReadColorSpec(this XmlReader reader)
    {
        // The {} escape is removed before ColorSpec.tcv parses the text.
        return ColorSpec.tcv(ReadTrimmedValue(reader));
    }

    public static void WriteOptionalAttribute(this XmlWriter writer, string localName, string ns, ColorSpec value)
    {
        // A null ColorSpec omits the attribute; otherwise its tct() text is written.
        if (value != null)
        {
            writer.WriteStartAttribute(localName, ns);
            writer.WriteString(value.tct());
            writer.WriteEndAttribute();
        }
    }

    public static void ValidateAttributes(this XmlReader reader)
    {
        // Every attribute must lie in one of the two special namespaces; the first one that does
        // not throws, leaving the reader on that attribute.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                if (!reader.IsSpecialNamespace())
                {
                    throw reader.CreateUnexpectedAttributeError();
                }
            }
            while (reader.MoveToNextAttribute());

            // Returns the reader to the element so the caller continues from the node it started
            // on.
            _ = reader.MoveToElement();
        }
    }

    public static void SkipElementContent(this XmlReader reader)
    {
        // Expects the reader on an element start. An empty element has no end tag, so one Read
        // moves past it.
        if (reader.IsEmptyElement)
        {
            // Position the reader on the next node following this element.
            _ = reader.Read();
        }
        else
        {
            _ = reader.Read();
            // MoveToContent skips whitespace, comments and processing instructions. Child text and
            // foreign elements are skipped whole, but an element in the namespace
            // IsDefaultNamespace names throws.
            while (reader.MoveToContent() != XmlNodeType.EndElement)
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.NamespaceURI == StringResources.GetString(1104274206)))
                {
                    throw reader.CreateUnexpectedElementError();
                }

                reader.Skip();
            }

            // Position the reader on the next node following this element.
            reader.ReadEndElement();
        }
    }

    public static FormatException CreateUnexpectedElementError(this XmlReader reader)
    {
        // Returned, not thrown; the message carries the node's namespace URI and local name.
        return reader.CreateError(string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104281509), reader.NamespaceURI, reader.LocalName), null);
    }

    public static FormatException CreateUnexpectedAttributeError(this XmlReader reader)
    {
        return reader.CreateError(string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104281540), reader.NamespaceURI, reader.LocalName), null);
    }

    public static FormatException CreateInvalidValueError(this XmlReader reader, string value)
    {
        return reader.CreateError(string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104281569), value), null);
    }

    public static FormatException CreateUnknownNameError(this XmlReader reader, string name)
    {
        return reader.CreateError(string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104281348), name), null);
    }

    public static FormatException CreateUnexpectedNodeError(this XmlReader reader, string name)
    {
        // Falls back to the current node's LocalName when no name is given, as ReadTrimmedValue
        // relies on.
        return reader.CreateError(string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104281381), name ?? reader.LocalName), null);
    }

    public static FormatException CreateError(this XmlReader reader, string message, Exception innerException)
    {
        // Every message is prefixed with the reader's BaseURI, which is empty for a reader made
        // over a bare stream, joined by a resource separator.
        return new FormatException(reader.BaseURI + StringResources.GetString(1104305685) + message, innerException);
    }
}

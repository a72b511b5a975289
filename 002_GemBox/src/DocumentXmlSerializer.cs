/*
 * Reads and writes a font family description as XML, for a loader that reports the types in
 * contentTypes. Load opens the source stream and passes it to ReadDocument. ReadDocument parses
 * either the family element itself or a wrapper whose following nodes are checked against the
 * running Windows version before ReadFamily parses the chosen one. ReadFamily reads the root
 * attributes, then hands each child collection to ReadFamilyName, ReadTypeface (with
 * ReadCharacterMetrics) or ReadFamilyMap, and builds a FontDocument from the results.
 * WriteDocument walks the same structure through the matching Write methods, so each reader and
 * writer pair must agree on element and attribute names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using GemBox.Drawing;

internal sealed class DocumentXmlSerializer : FontTableReaderBase
{
    public DocumentXmlSerializer()
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly string[] contentTypes = new[] {ResourceStrings.ResolveString(1898189138)};

    public override IEnumerable<string> ContentTypes => contentTypes;

    public override FontResource Load(StreamSource source)
    {
        // The using declaration disposes the stream when Load returns, so everything the resource
        // needs must be read by ReadDocument before then.
        using var stream = source.OpenStream();
        return ReadDocument(stream, source);
    }

    /// <summary>
    /// Chooses what to parse from the first start element: the family element is parsed at once,
    /// while the wrapper is searched for a version-matched node. Any other root is rejected.
    /// </summary>
    public static FontDocument ReadDocument(Stream stream, StreamSource source)
    {
        using var reader = XmlExtensions.CreateReader(stream);
        // IsStartElement calls MoveToContent first, so an XML declaration, comments and whitespace
        // before the root are passed over.
        if (reader.IsStartElement(ResourceStrings.ResolveString(1898189183), ResourceStrings.ResolveString(1898189160)))
        {
            return ReadFamily(reader, source);
        }
        else if (reader.IsStartElement(ResourceStrings.ResolveString(1898189226), ResourceStrings.ResolveString(1898189160)))
        {
            var osVersion = Environment.OSVersion;

            // Only Win32NT platforms search for a version match; on any other platform control
            // falls through to the format exception below.
            if (osVersion.Platform == PlatformID.Win32NT)
            {
                // Reads onward node by node until one carries a version attribute the running OS
                // version meets or exceeds. For example, OS 10.0 against 6.1 gives CompareTo >= 0
                // and that node is parsed, while against 11.0 it gives a negative result and the
                // search continues.
                while (reader.Read())
                {
                    if (XmlExtensions.TryGetVersionAttribute(reader, out Version? version) && (osVersion.Version.CompareTo(version) >= 0))
                    {
                        return ReadFamily(reader, source);
                    }
                }
            }
            // Reached when no node matched or the platform is not Win32NT; the message includes
            // the running OS version.
            throw XmlExtensions.CreateFormatException(reader, string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898189261), ResourceStrings.ResolveString(1898189183), ResourceStrings.ResolveString(1898189226), ResourceStrings.ResolveString(1898190336), osVersion), null);
        }
        throw XmlExtensions.CreateUnexpectedElementException(reader);
    }

    public static void WriteDocument(Stream stream, FontDocument document)
    {
        // Disposing the writer at the end of the method flushes the pending XML output to the
        // stream.
        using var writer = XmlExtensions.CreateWriter(stream);
        WriteFamily(writer, document);
    }

    /// <summary>
    /// Parses the element the reader is on into a FontDocument. At least one family name and one
    /// family map are required. Typefaces are optional and default to an empty array, and baseline
    /// and line spacing stay 0 when their attributes are absent.
    /// </summary>
    static FontDocument ReadFamily(XmlReader reader, StreamSource source)
    {
        // These collections stay null until their container is found with content, so an absent
        // container and an empty one both leave them null; the checks after the loop rely on this.
        List<ChildObject>? familyMaps = null;
        List<FaceSource>? typefaces = null;
        Dictionary<LanguageTag, string>? familyNames = null;
        bool isEmpty;
        double baseline = 0, lineSpacing = 0;
        // Read attributes.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                if (XmlExtensions.IsMainNamespace(reader))
                {
                    var name = reader.LocalName;
                    if (name == ResourceStrings.ResolveString(1898192494))
                    {
                        baseline = XmlExtensions.ReadDouble(reader);
                    }
                    else if (name == ResourceStrings.ResolveString(1898424565))
                    {
                        lineSpacing = XmlExtensions.ReadDouble(reader);
                    }
                    else if (name != ResourceStrings.ResolveString(1898190336))
                    {
                        throw XmlExtensions.CreateUnexpectedAttributeException(reader);
                    }
                }
                else if (!XmlExtensions.IsKnownNamespace(reader))
                {
                    throw XmlExtensions.CreateUnexpectedAttributeException(reader);
                }
            }
            while (reader.MoveToNextAttribute());
            // Returns the reader from the last attribute to the element itself, which
            // IsEmptyElement and Read below need.
            reader.MoveToElement();
        }
        // Read contents.
        if (reader.IsEmptyElement)
        {
            // A self-closing element has no end tag, so one Read moves past it, and ReadEndElement
            // must not be called.
            reader.Read();
        }
        else
        {
            reader.Read();
            // MoveToContent skips whitespace, comments and processing instructions, so the loop
            // sees only content nodes until the closing tag.
            while (reader.MoveToContent() != XmlNodeType.EndElement)
            {
                // Only elements in the document's own namespace are dispatched; everything else,
                // including foreign elements and text, is skipped whole by Skip below.
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ResourceStrings.ResolveString(1898189160))
                {
                    // Captured before Read, because after Read the reader sits on the next node
                    // and IsEmptyElement would describe that node instead.
                    isEmpty = reader.IsEmptyElement;
                    var name = reader.LocalName;
                    if (name == ResourceStrings.ResolveString(1898190393))
                    {
                        XmlExtensions.EnsureNoForeignAttributes(reader);
                        reader.Read();
                        if (isEmpty)
                        {
                            // An empty container has no end tag to consume and leaves its
                            // collection null.
                            continue;
                        }
                        familyNames = new Dictionary<LanguageTag, string>();
                        // The loop stops at the first node that is not a start element of the kind
                        // ReadFamilyName reads, and ReadEndElement then requires that node to be
                        // the container's end tag.
                        while (reader.IsStartElement(ResourceStrings.ResolveString(1898190435), ResourceStrings.ResolveString(1898190480)))
                        {
                            var entry = ReadFamilyName(reader);
                            // Dictionary.Add throws ArgumentException when two names share a
                            // language, so duplicate languages are rejected.
                            familyNames.Add(entry.Key, entry.Value);
                        }
                        reader.ReadEndElement();
                    }
                    else if (name == ResourceStrings.ResolveString(1898190430))
                    {
                        XmlExtensions.EnsureNoForeignAttributes(reader);
                        reader.Read();
                        if (isEmpty)
                        {
                            continue;
                        }
                        typefaces = new List<FaceSource>();
                        while (reader.IsStartElement(ResourceStrings.ResolveString(1898190501), ResourceStrings.ResolveString(1898189160)))
                        {
                            var typeface = ReadTypeface(reader);
                            // Keeps typefaces ordered by font key. The search returns true when
                            // the key is already present, which throws; otherwise its out index is
                            // used as the insertion point that keeps the order.
                            if (ListSearch.BinarySearch<FaceSource, FontKey2>(typefaces, typeface.GetFontKey(), out var index))
                            {
                                throw new ArgumentException(ResourceStrings.ResolveString(1898192581));
                            }
                            typefaces.Insert(index, typeface);
                        }
                        reader.ReadEndElement();
                    }
                    else if (name == ResourceStrings.ResolveString(1898190463))
                    {
                        XmlExtensions.EnsureNoForeignAttributes(reader);
                        reader.Read();
                        if (isEmpty)
                        {
                            continue;
                        }
                        familyMaps = new List<ChildObject>();
                        while (reader.IsStartElement(ResourceStrings.ResolveString(1898209670), ResourceStrings.ResolveString(1898189160)))
                        {
                            var map = ReadFamilyMap(reader);
                            // Each map is validated as soon as it is read, so an invalid map fails
                            // at its own position in the input.
                            ChildObjectCollection.ValidateItem(map);
                            // Caps the list size. With 65533 maps read, 65533 + 1 = 65534 is below
                            // 65535 and the map is added; with 65534 maps read, 65534 + 1 reaches
                            // 65535 and the read fails, so at most 65534 maps are accepted.
                            if ((familyMaps.Count + 1) >= ushort.MaxValue)
                            {
                                throw new InvalidOperationException(ResourceStrings.ResolveString(1898188973));
                            }
                            familyMaps.Add(map);
                        }
                        reader.ReadEndElement();
                    }
                    else
                    {
                        throw XmlExtensions.CreateUnexpectedElementException(reader);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consumes the family element's end tag, leaving the reader on the node after it.
            reader.ReadEndElement();
        }
        // An empty names container also leaves familyNames null, so both cases raise the same
        // invalid-value exception.
        if (familyNames is null || familyNames.Count == 0)
        {
            throw XmlExtensions.CreateInvalidValueException(reader, ResourceStrings.ResolveString(1898190435));
        }
        if (familyMaps is null || familyMaps.Count == 0)
        {
            throw XmlExtensions.CreateInvalidValueException(reader, ResourceStrings.ResolveString(1898209670));
        }
        // The lists are complete at this point, so the spare capacity left from growth is released
        // before they go to the document.
        typefaces?.TrimExcess();
        familyMaps.TrimExcess();
        var names = new ReadOnlyDictionaryWrapper(familyNames, true);
        IList<FaceSource>? typefaceList = typefaces;
        // A missing typefaces container becomes an empty array rather than null.
        return new FontDocument(baseline, lineSpacing, names, typefaceList ?? Array.Empty<FaceSource>(), familyMaps, source);
    }

    /// <summary>
    /// Writes the family element with three fixed attributes, then baseline and line spacing, then
    /// the child containers. The names and maps containers are always written, while the typefaces
    /// container is written only when at least one typeface exists.
    /// </summary>
    static void WriteFamily(XmlWriter writer, FontDocument document)
    {
        writer.WriteStartElement(ResourceStrings.ResolveString(1898189183), ResourceStrings.ResolveString(1898189160));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898322649), string.Empty, ResourceStrings.ResolveString(1898189160));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898420862), ResourceStrings.ResolveString(1898190546), ResourceStrings.ResolveString(1898190574));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898190649), ResourceStrings.ResolveString(1898190546), ResourceStrings.ResolveString(1898190480));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898192494), null, document.GetBaseline());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898424565), null, document.GetLineSpacing());
        writer.WriteStartElement(ResourceStrings.ResolveString(1898190393), ResourceStrings.ResolveString(1898189160));
        foreach (var keyValue in document.GetFamilyNames())
        {
            WriteFamilyName(writer, keyValue);
        }
        writer.WriteEndElement();
        // Typefaces are optional on read, so an empty list writes no container at all.
        if (document.GetTypefaces().Count > 0)
        {
            writer.WriteStartElement(ResourceStrings.ResolveString(1898190430), ResourceStrings.ResolveString(1898189160));
            foreach (var typeface in document.GetTypefaces())
            {
                WriteTypeface(writer, typeface);
            }
            writer.WriteEndElement();
        }
        writer.WriteStartElement(ResourceStrings.ResolveString(1898190463), ResourceStrings.ResolveString(1898189160));
        foreach (var map in document.GetFamilyMaps())
        {
            WriteFamilyMap(writer, map);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads one name element: the language comes from a namespaced attribute and the element text
    /// is the name. A missing language throws an unsupported-value exception and empty text throws
    /// an invalid-value exception. ReadElementContentAsString consumes the whole element, leaving
    /// the reader on the next node for the caller's loop.
    /// </summary>
    static KeyValuePair<LanguageTag, string> ReadFamilyName(XmlReader reader)
    {
        LanguageTag? language = null;
        // Read attributes.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                if ((reader.NamespaceURI == ResourceStrings.ResolveString(1898190574)) && (reader.LocalName == ResourceStrings.ResolveString(1898190638)))
                {
                    language = XmlExtensions.ReadTypedValue(reader);
                }
                else if (!XmlExtensions.IsKnownNamespace(reader))
                {
                    throw XmlExtensions.CreateUnexpectedAttributeException(reader);
                }
            }
            while (reader.MoveToNextAttribute());
            reader.MoveToElement();
        }
        if (language is null)
        {
            throw XmlExtensions.CreateUnsupportedValueException(reader, ResourceStrings.ResolveString(1898190638));
        }
        var value = reader.ReadElementContentAsString();
        if (string.IsNullOrEmpty(value))
        {
            throw XmlExtensions.CreateInvalidValueException(reader, ResourceStrings.ResolveString(1898190435));
        }
        return new KeyValuePair<LanguageTag, string>(language, value);
    }

    /// <summary>
    /// Mirrors ReadFamilyName: the language key goes into the namespaced attribute and the name
    /// becomes the element text.
    /// </summary>
    static void WriteFamilyName(XmlWriter writer, KeyValuePair<LanguageTag, string> entry)
    {
        writer.WriteStartElement(ResourceStrings.ResolveString(1898190435), ResourceStrings.ResolveString(1898190480));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898190638), ResourceStrings.ResolveString(1898190574), entry.Key);
        writer.WriteValue(entry.Value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Parses one typeface element into a CidFont. Style, weight and stretch start as Normal and
    /// each metric starts at 0.0, so absent attributes keep those values. A style, weight or
    /// stretch text that its TryParse rejects throws. The only child element accepted holds
    /// character metrics; an absent or empty one yields DefaultValues.Empty.
    /// </summary>
    static CidFont ReadTypeface(XmlReader reader)
    {
        FontStyle2 style = FontStyles.Normal;
        FontWeightValue weight = FontWeights.Normal;
        FontStretchValue stretch = FontStretches.Normal;
        var underlinePosition = 0.0;
        var underlineThickness = 0.0;
        var strikethroughPosition = 0.0;
        var strikethroughThickness = 0.0;
        var capsHeight = 0.0;
        var xHeight = 0.0;
        string? deviceFontName = null;
        DefaultValues? characterMetrics = null;
        // Read attributes.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                if (XmlExtensions.IsMainNamespace(reader))
                {
                    var name = reader.LocalName;
                    if (name == ResourceStrings.ResolveString(1898190624))
                    {
                        if (!FontStyles.TryParse(XmlExtensions.ReadStringValue(reader), out style))
                        {
                            throw XmlExtensions.CreateInvalidElementException(reader, null);
                        }
                    }
                    else if (name == ResourceStrings.ResolveString(1898419598))
                    {
                        if (!FontWeights.TryParse(XmlExtensions.ReadStringValue(reader), out weight))
                        {
                            throw XmlExtensions.CreateInvalidElementException(reader, null);
                        }
                    }
                    else if (name == ResourceStrings.ResolveString(1898190676))
                    {
                        if (!FontStretches.TryParse(XmlExtensions.ReadStringValue(reader), out stretch))
                        {
                            throw XmlExtensions.CreateInvalidElementException(reader, null);
                        }
                    }
                    else if (name == ResourceStrings.ResolveString(1898419672))
                    {
                        underlinePosition = XmlExtensions.ReadDouble(reader);
                    }
                    else if (name == ResourceStrings.ResolveString(1898419648))
                    {
                        underlineThickness = XmlExtensions.ReadDouble(reader);
                    }
                    else if (name == ResourceStrings.ResolveString(1898192572))
                    {
                        strikethroughPosition = XmlExtensions.ReadDouble(reader);
                    }
                    else if (name == ResourceStrings.ResolveString(1898192544))
                    {
                        strikethroughThickness = XmlExtensions.ReadDouble(reader);
                    }
                    else if (name == ResourceStrings.ResolveString(1898192541))
                    {
                        capsHeight = XmlExtensions.ReadDouble(reader);
                    }
                    else if (name == ResourceStrings.ResolveString(1898192526))
                    {
                        xHeight = XmlExtensions.ReadDouble(reader);
                    }
                    else if (name == ResourceStrings.ResolveString(1898190666))
                    {
                        deviceFontName = XmlExtensions.ReadStringValue(reader);
                    }
                    else
                    {
                        throw XmlExtensions.CreateUnexpectedAttributeException(reader);
                    }
                }
                else if (!XmlExtensions.IsKnownNamespace(reader))
                {
                    throw XmlExtensions.CreateUnexpectedAttributeException(reader);
                }
            }
            while (reader.MoveToNextAttribute());
            reader.MoveToElement();
        }
        // Read contents.
        if (reader.IsEmptyElement)
        {
            reader.Read();
        }
        else
        {
            reader.Read();
            while (reader.MoveToContent() != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ResourceStrings.ResolveString(1898189160))
                {
                    if (reader.LocalName == ResourceStrings.ResolveString(1898190711))
                    {
                        // Captured before Read for the same reason as in ReadFamily: Read moves
                        // the reader off this element.
                        var isEmptyElement = reader.IsEmptyElement;
                        XmlExtensions.EnsureNoForeignAttributes(reader);
                        reader.Read();
                        if (!isEmptyElement)
                        {
                            characterMetrics = new DefaultValues();
                            while (reader.IsStartElement(ResourceStrings.ResolveString(1898190727), ResourceStrings.ResolveString(1898189160)))
                            {
                                characterMetrics.Add(ReadCharacterMetrics(reader));
                            }
                            // Marked read-only once every entry is added, before the table is
                            // stored in the typeface.
                            characterMetrics.SetReadOnly(true);
                            reader.ReadEndElement();
                        }
                    }
                    else
                    {
                        throw XmlExtensions.CreateUnexpectedElementException(reader);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        // The key combines style, weight and stretch, and ReadFamily orders typefaces and rejects
        // duplicates by this key.
        return new CidFont(new FontKey2(style, weight, stretch), capsHeight, xHeight, underlinePosition, underlineThickness, strikethroughPosition, strikethroughThickness, deviceFontName, characterMetrics ?? DefaultValues.Empty, (Dictionary<int, double>?)null);
    }

    /// <summary>
    /// Writes style, weight and stretch through ToString. ReadTypeface parses them back with
    /// TryParse, so the ToString output must remain parseable. The metrics container is omitted
    /// when the table is empty, which ReadTypeface turns back into DefaultValues.Empty.
    /// </summary>
    static void WriteTypeface(XmlWriter writer, FaceSource typeface)
    {
        writer.WriteStartElement(ResourceStrings.ResolveString(1898190501), ResourceStrings.ResolveString(1898189160));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898190624), null, typeface.GetFontKey().GetStyle().ToString());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898419598), null, typeface.GetFontKey().GetWeight().ToString());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898190676), null, typeface.GetFontKey().GetStretch().ToString());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898419672), null, typeface.GetUnderlinePosition());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898419648), null, typeface.GetUnderlineThickness());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898192572), null, typeface.GetStrikethroughPosition());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898192544), null, typeface.GetStrikethroughThickness());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898192541), null, typeface.GetCapsHeight());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898192526), null, typeface.GetXHeight());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898190666), null, typeface.GetDeviceFontName());
        if (typeface.GetCharacterMetrics().Count > 0)
        {
            writer.WriteStartElement(ResourceStrings.ResolveString(1898190711), ResourceStrings.ResolveString(1898189160));
            foreach (var entry in typeface.GetCharacterMetrics())
            {
                WriteCharacterMetrics(writer, entry);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads one metrics entry. The key comes from the same namespaced attribute that
    /// ReadFamilyName uses for languages, and the metrics string comes from a main-namespace
    /// attribute; both are required. The key must parse fully as hexadecimal: if TryParseHex leaves
    /// position short of the key's length, for instance after two characters of a three-character
    /// key, the entry is rejected even though a prefix parsed.
    /// </summary>
    static KeyValuePair<int, GlyphInfo3> ReadCharacterMetrics(XmlReader reader)
    {
        string? key = null,
        metrics = null;
        // Read attributes.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                if ((reader.NamespaceURI == ResourceStrings.ResolveString(1898190574)) && (reader.LocalName == ResourceStrings.ResolveString(1898190638)))
                {
                    key = XmlExtensions.ReadStringValue(reader);
                }
                else if (XmlExtensions.IsMainNamespace(reader) && (reader.LocalName == ResourceStrings.ResolveString(1898190766)))
                {
                    metrics = XmlExtensions.ReadStringValue(reader);
                }
                else if (!XmlExtensions.IsKnownNamespace(reader))
                {
                    throw XmlExtensions.CreateUnexpectedAttributeException(reader);
                }
            }
            while (reader.MoveToNextAttribute());
            reader.MoveToElement();
        }
        // Consumes the element, content included, before the checks, so the caller's loop resumes
        // at the next node.
        XmlExtensions.SkipElementContent(reader);
        if (key is null)
        {
            throw XmlExtensions.CreateUnsupportedValueException(reader, ResourceStrings.ResolveString(1898190638));
        }
        if (metrics is null)
        {
            throw XmlExtensions.CreateUnsupportedValueException(reader, ResourceStrings.ResolveString(1898190766));
        }
        int position = 0;
        if (!ChildObject.TryParseHex(key, ref position, out var codePoint) || position < key.Length)
        {
            throw XmlExtensions.CreateInvalidElementException(reader, ResourceStrings.ResolveString(1898190638));
        }
        return new KeyValuePair<int, GlyphInfo3>(codePoint, new GlyphInfo3(metrics, true));
    }

    /// <summary>
    /// Formats the key with a resolved format string under the invariant culture;
    /// ReadCharacterMetrics requires the result to parse completely with TryParseHex.
    /// </summary>
    static void WriteCharacterMetrics(XmlWriter writer, KeyValuePair<int, GlyphInfo3> entry)
    {
        writer.WriteStartElement(ResourceStrings.ResolveString(1898190727), ResourceStrings.ResolveString(1898189160));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898190638), ResourceStrings.ResolveString(1898190574), entry.Key.ToString(ResourceStrings.ResolveString(1898330150), NumberFormatInfo.InvariantInfo));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898190766), null, entry.Value.GetMetrics());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds a ChildObject through its setters from up to four main-namespace attributes. Absent
    /// attributes leave the object's defaults, unknown main-namespace names throw and element
    /// content is skipped. Validation happens in ReadFamily after this returns.
    /// </summary>
    static ChildObject ReadFamilyMap(XmlReader reader)
    {
        var result = new ChildObject();
        // Read attributes.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                if (XmlExtensions.IsMainNamespace(reader))
                {
                    var name = reader.LocalName;
                    if (name == ResourceStrings.ResolveString(1898209697))
                    {
                        result.SetUnicodeRange(XmlExtensions.ReadStringValue(reader));
                    }
                    else if (name == ResourceStrings.ResolveString(1898325595))
                    {
                        result.SetSource(XmlExtensions.ReadStringValue(reader));
                    }
                    else if (name == ResourceStrings.ResolveString(1898188857))
                    {
                        result.SetSizeAdjust(XmlExtensions.ReadDouble(reader));
                    }
                    else if (name == ResourceStrings.ResolveString(1898209714))
                    {
                        result.SetFamily(XmlExtensions.ReadTypedValue(reader));
                    }
                    else
                    {
                        throw XmlExtensions.CreateUnexpectedAttributeException(reader);
                    }
                }
                else if (!XmlExtensions.IsKnownNamespace(reader))
                {
                    throw XmlExtensions.CreateUnexpectedAttributeException(reader);
                }
            }
            while (reader.MoveToNextAttribute());
            reader.MoveToElement();
        }
        XmlExtensions.SkipElementContent(reader);
        return result;
    }

    /// <summary>
    /// Writes the four attributes ReadFamilyMap accepts, under the same resolved names.
    /// </summary>
    static void WriteFamilyMap(XmlWriter writer, ChildObject map)
    {
        writer.WriteStartElement(ResourceStrings.ResolveString(1898209670), ResourceStrings.ResolveString(1898189160));
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898209697), null, map.GetUnicodeRange());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898325595), null, map.GetSource());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898188857), null, map.GetSizeAdjust());
        XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.ResolveString(1898209714), null, map.GetFamily());
        writer.WriteEndElement();
    }
}

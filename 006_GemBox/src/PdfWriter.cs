/*
 * Builds a ZIP package as a series of parts. Each page or embedded file becomes its own entry with
 * a recorded content type, and relations between parts are collected in memory. The constructor
 * writes the root relation and its target part at once. AddPage, AddEmbeddedFile, AddRootRelation
 * and WriteCoreProperties then add parts, and each one first calls EnsureWritable. Dispose writes
 * the rest from the collected state: a part listing the pages, one relations part per source, and
 * last a listing of content types. A write failure sets the faulted flag, after which further
 * calls throw and Dispose only closes the archive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

internal sealed class PdfWriter : IDisposable
{
    /// <summary>
    /// Opened in create mode with leaveOpen true, so disposing it completes the ZIP but leaves the
    /// caller's stream open. Each entry is written once, through its own stream.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ZipArchive archive;

    /// <summary>
    /// Set by the first Dispose call, so later calls return at once and EnsureWritable throws
    /// ObjectDisposedException.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    /// <summary>
    /// Set when writing a part fails or by MarkFaulted. Once set, EnsureWritable rejects every
    /// addition and Dispose skips the closing parts, because the archive may hold a partly written
    /// entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool faulted;

    /// <summary>
    /// Page part names in the order they were added. The count also numbers the next page, so the
    /// first page gets 1 and the third gets 3.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<string> pages = new List<string>();

    /// <summary>
    /// Maps every written part name to its content type. Keys ignore case, so in WriteXmlPart and
    /// WritePart a second name that differs only in case makes Add throw and marks the writer
    /// faulted.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Relations keyed by source part name, with the empty string for the package root. Each list
    /// keeps (type, target) pairs in insertion order, and that order decides their numbered ids in
    /// Dispose.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<string, List<KeyValuePair<string, string>>> relations = new Dictionary<string, List<KeyValuePair<string, string>>>(StringComparer.OrdinalIgnoreCase);

    internal PdfWriter(Stream stream)
    {
        archive = new ZipArchive(stream, ZipArchiveMode.Create, true);
        try
        {
            // Points the package root at the part written just below. Relations are only emitted
            // in Dispose, so recording this before the part exists is harmless.
            AddRelation(string.Empty, ResourceStrings.GetString(-1865084987), ResourceStrings.GetString(-1865085438));

            WriteXmlPart(ResourceStrings.GetString(-1865085438), ResourceStrings.GetString(-1865085344), _ =>
            {
                _.WriteStartElement(ResourceStrings.GetString(-1865085161), ResourceStrings.GetString(-1864920041));
                _.WriteStartElement(ResourceStrings.GetString(-1865085173), ResourceStrings.GetString(-1864920041));
                _.WriteAttributeString(ResourceStrings.GetString(-1865085085), ResourceStrings.GetString(-1865085098));
                _.WriteEndElement();
                _.WriteEndElement();
            });
        }
        catch
        {
            // Disposing closes the archive. If the failed write set faulted, Dispose writes
            // nothing more into it.
            Dispose();
            throw;
        }
    }

    /// <summary>
    /// Used for every XML part: UTF-8 without a byte order mark. CloseOutput is false, so disposing
    /// the XmlWriter leaves the entry stream for its own using block to close.
    /// </summary>
    private static XmlWriterSettings CreateWriterSettings()
    {
        return new XmlWriterSettings()
        {
            Encoding = new UTF8Encoding(false),
            CloseOutput = false
        };
    }

    /// <summary>
    /// Skips the element when the value is null or empty, so missing metadata leaves no empty
    /// element.
    /// </summary>
    private static void WriteOptionalElement(XmlWriter writer, string localName, string ns, string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            writer.WriteElementString(localName, ns, value);
        }
    }

    /// <summary>
    /// Writes nothing for null. Otherwise it writes the date in round-trip form that keeps its
    /// Kind, so a UTC value ends in Z and a local one carries its offset.
    /// </summary>
    private static void WriteOptionalDate(XmlWriter writer, string localName, string ns, DateTime? value)
    {
        if (value != null)
        {
            writer.WriteStartElement(localName, ns);
            // Only elements in this one namespace get the extra attribute. In WriteCoreProperties
            // that applies to the first two dates but not the third.
            if (ns == ResourceStrings.GetString(-1865215874))
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865215828), ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865215854), ResourceStrings.GetString(-1865214211));
            }
            writer.WriteString(XmlConvert.ToString(value.Value, XmlDateTimeSerializationMode.RoundtripKind));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one compressed XML entry through the callback, then records its content type only
    /// after the entry closed without error. Any exception, including a duplicate name in
    /// contentTypes, sets faulted.
    /// </summary>
    private void WriteXmlPart(string partName, string contentType, Action<XmlWriter> write)
    {
        try
        {
            // The XmlWriter is disposed before the entry stream, which flushes its buffered XML
            // into the entry before the entry closes.
            using (var stream = archive.CreateEntry(partName, CompressionLevel.Optimal).Open())
                using (var writer = XmlWriter.Create(stream, CreateWriterSettings()))
                {
                    write(writer);
                }
            contentTypes.Add(partName, contentType);
        }
        catch
        {
            faulted = true;
            throw;
        }
    }

    /// <summary>
    /// Copies content from its current position into a new entry, stored uncompressed when compress
    /// is false. Callers must rewind the stream first, as AddPage does.
    /// </summary>
    private void WritePart(string partName, string contentType, Stream content, bool compress)
    {
        try
        {
            using (var stream = archive.CreateEntry(partName, compress ? CompressionLevel.Optimal : CompressionLevel.NoCompression).Open())
            {
                content.CopyTo(stream);
            }
            contentTypes.Add(partName, contentType);
        }
        catch
        {
            faulted = true;
            throw;
        }
    }

    /// <summary>
    /// Adds a (type, target) pair under source and creates the list on first use. An identical pair
    /// already present is ignored, so repeated calls never produce duplicate relations.
    /// </summary>
    private void AddRelation(string source, string type, string target)
    {
        List<KeyValuePair<string, string>> list;
        if (!relations.TryGetValue(source, out list))
        {
            relations.Add(source, list = new List<KeyValuePair<string, string>>());
        }
        // Pairs compare ordinally and with case, while source keys match ignoring case.
        foreach (var relation in list)
            if (relation.Key == type && relation.Value == target)
            {
                return;
            }
        list.Add(new KeyValuePair<string, string>(type, target));
    }

    /// <summary>
    /// Called first by every adding method, so nothing reaches the archive after Dispose or after a
    /// failed write.
    /// </summary>
    private void EnsureWritable()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(ResourceStrings.GetString(-1865085279));
        }
        if (faulted)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865085312));
        }
    }

    /// <summary>
    /// Lets a caller whose own writing failed block all later additions. Dispose then only closes
    /// the archive.
    /// </summary>
    internal void MarkFaulted()
    {
        //  No more writing!
        faulted = true;
    }

    internal void AddRootRelation(string target)
    {
        EnsureWritable();
        // The source is the same name the page listing part gets in Dispose, so the relation is
        // attached to that part. The target is the part name behind the same prefix used for every
        // relation target.
        AddRelation(ResourceStrings.GetString(-1865085098), ResourceStrings.GetString(-1865085244), ResourceStrings.GetString(-1865223420) + target);
    }

    /// <summary>
    /// Writes one page as its own part. It builds the XML in memory around the caller's content,
    /// stores it compressed, and then appends its name to pages. writeContent receives the page's
    /// own part name.
    /// </summary>
    internal void AddPage(double width, double height, Action<XmlWriter, string> writeContent)
    {
        EnsureWritable();

        var partName = ResourceStrings.GetString(-1865085691) + (pages.Count + 1).ToString(CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1864922023);
        try
        {
            // The negated test makes NaN fail along with zero, negatives and infinity. The throw
            // is inside the try, so a bad size also marks the writer faulted.
            if (!(width > 0) || double.IsInfinity(width))
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865085572), ResourceStrings.GetString(-1865085599));
            }
            if (!(height > 0) || double.IsInfinity(height))
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865085510), ResourceStrings.GetString(-1865085599));
            }
            // Buffering in memory means the archive entry is only created once the page XML is
            // complete, so a throwing content callback leaves no partial page entry.
            using (var memoryStream = new MemoryStream())
            {
                using (var xmlWriter = XmlWriter.Create(memoryStream, CreateWriterSettings()))
                {
                    xmlWriter.WriteStartElement(ResourceStrings.GetString(-1865085521), ResourceStrings.GetString(-1864920041));
                    xmlWriter.WriteAttributeString(ResourceStrings.GetString(-1865388686), ResourceStrings.GetString(-1865397184), ResourceStrings.GetString(-1865291817), ResourceStrings.GetString(-1865328370));
                    // Scales by 96/72, so a width of 612 becomes 816.
                    xmlWriter.WriteAttributeString(ResourceStrings.GetString(-1865030280), XmlDrawingContext.FormatNumber(width * (96d / 72d)));
                    xmlWriter.WriteAttributeString(ResourceStrings.GetString(-1865085537), XmlDrawingContext.FormatNumber(height * (96d / 72d)));
                    writeContent(xmlWriter, partName);
                    xmlWriter.WriteEndElement();
                }
                // Rewinds so WritePart copies the XML from its start.
                memoryStream.Position = 0;
                WritePart(partName, ResourceStrings.GetString(-1865085566), memoryStream, true);
            }
            // Added only after the part is written, so a failed page is never listed.
            pages.Add(partName);
        }
        catch
        {
            faulted = true;
            throw;
        }
    }

    /// <summary>
    /// Writes an embedded part once, and relates it to source on every call. A partName already
    /// present with the same content type is reused without calling write. A different content type
    /// throws without marking the writer faulted. Returns the same prefixed string used as the
    /// relation target.
    /// </summary>
    internal string AddEmbeddedFile(string source, string partName, string contentType, Action<Stream> write, bool compress)
    {
        EnsureWritable();
        if (!contentTypes.ContainsKey(partName))
        {
            try
            {
                using (var stream = archive.CreateEntry(partName, compress ? CompressionLevel.Optimal : CompressionLevel.NoCompression).Open())
                {
                    write(stream);
                }
                contentTypes.Add(partName, contentType);
            }
            catch
            {
                faulted = true;
                throw;
            }
        }
        else if (contentTypes[partName] != contentType)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865085473));
        }
        // AddRelation drops identical pairs, so relating the same file to the same source twice
        // yields one relation.
        AddRelation(source, ResourceStrings.GetString(-1865085931), ResourceStrings.GetString(-1865223420) + partName);

        return ResourceStrings.GetString(-1865223420) + partName;
    }

    /// <summary>
    /// Adds a root relation and writes one XML part of metadata fields looked up by key. String
    /// fields come from FormatDate and dates from TryParseDate, and a missing value omits its
    /// element. A second call fails on the duplicate part name in WriteXmlPart and marks the writer
    /// faulted.
    /// </summary>
    internal void WriteCoreProperties(ISignatureDetails metadata)
    {
        EnsureWritable();
        AddRelation(string.Empty, ResourceStrings.GetString(-1865389569), ResourceStrings.GetString(-1864993620));
        WriteXmlPart(ResourceStrings.GetString(-1865085868), ResourceStrings.GetString(-1865389648), _ =>
        {
            _.WriteStartElement(ResourceStrings.GetString(-1865215576), ResourceStrings.GetString(-1865215585), ResourceStrings.GetString(-1865215606));
            _.WriteAttributeString(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865215988), null, ResourceStrings.GetString(-1865215874));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865215774), ResourceStrings.GetString(-1865215606), metadata.FormatDate(ResourceStrings.GetString(-1865338400), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865215789), ResourceStrings.GetString(-1865215606), metadata.FormatDate(ResourceStrings.GetString(-1865338458), new[] { ResourceStrings.GetString(-1865085007) }));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865214161), ResourceStrings.GetString(-1865215965), metadata.FormatDate(ResourceStrings.GetString(-1865338483), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865214191), ResourceStrings.GetString(-1865215965), metadata.FormatDate(ResourceStrings.GetString(-1865308780), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865083122), ResourceStrings.GetString(-1865215965), metadata.FormatDate(ResourceStrings.GetString(-1865308763), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865214193), ResourceStrings.GetString(-1865215606), metadata.FormatDate(ResourceStrings.GetString(-1865338415), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865214096), ResourceStrings.GetString(-1865215965), metadata.FormatDate(ResourceStrings.GetString(-1865142071), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865214111), ResourceStrings.GetString(-1865215606), metadata.FormatDate(ResourceStrings.GetString(-1865338878), new[] { ResourceStrings.GetString(-1865085011) }));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865214021), ResourceStrings.GetString(-1865215606), metadata.FormatDate(ResourceStrings.GetString(-1865085032), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865214036), ResourceStrings.GetString(-1865215965), metadata.FormatDate(ResourceStrings.GetString(-1865338455), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865214050), ResourceStrings.GetString(-1865215965), metadata.FormatDate(ResourceStrings.GetString(-1865338545), Array.Empty<string>()));
            WriteOptionalElement(_, ResourceStrings.GetString(-1865264271), ResourceStrings.GetString(-1865215606), metadata.FormatDate(ResourceStrings.GetString(-1865085047), Array.Empty<string>()));
            // Each date is written only when TryParseDate returns a value. These two use the
            // namespace that gets the extra attribute in WriteOptionalDate.
            WriteOptionalDate(_, ResourceStrings.GetString(-1865214147), ResourceStrings.GetString(-1865215874), metadata.TryParseDate(ResourceStrings.GetString(-1865338430), new[] { ResourceStrings.GetString(-1864917155), ResourceStrings.GetString(-1865338823) }));
            WriteOptionalDate(_, ResourceStrings.GetString(-1865214134), ResourceStrings.GetString(-1865215874), metadata.TryParseDate(ResourceStrings.GetString(-1865338858), new[] { ResourceStrings.GetString(-1865084933), ResourceStrings.GetString(-1865084948) }));
            WriteOptionalDate(_, ResourceStrings.GetString(-1865214116), ResourceStrings.GetString(-1865215606), metadata.TryParseDate(ResourceStrings.GetString(-1865338770), new[] { ResourceStrings.GetString(-1865338768) }));
            _.WriteEndElement();
        });
    }

    /// <summary>
    /// Finishes the package once. It writes the page listing, the relations parts and the content
    /// type listing, and the finally block closes the archive even if one of these writes throws.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        // Set before writing, so if a closing part throws, a second Dispose does not try again.
        disposed = true;
        try
        {
            if (faulted)
            {
                return;
            }

            WriteXmlPart(ResourceStrings.GetString(-1865085098), ResourceStrings.GetString(-1865085876), _ =>
            {
                _.WriteStartElement(ResourceStrings.GetString(-1865085819), ResourceStrings.GetString(-1864920041));
                // Pages appear in the order AddPage completed them. Each reference is a fixed
                // prefix plus only the file name of the page part.
                foreach (string pageName in pages)
                {
                    _.WriteStartElement(ResourceStrings.GetString(-1865085711), ResourceStrings.GetString(-1864920041));
                    _.WriteAttributeString(ResourceStrings.GetString(-1865085085), ResourceStrings.GetString(-1865085713) + Path.GetFileName(pageName));
                    _.WriteEndElement();
                }
                _.WriteEndElement();
            });

            foreach (var kvp in relations)
            {
                var key = kvp.Key;
                // The root key maps to one fixed name. Any other source keeps its folder, then a
                // fixed segment, its file name and a suffix, so a/b/c becomes a/b/ + segment + c +
                // suffix. A source with no slash gets no folder.
                var relationsName = key.Length == 0 ? ResourceStrings.GetString(-1865084422) : key.Substring(0, key.LastIndexOf('/') + 1) + ResourceStrings.GetString(-1865086390) + Path.GetFileName(key) + ResourceStrings.GetString(-1865392107);

                    WriteXmlPart(relationsName, ResourceStrings.GetString(-1865388751), _ =>
                    {
                        _.WriteStartElement(ResourceStrings.GetString(-1865389553), ResourceStrings.GetString(-1865392103));
                        // Ids restart at 1 in each relations part and follow list order, so a
                        // source's second relation gets the prefix followed by 2.
                        int i = 1;
                        foreach (var relation in kvp.Value)
                        {
                            _.WriteStartElement(ResourceStrings.GetString(-1865389445), ResourceStrings.GetString(-1865392103));
                            _.WriteAttributeString(ResourceStrings.GetString(-1865392058), ResourceStrings.GetString(-1865388873) + (i++).ToString(CultureInfo.InvariantCulture));
                            _.WriteAttributeString(ResourceStrings.GetString(-1865392051), relation.Key);
                            _.WriteAttributeString(ResourceStrings.GetString(-1865389440), relation.Value);
                            _.WriteEndElement();
                        }
                        _.WriteEndElement();
                    });
            }

            // Written last and directly, not through WriteXmlPart, so every part recorded before
            // it appears in the listing.
            using (var stream = archive.CreateEntry(ResourceStrings.GetString(-1865388549), CompressionLevel.Optimal).Open())
                using (var writer = XmlWriter.Create(stream, CreateWriterSettings()))
                {
                    writer.WriteStartElement(ResourceStrings.GetString(-1865388591), ResourceStrings.GetString(-1865388603));
                    // Carries the same content type given to the relations parts, ahead of the
                    // per-part entries.
                    writer.WriteStartElement(ResourceStrings.GetString(-1865181186), ResourceStrings.GetString(-1865388603));
                    writer.WriteAttributeString(ResourceStrings.GetString(-1865389054), ResourceStrings.GetString(-1865388340));
                    writer.WriteAttributeString(ResourceStrings.GetString(-1865388942), ResourceStrings.GetString(-1865388751));
                    writer.WriteEndElement();
                    foreach (var kvp in contentTypes)
                    {
                        writer.WriteStartElement(ResourceStrings.GetString(-1865388960), ResourceStrings.GetString(-1865388603));
                        // Each part name gets the same prefix used for relation targets.
                        writer.WriteAttributeString(ResourceStrings.GetString(-1865388975), ResourceStrings.GetString(-1865223420) + kvp.Key);
                        writer.WriteAttributeString(ResourceStrings.GetString(-1865388942), kvp.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
        }
        finally
        {
            archive.Dispose();
        }
    }
}

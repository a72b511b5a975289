/*
 * Holds several independent internal helpers: a PackBits codec stream wrapper, a fixed default
 * settings object, an EMF-style record document, a writer for signed-properties XML, paragraph and
 * line helpers for charts, a byte blob with a lazily parsed header and entry table, and a
 * singleton three-component device RGB color space. EmfDocument.Read parses a header record, then
 * records until a footer, and Write emits them back in that order. SignatureManifestWriter writes
 * the same property tree twice: plainly for WriteXml, and in canonical mode for ReadBinary, which
 * hashes it. ProtectedBlob keeps either raw bytes or parsed parts and derives the other side on
 * demand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

/// <summary>
/// Forwards the stream, memory pool and image dimensions to the base codec with NumericMode.None,
/// and always reports PackBits as its compression filter.
/// </summary>
internal sealed class PooledStreamFilter : CodecStreamBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.Buffers.IMemoryOwner<byte>? memoryOwner;
    public PooledStreamFilter(System.IO.Stream stream, MemoryPool bitData, int width, int height)
        : base(stream, bitData, width, height, NumericMode.None) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ColorSettings GetCompressionFilter() =>
        ColorSettings.PackBits;
    protected override void Dispose2(bool disposing) {
        // The null-conditional call makes disposal a no-op when no memory owner is held.
        memoryOwner?.Dispose();
    }
}
internal static class ConfigDefaults {
    public static readonly SettingsBuilder DefaultConfig;
    /// <summary>
    /// Runs once, before DefaultConfig is first read: two key/value pairs go into a builder, and
    /// Build turns them into the shared config object.
    /// </summary>
    static ConfigDefaults() {
        var clrFormat = new SettingsBuilder();
        clrFormat.Add(StringTable.GetString(-1060891550), StringTable.GetString(-1060891579));
        clrFormat.Add(StringTable.GetString(-1060891560), StringTable.GetString(-1060891208));
        DefaultConfig = clrFormat.Build();
    }
}
internal sealed partial class EmfDocument {
    /// <summary>
    /// Nullable only in its declaration; both constructor paths assign it through SetRecords, so
    /// GetRecords can use the null-forgiving operator.
    /// </summary>
    private List<EmfRecord>? records;
    private EmfDocument(
        EmfHeaderRecord emfHeader,
        List<EmfRecord> records,
        EmfFooterRecord emfEof)
    {
        this.SetHeader(emfHeader);
        this.SetRecords(records);
        this.footer = emfEof;
    }
    public EmfHeaderRecord GetHeader() => header;
    public void SetHeader(EmfHeaderRecord value) => header = value;
    public List<EmfRecord> GetRecords() => records!;
    public void SetRecords(List<EmfRecord> value) => records = value;
    public EmfFooterRecord GetFooter() => footer;
    /// <summary>
    /// A null record list becomes a new empty list, and a null footer becomes a freshly created
    /// footer, so the constructor never receives nulls for either.
    /// </summary>
    public static EmfDocument Create(EmfHeaderRecord emfHeader, List<EmfRecord>? records, EmfFooterRecord? emfEof) {
        return new EmfDocument(
            emfHeader,
            records ?? new List<EmfRecord>(),
            emfEof ?? EmfFooterRecord.Create());
    }
    /// <summary>
    /// The file stream is disposed when this method returns, so Read must consume everything it
    /// needs from the stream before then.
    /// </summary>
    public static EmfDocument OpenFile(string filePath) {
        using var inputStream = File.OpenRead(filePath);
        return Read(inputStream);
    }
    public static EmfDocument Read(Stream inputStream) {
        var glyphHandles = new Dictionary<uint, ObjectHandle>();
        // The same handle dictionary goes to every ReadRecord call in one read. The first record
        // must come out as a header record; anything else throws InvalidEmfException.
        var header = EmfRecord.ReadRecord(inputStream, glyphHandles) as EmfHeaderRecord;
        if (header == null)
            throw new InvalidEmfException(StringTable.GetString(-1060702068));
        // Moves to the absolute offset header.GetSize() (counted from a stream that starts at 0),
        // skipping any header bytes ReadRecord left unread. Example: header size 108, position 88
        // after reading, so the seek is +20.
        inputStream.Seek(
            header.GetSize() - inputStream.Position,
            SeekOrigin.Current);
        // The declared count includes the header and the footer, hence minus 2. Capacity is capped
        // by the remaining bytes divided by 8, so a huge declared count cannot force a huge
        // allocation. Example: 1,000,000 declared and 800 bytes left gives capacity 100; negative
        // values become 0.
        var declaredRecords = (long)header.GetRecordCount() - 2;
        var availableRecords = Math.Max(0L, (inputStream.Length - inputStream.Position) / 8);
        var records = new List<EmfRecord>((int)Math.Max(0L, Math.Min(declaredRecords, availableRecords)));
        // Reading stops at the first footer record. Running out of stream before a footer falls
        // through to the exception below.
        while (inputStream.Position < inputStream.Length) {
            var record = EmfRecord.ReadRecord(inputStream, glyphHandles);
            if (record is EmfFooterRecord metaFileEOF)
                return new EmfDocument(header, records, metaFileEOF);
            records.Add(record);
        }
        throw new InvalidEmfException(StringTable.GetString(-1060701973));
    }
    public static bool TryGetSize(
        Stream inputStream,
        out PageSize imageSize)
    {
        // Convenience overload that discards the DPI.
        return TryGetSize(inputStream, out imageSize, out _);
    }
    public static bool TryGetSize(
        Stream inputStream,
        out PageSize imageSize,
        out double physicalDpi)
    {
        // Parses the whole document just to get at the header. Any exception yields false, with a
        // default size and NaN DPI, and leaves the stream wherever reading stopped.
        try {
            var header = Read(inputStream).GetHeader();
            imageSize = header.GetBounds().ToSize();
            physicalDpi = header.GetDpi();
            return true;
        } catch {
            imageSize = default;
            physicalDpi = double.NaN;
            return false;
        }
    }
    /// <summary>
    /// Writes the header, then the records in list order, then the footer. Header counts are not
    /// recomputed here, so call UpdateHeaderCounts first after changing the records.
    /// </summary>
    public void Write(Stream outputStream) {
        this.GetHeader().Write(outputStream);
        foreach (var record in this.GetRecords())
            record.Write(outputStream);
        this.GetFooter().Write(outputStream);
    }
    /// <summary>
    /// Starts from a fixed 88 bytes for the header, then adds every record size and the footer
    /// size. Only the four object-creating record types listed below count toward the handle count,
    /// and the record count adds 2 for header and footer. Example: records of 20, 24 and 16 bytes
    /// (one of them a pen) with a 20-byte footer give a file size of 168, a handle count of 1 and a
    /// record count of 5.
    /// </summary>
    public void UpdateHeaderCounts() {
        var byteCount = 88U;
        var handleCount = 0;
        foreach (var record in this.GetRecords()) {
            byteCount += record.GetSize();
            switch (record.GetRecordType()) {
            case MetafileRecordType.EMR_EXTCREATEPEN:
            case MetafileRecordType.EMR_EXTCREATEFONTINDIRECTW:
            case MetafileRecordType.EMR_CREATEPEN:
            case MetafileRecordType.EMR_CREATEBRUSHINDIRECT:
                handleCount++;
                break;
            }
        }
        byteCount += this.GetFooter().GetSize();
        this.GetHeader().SetFileSize(byteCount);
        // The ushort cast keeps only the low 16 bits of a handle count above 65535.
        this.GetHeader().SetHandleCount((ushort)handleCount);
        this.GetHeader().SetRecordCount((uint)(this.GetRecords().Count + 2));
    }
}
/// <summary>
/// Stores signature metadata and writes it as an XML part. The same property tree is used for
/// output and, in canonical form, as input to a hash.
/// </summary>
internal sealed class SignatureManifestWriter : IXmlPart {
    private readonly ValueRecord signatureRecord;
    private readonly string? comments;
    private readonly string? lastModifiedBy;
    private readonly string? revProvId;
    private readonly string? revId;
    private readonly string? remDateMs;
    private readonly string? remDateUtc;
    private readonly KeyAlgorithm metadataFormat;
    private readonly IList<Certificate> certificateChain;
    public SignatureManifestWriter(
        ValueRecord certificate,
        string? comments,
        string? lastModifiedBy,
        string? revProvId,
        string? revId,
        string? remDateMs,
        string? remDateUtc,
        KeyAlgorithm metadataFormat,
        IList<Certificate> certificateChain)
    {
        this.signatureRecord = certificate;
        this.comments = comments;
        this.lastModifiedBy = lastModifiedBy;
        this.revProvId = revProvId;
        this.revId = revId;
        this.remDateMs = remDateMs;
        this.remDateUtc = remDateUtc;
        this.metadataFormat = metadataFormat;
        this.certificateChain = certificateChain;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool ShouldSerialize() => false;
    [System.Runtime.CompilerServices.SpecialName]
    public string GetContentType() =>
        StringTable.GetString(-1060767697);
    [System.Runtime.CompilerServices.SpecialName]
    public string GetPartName() =>
        StringTable.GetString(-1060767720);
    /// <summary>
    /// Writes an outer element, then a prefixed, namespaced element with one attribute. The
    /// properties go in non-canonical mode, then the certificate values, and two end calls close
    /// both elements.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter output) {
        output.WriteStartElement(StringTable.GetString(-1060772532));
        output.WriteStartElement(
            StringTable.GetString(-1060767646),
            StringTable.GetString(-1060767621),
            StringTable.GetString(-1060767650));
        output.WriteAttributeString(
            StringTable.GetString(-1060853508),
            StringTable.GetString(-1060767306));
        this.WriteProperties(output, false);
        this.WriteCertificateValues(output);
        output.WriteEndElement();
        output.WriteEndElement();
    }
    /// <summary>
    /// In canonical mode two extra attributes are written before the common one; otherwise both
    /// modes emit identical content. Signed properties must precede data-object properties.
    /// </summary>
    private void WriteProperties(System.Xml.XmlWriter output, bool canonicalize) {
        output.WriteStartElement(
            StringTable.GetString(-1060767359),
            StringTable.GetString(-1060767650));
        if (canonicalize) {
            output.WriteAttributeString(
                StringTable.GetString(-1060669574),
                StringTable.GetString(-1060772543));
            output.WriteAttributeString(
                StringTable.GetString(-1060767256),
                StringTable.GetString(-1060767650));
        }
        output.WriteAttributeString(
            StringTable.GetString(-1060855130),
            StringTable.GetString(-1060767233));
        this.WriteSignedProperties(output);
        this.WriteDataObjectProperties(output);
        output.WriteEndElement();
    }
    /// <summary>
    /// The signature timestamp is formatted with a string-table format string under the invariant
    /// culture, so the output does not vary with the machine's locale.
    /// </summary>
    private void WriteSignedProperties(System.Xml.XmlWriter output) {
        output.WriteStartElement(
            StringTable.GetString(-1060767296),
            StringTable.GetString(-1060767650));
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060891387),
            StringTable.GetString(-1060767650),
            this.signatureRecord.GetTimestamp().ToString(
                StringTable.GetString(-1060767456),
                CultureInfo.InvariantCulture));
        this.WriteCertificate(output);
        WritePolicy(output);
        this.WriteProductionPlace(output);
        this.WriteRole(output);
        output.WriteEndElement();
    }
    /// <summary>
    /// Decodes the owner certificate with the record's kind, then hashes the decoded GetSignature
    /// bytes using the algorithm named by GetLabel. It writes that digest in Base64 with its
    /// algorithm name, followed by the issuer name and serial number, inside three nested elements.
    /// </summary>
    private void WriteCertificate(System.Xml.XmlWriter output) {
        var signedData = this.signatureRecord.GetKind().Decode(
            this.signatureRecord.GetOwner());
        var hashAlg = HashAlgorithm.Create(this.signatureRecord.GetLabel());
        output.WriteStartElement(
            StringTable.GetString(-1060890955),
            StringTable.GetString(-1060767650));
        output.WriteStartElement(
            StringTable.GetString(-1060767481),
            StringTable.GetString(-1060767650));
        output.WriteStartElement(
            StringTable.GetString(-1060767462),
            StringTable.GetString(-1060767650));
        XmlWriterExtensions.WriteAttributedElement(
            output,
            AlgorithmNames.GetAlgorithmNameFromValue(this.signatureRecord.GetLabel()),
            Convert.ToBase64String(hashAlg.ComputeHash(signedData.GetSignature())));
        output.WriteEndElement();
        output.WriteStartElement(
            StringTable.GetString(-1060767381),
            StringTable.GetString(-1060767650));
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060767370),
            signedData.GetSubject().Format());
        // The hex serial is first parsed into a long, so "1F" is written as "31". When that parse
        // fails, for example because the value is too long for a long, the fallback parser is
        // tried; if both fail, the serial element is left out.
        if (long.TryParse(
            signedData.GetSerial(),
            NumberStyles.HexNumber,
            CultureInfo.InvariantCulture,
            out var issuerSerialNumber))
        {
            XmlWriterExtensions.WriteElement(
                output,
                StringTable.GetString(-1060767421),
                issuerSerialNumber.ToString(CultureInfo.InvariantCulture));
        } else {
            if (HexFallbackParser.TryParse(signedData.GetSerial(), out var parsedIssuerSerialNumber)) {
                XmlWriterExtensions.WriteElement(
                    output,
                    StringTable.GetString(-1060767421),
                    parsedIssuerSerialNumber);
            }
        }
        output.WriteEndElement();
        output.WriteEndElement();
        output.WriteEndElement();
    }
    /// <summary>
    /// Static because it writes only fixed element names and an empty inner value; it uses no
    /// instance state.
    /// </summary>
    private static void WritePolicy(System.Xml.XmlWriter output) {
        output.WriteStartElement(
            StringTable.GetString(-1060767062),
            StringTable.GetString(-1060767650));
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060767094),
            StringTable.GetString(-1060767650),
            string.Empty);
        output.WriteEndElement();
    }
    /// <summary>
    /// The whole block is skipped only when all four of these values are null; if any one is set,
    /// all four child elements are written.
    /// </summary>
    private void WriteProductionPlace(System.Xml.XmlWriter output) {
        if (
            this.lastModifiedBy == null &&
            this.revProvId == null &&
            this.revId == null &&
            this.remDateMs == null)
        {
            return;
        }
        output.WriteStartElement(
            StringTable.GetString(-1060766993),
            StringTable.GetString(-1060767650));
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060767026),
            StringTable.GetString(-1060767650),
            this.lastModifiedBy);
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060767039),
            StringTable.GetString(-1060767650),
            this.revProvId);
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060767185),
            StringTable.GetString(-1060767650),
            this.revId);
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060767176),
            StringTable.GetString(-1060767650),
            this.remDateMs);
        output.WriteEndElement();
    }
    /// <summary>
    /// Written only when remDateUtc is set; the value goes inside two wrapper elements.
    /// </summary>
    private void WriteRole(System.Xml.XmlWriter output) {
        if (this.remDateUtc == null)
            return;
        output.WriteStartElement(
            StringTable.GetString(-1060767222),
            StringTable.GetString(-1060767650));
        output.WriteStartElement(
            StringTable.GetString(-1060767205),
            StringTable.GetString(-1060767650));
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060767130),
            StringTable.GetString(-1060767650),
            this.remDateUtc);
        output.WriteEndElement();
        output.WriteEndElement();
    }
    private void WriteDataObjectProperties(System.Xml.XmlWriter output) {
        // Skipped entirely when no metadata format is chosen; WriteDataObjectFormat repeats the
        // same check.
        if (this.metadataFormat == KeyAlgorithm.None)
            return;
        output.WriteStartElement(
            StringTable.GetString(-1060767120),
            StringTable.GetString(-1060767650));
        output.WriteStartElement(
            StringTable.GetString(-1060767151),
            StringTable.GetString(-1060767650));
        this.WriteDataObjectFormat(output);
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060766800),
            StringTable.GetString(-1060767650),
            string.Empty);
        this.WriteComments(output);
        output.WriteEndElement();
        output.WriteEndElement();
    }
    private void WriteDataObjectFormat(System.Xml.XmlWriter output) {
        if (this.metadataFormat == KeyAlgorithm.None)
            return;
        // The chosen format selects an entry whose identifier and description become the two child
        // elements.
        var packageContent = CryptoTables.KeyInfos[this.metadataFormat];
        output.WriteStartElement(
            StringTable.GetString(-1060766821),
            StringTable.GetString(-1060767650));
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060766750),
            StringTable.GetString(-1060767650),
            packageContent.GetIdentifier());
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060766733),
            StringTable.GetString(-1060767650),
            packageContent.GetDescription());
        output.WriteEndElement();
    }
    private void WriteComments(System.Xml.XmlWriter output) {
        // Omitted when no comments were supplied.
        if (this.comments == null)
            return;
        output.WriteStartElement(
            StringTable.GetString(-1060766755),
            StringTable.GetString(-1060767650));
        XmlWriterExtensions.WriteElement(
            output,
            StringTable.GetString(-1060766916),
            StringTable.GetString(-1060767650),
            this.comments);
        output.WriteEndElement();
    }
    private void WriteCertificateValues(System.Xml.XmlWriter output) {
        // An empty chain writes nothing. Otherwise each certificate is decoded with the signature
        // record's kind, and its GetSignature bytes are emitted in Base64, one element per
        // certificate, in list order.
        if (this.certificateChain.Count == 0)
            return;
        output.WriteStartElement(
            StringTable.GetString(-1060766974),
            StringTable.GetString(-1060767650));
        output.WriteStartElement(
            StringTable.GetString(-1060766869),
            StringTable.GetString(-1060767650));
        output.WriteStartElement(
            StringTable.GetString(-1060766907),
            StringTable.GetString(-1060767650));
        foreach (var certificate in this.certificateChain) {
            output.WriteStartElement(
                StringTable.GetString(-1060766547),
                StringTable.GetString(-1060767650));
            output.WriteString(
                Convert.ToBase64String(
                    this.signatureRecord.GetKind().Decode(certificate).GetSignature()));
            output.WriteEndElement();
        }
        output.WriteEndElement();
        output.WriteEndElement();
        output.WriteEndElement();
    }
    /// <summary>
    /// Produces the digest of the canonical-mode properties: build the XML, canonicalize it, then
    /// hash its UTF-8 bytes with the named algorithm.
    /// </summary>
    public byte[] ReadBinary(string hashAlgorithm) {
        return SignatureManifestWriter.ComputeHash(
            XmlCanonicalizer.Canonicalize(this.BuildCanonicalXml()),
            hashAlgorithm);
    }
    /// <summary>
    /// Wraps the canonical properties in a temporary namespaced element, then cuts out that
    /// wrapper. The text after the first '&gt;' and before the last '&lt;' is kept, so "&lt;w
    /// ...&gt;&lt;p&gt;x&lt;/p&gt;&lt;/w&gt;" becomes "&lt;p&gt;x&lt;/p&gt;". Flush must run before
    /// ToArray, or buffered text would be missing. UTF8Encoding(false) writes no byte-order mark.
    /// </summary>
    private string BuildCanonicalXml() {
        using var signedInfo = new MemoryStream();
        using (var output = new XmlTextWriter(
            signedInfo,
            new UTF8Encoding(false)))
        {
            output.WriteStartElement(
                StringTable.GetString(-1060767646),
                StringTable.GetString(-1060729986),
                StringTable.GetString(-1060767650));
            this.WriteProperties(output, true);
            output.WriteEndElement();
            output.Flush();
            var result = Encoding.UTF8.GetString(signedInfo.ToArray());
            result = result.Substring(result.IndexOf('>') + 1);
            result = result.Substring(0, result.LastIndexOf('<'));
            return result;
        }
    }
    private static byte[] ComputeHash(string text, string hashAlgorithmName) {
        // HashAlgorithm.Create returns null for an unrecognized name, so the next ComputeHash call
        // would throw a NullReferenceException.
        var hashAlgorithm = HashAlgorithm.Create(hashAlgorithmName);
        var bytes = Encoding.UTF8.GetBytes(text);
        return hashAlgorithm.ComputeHash(bytes);
    }
}
internal static class ChartStyleHelpers {
    /// <summary>
    /// Lines and Heavy share one pattern; any style not listed gets an empty string.
    /// </summary>
    public static string GetDashPattern(DashStyle2 style) {
        switch (style) {
        case DashStyle2.Dashes: return StringTable.GetString(-1060744066);
        case DashStyle2.Dots: return StringTable.GetString(-1060721481);
        case DashStyle2.Lines:
        case DashStyle2.Heavy: return StringTable.GetString(-1060646714);
        case DashStyle2.MiddleDot: return StringTable.GetString(-1060879440);
        default: return string.Empty;
        }
    }
    /// <summary>
    /// Returns null for null input. Otherwise it copies the layout settings from the source,
    /// passing null tab stops and a None background when the source has none, then overrides the
    /// spacing with fixed values: 6 after, 3 before, and an exact line spacing of 0.6.
    /// </summary>
    public static FontFace? CloneStyle(FontFace? frameFormat) {
        if (frameFormat != null) {
            var layout = new FontFace();
            layout.SetAlignment(frameFormat.GetAlignment());
            layout.SetLeftIndent(frameFormat.GetLeftIndent());
            layout.SetRightIndent(frameFormat.GetRightIndent());
            layout.SetFirstLineIndent(frameFormat.GetFirstLineIndent());
            layout.SetKeepTogether(frameFormat.GetKeepTogether());
            layout.SetKeepWithNext(frameFormat.GetKeepWithNext());
            layout.SetPageBreakBefore(frameFormat.GetPageBreakBefore());
            layout.SetWidowControl(frameFormat.GetWidowControl());
            layout.SetTabStops(frameFormat.HasTabStops() ? frameFormat.GetTabStops() : null!);
            layout.SetOutlineLevel(frameFormat.GetOutlineLevel());
            layout.SetDirection(frameFormat.GetDirection());
            layout.SetBorders(frameFormat.GetBorders());
            layout.SetShading(frameFormat.GetShading());
            layout.SetSuppressLineNumbers(frameFormat.GetSuppressLineNumbers());
            layout.SetSuppressHyphenation(frameFormat.GetSuppressHyphenation());
            layout.SetContextualSpacing(frameFormat.GetContextualSpacing());
            layout.SetBackground(frameFormat.HasBackground() ? frameFormat.GetBackground() : BackgroundType.None);
            layout.SetMirrorIndents(frameFormat.GetMirrorIndents());
            layout.SetStyleName(frameFormat.GetStyleName());
            layout.SetFrame(frameFormat.GetFrame());
            layout.SetSpaceAfter(6);
            layout.SetSpaceAfterAuto(false);
            layout.SetSpaceBefore(3);
            layout.SetSpaceBeforeAuto(false);
            layout.SetLineSpacing(0.6);
            layout.SetLineSpacingRule(CountConstraint.Exactly);
            return layout;
        }
        return null;
    }
    /// <summary>
    /// A non-positive length falls back to a width of 145, and the line is always 0.6 high and
    /// black. With a null listId the line is appended; otherwise it is inserted before listId. A
    /// line-break node follows the line only for a positive length. Example: length 0 gives width
    /// 145 and no break; length 200 gives width 200 followed by a break.
    /// </summary>
    public static void AddLineBreak(
        DrawingContainer paragraphCollection,
        TextElement3? listId,
        Border2 bar,
        double lineBreakLength)
    {
        var line = new LineShape();
        line.SetSize(new PageSize(lineBreakLength > 0.0 ? lineBreakLength : 145, 0.6));
        line.SetColor(NamedColors.Black);
        line.SetBorder(bar);
        var lineShape = line;
        if (listId == null)
            paragraphCollection.Add(lineShape);
        else
            paragraphCollection.InsertBefore(listId, lineShape);
        if (lineBreakLength > 0)
            paragraphCollection.InsertAfter(lineShape, new LayoutNode3(
                BreakKind.LineBreak,
                null));
    }
    /// <summary>
    /// An empty linked-items map returns a default pair. Otherwise the first key whose items detach
    /// as a single-line container wins. The map is cleared and the offset reset whether or not a
    /// match was found, so with no match the pair holds nulls.
    /// </summary>
    public static KeyValuePair<ChartKey2, ElementItem> ExtractLinkedChart(ChartHost borderHelper) {
        if (borderHelper.GetLinkedItems().Count == 0)
            return default;
        ChartKey2? border = null;
        ElementItem? cell = null;
        foreach (var key in borderHelper.GetLinkedItems().Keys) {
            if ((cell = DetachLineContainer(key.GetItems())) != null) {
                border = key;
                break;
            }
        }
        borderHelper.GetLinkedItems().Clear();
        borderHelper.SetLinkedOffset(0d);
        return new KeyValuePair<ChartKey2, ElementItem>(
            border!,
            cell!);
    }
    /// <summary>
    /// Matches only when the list's owner is an ElementItem whose one and only element is a
    /// LineShape. The list is then removed and the owner returned; any other shape returns null and
    /// changes nothing.
    /// </summary>
    private static ElementItem? DetachLineContainer(ItemList3 element) {
        if (
            element.Owner is ElementItem cell &&
            cell.Elements.GetCount() == 1 &&
            cell.Elements.FirstElement is LineShape)
        {
            element.Remove();
            return cell;
        }
        return null;
    }
}
/// <summary>
/// Holds either raw bytes or an already parsed header and entry array. The missing side is produced
/// lazily: it is parsed from the bytes, or serialized from the parts in ToBytes.
/// </summary>
internal sealed class ProtectedBlob : IValueProvider<ProtectedBlob> {
    private readonly byte[]? data;
    private DataBase[]? entries;
    private HeaderBlock? header;
    /// <summary>
    /// Without data, the header later defaults to a new HeaderBlock and the entries to an empty
    /// array.
    /// </summary>
    public ProtectedBlob()
        : this(
            data: null)
    {}
    public ProtectedBlob(byte[]? data) {
        this.data = data;
    }
    internal ProtectedBlob(HeaderBlock header, DataBase[] records) {
        this.header = header ?? throw new ArgumentNullException(StringTable.GetString(-1060754746));
        this.entries = records ?? throw new ArgumentNullException(StringTable.GetString(-1060754727));
    }
    /// <summary>
    /// Takes its bytes through ToBytes, so the new blob never shares an array with the template.
    /// </summary>
    private ProtectedBlob(ProtectedBlob template) {
        Guard.NotNull<ProtectedBlob>(template, StringTable.GetString(-1060744719));
        data = template.ToBytes();
    }
    public HeaderBlock GetHeaderData() {
        this.EnsureHeader();
        return header!;
    }
    /// <summary>
    /// Replaces only the cached header. When raw data is present, ToBytes still returns that data
    /// unchanged.
    /// </summary>
    public void SetHeaderData(HeaderBlock value) =>
        header = value;
    public DataBase[] GetEntries() {
        this.EnsureEntries();
        return entries!;
    }
    /// <summary>
    /// Returns an independent copy built from this blob's bytes.
    /// </summary>
    public ProtectedBlob GetValue() =>
        new ProtectedBlob(this);
    /// <summary>
    /// Requires at least 128 bytes. It saves and zeros 4 bytes at offset 44, 4 at 64 and 16 at 84,
    /// takes an MD5 hash of the whole array, and turns the 16-byte hash into the key. The finally
    /// block restores the saved bytes, so the caller's array comes back unchanged even when hashing
    /// throws.
    /// </summary>
    public static DerivedKey DeriveKey(byte[] data) {
        Guard.NotNull(data, StringTable.GetString(-1060721220));
        Guard.Require(data.Length >= 128, StringTable.GetString(-1060721220), StringTable.GetString(-1060754900));
        var saved = new byte[24];
        Buffer.BlockCopy(data, 44, saved, 0, 4);
        Buffer.BlockCopy(data, 64, saved, 4, 4);
        Buffer.BlockCopy(data, 84, saved, 8, 16);
        using (var md5 = MD5.Create()) {
            try {
                Array.Clear(data, 44, 4);
                Array.Clear(data, 64, 4);
                Array.Clear(data, 84, 16);

                var hash = md5.ComputeHash(data);
                var guid = new KeyBlob(hash);
                return guid.ToDerivedKey();
            } finally {
                Buffer.BlockCopy(saved, 0, data, 44, 4);
                Buffer.BlockCopy(saved, 4, data, 64, 4);
                Buffer.BlockCopy(saved, 8, data, 84, 16);
            }
        }
    }
    /// <summary>
    /// With raw data, the length must be at least 128 and no smaller than the header's declared
    /// size; for example, 200 bytes with a declared 300 fails. In every case the level, default
    /// level and flags must be defined enum values, and the declared size must be at least 128 and
    /// below 50,000,000.
    /// </summary>
    public bool IsValid() {
        var isValid = true;
        if (this.data != null)
            isValid = this.data.Length >= 128 && !(this.data.Length < (long)this.GetHeaderData().GetSize());
        return isValid && Enum.IsDefined(typeof(ProtectionLevel), this.GetHeaderData().GetLevel()) &&
            Enum.IsDefined(typeof(ProtectionLevel), this.GetHeaderData().GetDefaultLevel()) &&
            Enum.IsDefined(typeof(ProtectionFlags), this.GetHeaderData().GetFlags()) &&
            this.GetHeaderData().GetSize() >= 128 &&
            this.GetHeaderData().GetSize() < 50000000;
    }
    /// <summary>
    /// Raw data is returned as a fresh copy, so callers cannot alter the stored bytes; otherwise
    /// the blob is serialized from its parsed parts.
    /// </summary>
    public byte[] ToBytes() {
        if (this.data != null) {
            var copy = new byte[this.data.Length];
            Buffer.BlockCopy(this.data, 0, copy, 0, copy.Length);
            return copy;
        } else
            return new BlobSerializer().Serialize(this);
    }
    /// <summary>
    /// Parses once and caches the result; later calls reuse it, and so does a header set through
    /// SetHeaderData.
    /// </summary>
    private void EnsureHeader() {
        if (this.header == null) {
            if (this.data == null) {
                this.header = new HeaderBlock();
            } else {
                var reader = new IccProfileReader();
                this.header = reader.ReadHeader(this.data);
            }
        }
    }
    /// <summary>
    /// Same lazy caching as EnsureHeader, with an empty array when there are no raw bytes.
    /// </summary>
    private void EnsureEntries() {
        if (this.entries == null) {
            if (this.data == null) {
                this.entries = Array.Empty<DataBase>();
            } else {
                var reader = new IccProfileReader();
                this.entries = reader.ReadTagEntries(this.data);
            }
        }
    }
}
/// <summary>
/// Single shared instance, enforced by the private constructor. It has three components and keeps
/// no cached value: the getter returns default and the setter ignores its argument.
/// </summary>
internal sealed class DeviceRgbColorSpace : ColorSpace {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly BinarySequence colorSpaceModel = EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.DeviceRGB);
    private DeviceRgbColorSpace() {}
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly DeviceRgbColorSpace Instance = new DeviceRgbColorSpace();
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsDevice() => true;
    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorValue GetCachedValue() =>
        default;
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetCachedValue(ColorValue state) {}
    [System.Runtime.CompilerServices.SpecialName]
    public override ColorSpaceKind GetValue() => ColorSpaceKind.DeviceRGB;
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsSpecial() => true;
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetComponentCount() => 3;
    [System.Runtime.CompilerServices.SpecialName]
    internal override Color3 GetComponents() =>
        ColorDefaults.Rgb;
    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfValue GetColorSpaceName() =>
        this.colorSpaceModel;
    /// <summary>
    /// Returns null through the null-forgiving operator.
    /// </summary>
    internal override ObjectSource Source => null!;
    /// <summary>
    /// Each of the first three components is clamped against DecodeRange.Normalized, and the result
    /// is always true.
    /// </summary>
    internal override bool TryGetRgb(
        Color3 baseValue,
        out double red,
        out double green,
        out double blue)
    {
        red = Clamp(baseValue[0], DecodeRange.Normalized);
        green = Clamp(baseValue[1], DecodeRange.Normalized);
        blue = Clamp(baseValue[2], DecodeRange.Normalized);
        return true;
    }
    /// <summary>
    /// Indexes 0 to 2 map to component names; any other index gives an empty string.
    /// </summary>
    internal override string GetComponentName(int index) {
        switch (index) {
        case 0:
            return StringTable.GetString(-1060708656);
        case 1:
            return StringTable.GetString(-1060709730);
        case 2:
            return StringTable.GetString(-1060714511);
        default:
            return string.Empty;
        }
    }
    /// <summary>
    /// An empty value is written as black, 0,0,0. Otherwise the first three components are passed
    /// through unclamped, unlike in TryGetRgb.
    /// </summary>
    internal override void WriteFillColor(
        IGraphicsContext buffer,
        bool useSetColorN,
        bool stroking,
        Color3 baseValue)
    {
        if (baseValue.IsEmpty()) {
            buffer.SetStrokeRgb(0d, 0d, 0d);
            return;
        }
        buffer.SetStrokeRgb(
            baseValue[0],
            baseValue[1],
            baseValue[2]);
    }
    internal override void WriteStrokeColor(
        IGraphicsContext buffer,
        bool useSetColorN,
        bool stroking,
        Color3 baseValue)
    {
        // Same black fallback for an empty value as above, but through SetColorRgb.
        if (baseValue.IsEmpty()) {
            buffer.SetColorRgb(0d, 0d, 0d);
            return;
        }
        buffer.SetColorRgb(
            baseValue[0],
            baseValue[1],
            baseValue[2]);
    }
}

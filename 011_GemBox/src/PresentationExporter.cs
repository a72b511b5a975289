/*
 * Writes a presentation model into package parts, wraps a vector delegate as a pixel processor,
 * and reads and writes one count-framed binary record. PresentationExporter runs a fixed sequence
 * of part writers in Write, and each writer reads and fills the shared maps this exporter exposes,
 * so a map must be filled before the step that iterates it. The exporter also removes duplicate
 * binary content through ContentComparer, creates chart and embedded-object parts, and picks file
 * names for new parts. ProcessorFactory passes its delegate to a generic processor through the
 * VectorInvoker struct. VariableSizeRecord2 frames its payload between a leading and a trailing
 * copy of the same count.
 */
#pragma warning disable 108
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 406
#pragma warning disable 414
#pragma warning disable 618
#pragma warning disable 649
#pragma warning disable 693
#pragma warning disable 1570
#pragma warning disable 1591
#pragma warning disable 1712
using GemBox.Presentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PresentationExporter : PartWriter {
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool ensureDefaultRelationship;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly string documentUri;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PictureFillConverter packageWriter;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ExportOptions2 progressTracker;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PresentationDocument document;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PresentationPart origDocument;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NodeItem documentPart;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NodeItem notesMasterPart;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hasVba;
    
    /// <summary>
    /// Binary content already turned into parts. ContentComparer makes two distinct Content objects
    /// sharing the same cfzl object, or the same Link, resolve to one part.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<Content, ElementGroup2> contentMap = new Dictionary<Content, ElementGroup2>(ContentComparer.Instance);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<MasterSlide, NodeItem> masterSlideMap = new Dictionary<MasterSlide, NodeItem>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<LayoutSlide, NodeItem> layoutSlideMap = new Dictionary<LayoutSlide, NodeItem>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<Slide, NodeItem> slideMap = new Dictionary<Slide, NodeItem>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<NotesSlide, NodeItem> notesSlideMap = new Dictionary<NotesSlide, NodeItem>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<CommentAuthor, uint> commentAuthorMap = new Dictionary<CommentAuthor, uint>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<Slide, NodeItem> commentPartMap = new Dictionary<Slide, NodeItem>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<Content, Content> thumbnailMap = new Dictionary<Content, Content>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<ChartKey, NodeItem> diagramDataPartsMap = new Dictionary<ChartKey, NodeItem>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<CustomXmlPart, NodeItem> customPartMap = new Dictionary<CustomXmlPart, NodeItem>();
    
    /// <summary>
    /// Keys are the blow() names of three handlers. CreatePartName looks up the media type, meaning
    /// the text before the first '/', to choose a name prefix and a fallback extension.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, ContentTypeHandler> formatMap = new Dictionary<string, ContentTypeHandler>() {
            {
                PresetStyleCatalog.bpeg.blow(),
                PresetStyleCatalog.bpeg},
            {
                PresetStyleCatalog.bpee.blow(),
                PresetStyleCatalog.bpee},
            {
                PresetStyleCatalog.bpef.blow(),
                PresetStyleCatalog.bpef}};
    
    public PresentationExporter(SourceNode package, PresentationDocument document, string documentUri, PictureFillConverter packageWriter, bool ensureDefaultRelationship, ExportOptions2 progressTracker) : 
            base(package) {
        this.ensureDefaultRelationship = ensureDefaultRelationship;
        // A null URI is replaced by a fixed preset value, so later checks such as the one in
        // WriteVbaPart never receive null.
        this.documentUri = (documentUri ?? PresetStyleCatalog.PresetStyle3.blow());
        this.document = document;
        // This is null when cdkq() does not return a PresentationPart, which is why Write reaches
        // bzpf() through a null-conditional call.
        this.origDocument = (document.cdkq() as PresentationPart);
        this.packageWriter = packageWriter;
        this.progressTracker = progressTracker;
    }
    
    internal PictureFillConverter GetContext() {
        return packageWriter;
    }
    
    public ExportOptions2 GetProgress() {
        return progressTracker;
    }
    
    public PresentationDocument GetDocument() {
        return document;
    }
    
    public PresentationPart GetPresentation() {
        return origDocument;
    }
    
    public NodeItem GetMainPart() {
        return documentPart;
    }
    
    internal void SetMainPart(NodeItem value) {
        documentPart = value;
    }
    
    public Dictionary<MasterSlide, NodeItem> GetMasterParts() {
        return masterSlideMap;
    }
    
    public Dictionary<LayoutSlide, NodeItem> GetLayoutParts() {
        return layoutSlideMap;
    }
    
    public Dictionary<Slide, NodeItem> GetSlideParts() {
        return slideMap;
    }
    
    public NodeItem GetNotesMasterPart() {
        return notesMasterPart;
    }
    
    internal void SetNotesMasterPart(NodeItem value) {
        notesMasterPart = value;
    }
    
    public Dictionary<NotesSlide, NodeItem> GetNotesParts() {
        return notesSlideMap;
    }

    public Dictionary<CommentAuthor, uint> GetAuthorIds() {
        return commentAuthorMap;
    }
    
    public Dictionary<Slide, NodeItem> GetSlideCommentParts() {
        return commentPartMap;
    }
    
    public Dictionary<Content, Content> GetLinkedContents() {
        return thumbnailMap;
    }
    
    public Dictionary<ChartKey, NodeItem> GetChartParts() {
        return diagramDataPartsMap;
    }
    
    public Dictionary<CustomXmlPart, NodeItem> GetCustomXmlParts() {
        return customPartMap;
    }
    
    /// <summary>
    /// This replaces the whole map instead of merging into it, so entries added earlier through
    /// GetCustomXmlParts are dropped.
    /// </summary>
    public void SetCustomXmlParts(Dictionary<CustomXmlPart, NodeItem> value) {
        customPartMap = value;
    }
    
    public bool GetHasVba() {
        return hasVba;
    }
    
    public void SetHasVba(bool value) {
        hasVba = value;
    }
    
    /// <summary>
    /// Order matters. Slides, notes, comment and chart parts are written by iterating maps that
    /// earlier writers fill. The notes master writer runs only if an earlier step called
    /// SetNotesMasterPart. WriteVbaPart needs the main part to be set already.
    /// EnsureDefaultRelationship comes last so it can see every relationship added before it.
    /// </summary>
    public override void Write() {
        this.RegisterTasks();
        if ((this.GetPresentation()?.bpzf() != null)) {
            foreach (EmbeddedPart embedded in this.GetPresentation().bpzf()) {
                this.awkt().GetEntries().arzj(embedded.arwp(), this.awkx(embedded.arwt()));
            }
        }
        if ((this.GetDocument().Thumbnail != null)) {
            Content thumbnailContent = this.GetDocument().Thumbnail.Content;
            string thumbnailName = null;
            // A thumbnail already backed by an ElementGroup2 reuses that part, and
            // GetOrAddContentPart ignores the name, so a name is built only for content without a
            // part.
            if (!(thumbnailContent.ccie() is ElementGroup2)) {
                thumbnailName = ImageRelationshipTypes.zki.blpc() + GetExtension(thumbnailContent.ContentType, null, null);
            }
            this.awkt().GetEntries().arzj(ImageRelationshipTypes.zki.blou(), this.GetOrAddContentPart(thumbnailContent, thumbnailName));
        }
        new cwl(this).bqlz();
        new dwz(this).bqlz();
        if ((this.GetDocument().DocumentProperties.Custom.Count > 0)) {
            new CustomPropertiesExporter(this).bqlz();
        }
        new PresentationWriter2(this).bqlz();
        if ((this.GetDocument().TableStyles.Count > 0)) {
            new dey(this).bqlz();
        }
        foreach (MasterSlide masterSlide in this.GetDocument().MasterSlides) {
            new fyb(this, masterSlide).bqlz();
            foreach (LayoutSlide layoutSlide in masterSlide.LayoutSlides) {
                new LayoutSlideView(this, layoutSlide).bqlz();
            }
        }
        if ((this.GetNotesMasterPart() != null)) {
            new gzu(this, this.GetDocument().MasterNotes).bqlz();
        }
        // Each slide completes one progress task, matching the slide count that RegisterTasks
        // added to the total.
        foreach (Slide slide in this.GetSlideParts().Keys) {
            new SlideWriter(this, slide).bqlz();
            this.GetProgress().TaskCompleted();
        }
        foreach (NotesSlide notesSlide in this.GetNotesParts().Keys) {
            new ddh(this, notesSlide).bqlz();
        }
        new bqy(this).bqlz();
        if ((this.GetDocument().cdkp().Count > 0)) {
            new AuthorListPart(this).bqlz();
        }
        foreach (Slide commentedSlide in this.GetSlideCommentParts().Keys) {
            new SlideCommentsWriter(this, commentedSlide).bqlz();
        }
        // This loop writes only the chart parts that GetOrCreateChartPart registered before this
        // point. Keys added later would get no content.
        foreach (KeyValuePair<ChartKey, NodeItem> chartEntry in this.GetChartParts()) {
            new SourceItemView(this, chartEntry.Key).bqlz();
        }
        new cyk(this, this.GetDocument().ViewProperties).bqlz();
        this.WriteVbaPart();
        this.awky();
        if (this.ensureDefaultRelationship) {
            this.EnsureDefaultRelationship();
        }
    }
    
    private void RegisterTasks() {
        // The total is raised once, before any writer runs, so progress is measured against the
        // full slide count.
        this.GetProgress().IncrementTotalTasks(this.GetDocument().Slides.Count);
    }
    
    private void EnsureDefaultRelationship() {
        IEnumerable<PartReference> relationships = this.awkt().GetEntries();
        // The default relationship is added only when no relationship of that type exists yet, so
        // calling this again adds nothing new.
        if (!relationships.Any((relationship) => relationship.nau() == ImageRelationshipTypes.zkl.blou())) {
            this.awkt().GetEntries().arzj((string)null, ImageRelationshipTypes.zkl.blou(), StringTable.bvwc(-1060948165), false);
        }
    }
    
    /// <summary>
    /// Resolution takes three steps. First, a part already attached to the content is used. Next, a
    /// part in contentMap is used when the comparer treats the content as equal. Only then is a new
    /// part created, named partName or a generated name, compressed according to its content type,
    /// and loaded from the content stream. A content object reaches the Open call at most once per
    /// exporter.
    /// </summary>
    public NodeItem GetOrAddContentPart(Content content, string partName) {
        ElementGroup2 part = content.ccie() as ElementGroup2;
        if (((part == null) && !this.contentMap.TryGetValue(content, out part))) {
            part = new ElementGroup2((partName ?? CreatePartName(content.ContentType)), content.ContentType, ContentTypeHelper.ShouldCompressType(content.ContentType));
            using (Stream stream = content.Open()) {
                part.LoadRawBytes(stream);
            }
            this.contentMap.Add(content, part);
        }
        return this.awkx(part);
    }
    
    public NodeItem CreateChartPart(GemBox.Presentation.Chart chart) {
        NodeItem excelChartPart = this.awkt().GetChildren().anfb(PresetStyleCatalog.PresetStyle18.blpc(), PresetStyleCatalog.PresetStyle18.blow(), true, true, false);
        // Relationships are copied only when ccev() yields embedded parts. Any whose target has no
        // NodeItem in this package is skipped.
        IEnumerable<EmbeddedPart> diagramData = (chart.ccev() as IEnumerable<EmbeddedPart>);
        if ((diagramData != null)) {
            foreach (EmbeddedPart relationship in diagramData) {
                NodeItem targetPart = this.awkx(relationship.arwt());
                if ((targetPart != null)) {
                    excelChartPart.GetEntries().arzj(relationship.arwo(), relationship.arwp(), targetPart);
                }
            }
        }
        // The relationship id is taken before the embedded object is built, so the chart XML can
        // use this id even if building the embedded part fails.
        string relId = excelChartPart.GetEntries().arzo(1);
        object oleData = ChartEngine.bwbd().bwbe().bwcb(chart.ExcelChart);
        try {
            NodeItem oleObjectPart = this.awkt().GetChildren().anfb(PresetStyleCatalog.PresetStyle19.blpc(), PresetStyleCatalog.PresetStyle19.blow(), false, true, true);
            // The delegate receives the new part's stream, saves oleData into it, and then calls
            // bwca with the chart and oleData.
            oleObjectPart.acsz(delegate (System.IO.Stream stream) {
                ChartEngine.bwbd().bwbe().bwbv(oleData, stream);
                ChartEngine.bwbd().bwbe().bwca(chart.ExcelChart, oleData);
            }
            );
            excelChartPart.GetEntries().arzj(relId, PresetStyleCatalog.PresetStyle19.blou(), oleObjectPart);
        }

        catch {
            ChartEngine.bwbd().bwbe().bwca(chart.ExcelChart, oleData);
        }
        excelChartPart.acsz(delegate (System.IO.Stream stream) {
            // Each object that the chart writer hands to the callback becomes a relationship on
            // this chart part, and the callback returns the relationship id from SaveElement.
            ChartEngine.bwbd().bwbe().bwby(chart.ExcelChart, relId, stream, ((keyObject) => {
                return this.SaveElement(keyObject, excelChartPart);
            }));
        }
        );
        return excelChartPart;
    }
    
    /// <summary>
    /// There are three cases. If data is present, it is stored as a deduplicated content part with
    /// a generated name. If there is no stream but there is a class name, the relationship targets
    /// that name string. Otherwise it targets a fixed string. All three use the same relationship
    /// type, and each returns the new relationship id.
    /// </summary>
    private string SaveElement(object element, NodeItem parentPart) {
        System.ValueTuple<MemoryStream, string, string> data = ChartEngine.bwbd().bwbe().bwcg(element);
        MemoryStream stream = data.Item1;
        string contentType = data.Item2;
        string oleObjectClassName = data.Item3;
        if ((stream != null)) {
            string oleEmbeddedPartRelationshipId = parentPart.GetEntries().arzj(PresetStyleCatalog.bpeg.blou(), this.GetOrAddContentPart(new Content(contentType, stream, oleObjectClassName), null)).nas();
            return oleEmbeddedPartRelationshipId;
        }
        if ((oleObjectClassName != null)) {
            string oleLinkedPartRelationshipId = parentPart.GetEntries().arzj(PresetStyleCatalog.bpeg.blou(), oleObjectClassName).nas();
            return oleLinkedPartRelationshipId;
        }
        string blankRelationshipId = parentPart.GetEntries().arzj(PresetStyleCatalog.bpeg.blou(), StringTable.bvwc(-1061155460)).nas();
        return blankRelationshipId;
    }
    
    private void WriteVbaPart() {
        // The VBA part is written only when bfl.yfv accepts the document together with the
        // resolved document URI.
        if (!bfl.yfv(this.GetDocument(), this.documentUri)) {
            return;
        }
        NodeItem vbaPart = this.awkt().GetChildren().anfb(PresetStyleCatalog.bpel.blpc(), PresetStyleCatalog.bpel.blow(), false, false, false);
        this.GetMainPart().GetEntries().arzj(PresetStyleCatalog.bpel.blou(), vbaPart);
        vbaPart.acsz(new Action<Stream>(this.SaveVbaProject));
        foreach (KeyValuePair<string, PartReference> reference in this.GetDocument().VbaProject.cevz()) {
            // The project's own references are copied unchanged onto the new part, so the targets
            // they name are kept.
            vbaPart.GetEntries().Add(reference.Value);
        }
    }
    
    /// <summary>
    /// The part is created on first request for a key and returned from the map afterwards. Write
    /// later emits content for every key registered here.
    /// </summary>
    public NodeItem GetOrCreateChartPart(ChartKey key) {
        NodeItem part;
        if (!this.GetChartParts().TryGetValue(key, out part)) {
            part = SourceItemView.BuildOptions(this.awkt());
            this.GetChartParts()[key] = part;
        }
        return part;
    }
    
    internal override bool IsChartContent(ElementGroup2 part) {
        return ((part.GetPrefix() == PresetStyleCatalog.PresetStyle19.blow()) 
                    || (part.GetPrefix() == PresetStyleCatalog.PresetStyle20.blow()));
    }
    
    private static string CreatePartName(string contentType) {
        int slashIndex = contentType.IndexOf('/');
        // For example, "image/png" gives the media type "image". A string with no slash is used
        // whole, and its slashIndex of -1 passes through as a non-null value.
        string mediaType = ((slashIndex >= 0) 
                    ? contentType.Substring(0, slashIndex)
                    : contentType);
        ContentTypeHandler handler;
        string prefix = (formatMap.TryGetValue(mediaType, out handler) 
                    ? handler.blpc()
                    : StringTable.bvwc(-1061155465));
        // The slashIndex is passed on so GetExtension does not search for the slash again. A value
        // of -1 makes the last fallback return an empty extension.
        return (prefix + GetExtension(contentType, handler, slashIndex));
    }
    
    /// <summary>
    /// Sources are tried in order: the helper's lookup for the full type, then the handler's
    /// extension, then the subtype after the slash behind a fixed prefix. For example,
    /// "application/x-foo" has its slash at index 11, below the last index of 16, so the result
    /// ends in "x-foo" if the first two sources return null. For "text/" the slash is the last
    /// character, so the result is empty.
    /// </summary>
    private static string GetExtension(string contentType, ContentTypeHandler handler, int? slashIndex) {
        string extension = ContentTypeHelper.GetFileExtensionOfType(contentType);
        if ((extension != null)) {
            return extension;
        }
        extension = handler?.blpe();
        if ((extension != null)) {
            return extension;
        }
        int index = (slashIndex ?? contentType.IndexOf('/'));
        if (((index >= 0) 
                    && (index < (contentType.Length - 1)))) {
            return (StringTable.bvwc(-1060721481) + contentType.Substring((index + 1)));
        }
        return string.Empty;
    }
    
    private void SaveVbaProject(Stream stream) {
        gcl.WriteVbaProject(this.GetDocument().VbaProject, stream);
    }
    
    /// <summary>
    /// Content objects are equal when they are the same object, when either has a cfzl and both
    /// hold the same cfzl reference, or, when neither has one, when both Links are set and equal.
    /// Two separate objects with neither value are never equal.
    /// </summary>
    private sealed class ContentComparer : IEqualityComparer<Content> {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly ContentComparer Instance = new ContentComparer();
        
        private ContentComparer() {
        }
        
        public bool Equals(Content x, Content y) {
            if (((object)x == (object)y)) {
                return true;
            }
            if (((x.cfzl != null) 
                        || (y.cfzl != null))) {
                return ((object)x.cfzl == (object)y.cfzl);
            }
            if (((x.Link != null) 
                        || (y.Link != null))) {
                return (x.Link == y.Link);
            }
            return false;
        }
        
        /// <summary>
        /// The hash uses the same field priority as Equals, so contents that are equal always share
        /// a hash. Content without cfzl or Link falls back to the object's own hash.
        /// </summary>
        public int GetHashCode([DisallowNull] Content content) {
            if ((content.cfzl != null)) {
                return content.cfzl.GetHashCode();
            }
            if ((content.Link != null)) {
                return content.Link.GetHashCode();
            }
            return content.GetHashCode();
        }
    }
}

internal sealed class ProcessorFactory : ExpressionArg {
    
    private readonly DataSource2<Anchor2> action;
    
    private readonly PixelConversionOptions colorExpressions;
    
    public ProcessorFactory(DataSource2<Anchor2> action, PixelConversionOptions modificationColorExpressions) {
        this.action = action;
        this.colorExpressions = modificationColorExpressions;
    }
    
    public DataSource2<Anchor2> Source {
        get {
            return this.action;
        }
    }
    
    public PixelConversionOptions GetOptions() {
        return this.colorExpressions;
    }
    
    /// <summary>
    /// The delegate is wrapped in a readonly struct and passed by in, so the generic processor
    /// calls it through a struct type argument without copying it.
    /// </summary>
    public ImageProcessor<TPixel> CreateProcessor<TPixel>(RenderContext2 source, Canvas3<TPixel> sourceWrapper, BoxRect bounds) where TPixel : unmanaged, IPixel<TPixel> {
        VectorInvoker pixelAction = new VectorInvoker(this.Source);
        return new aja<TPixel, VectorInvoker>(in pixelAction, source, this.GetOptions(), sourceWrapper, bounds);
    }

    internal readonly struct VectorInvoker : IVectorOperation {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DataSource2<Anchor2> action;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public VectorInvoker(DataSource2<Anchor2> action) {
            this.action = action;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ProcessVectors(System.Span<System.Numerics.Vector4> values, Anchor2 color) {
            this.action.Invoke(values, color);
        }
    }
}

/// <summary>
/// The layout is count, flags and kind, each a ushort, then 4 × count payload bytes, then count
/// repeated as a ushort.
/// </summary>
[SizeAttribute(SizeIsVariable = true)]
internal sealed class VariableSizeRecord2 : WmfRecordBase2 {
    
    private ushort count;
    
    private ushort flags;
    
    private ushort kind;
    
    private byte[] payload;
    
    public VariableSizeRecord2() {
    }
    
    public ushort GetCount() {
        return this.count;
    }
    
    public void SetCount(ushort value) {
        this.count = value;
    }
    
    public ushort GetFlags() {
        return this.flags;
    }
    
    public void SetFlags(ushort value) {
        this.flags = value;
    }
    
    public ushort GetKind() {
        return this.kind;
    }
    
    public void SetKind(ushort value) {
        this.kind = value;
    }
    
    public byte[] GetPayload() {
        return this.payload;
    }
    
    public void SetPayload(byte[] value) {
        this.payload = value;
    }
    
    /// <summary>
    /// The 8 bytes are the four ushort fields. For example, a count of 3 with a 12-byte payload
    /// gives a size of 20. A null payload counts as 0.
    /// </summary>
    public override int GetSize() {
        return (8 + ((this.GetPayload() != null) 
                    ? this.GetPayload().Length
                    : 0));
    }
    
    public override void Read(BinaryReader reader) {
        this.SetCount(reader.ReadUInt16());
        this.SetFlags(reader.ReadUInt16());
        this.SetKind(reader.ReadUInt16());
        // The largest count is 65535, which gives 262140 bytes, so 4 × count cannot overflow an
        // int.
        this.SetPayload(reader.ReadBytes((4 * this.GetCount())));
        ushort countFooter = reader.ReadUInt16();
        // The trailing count must equal the leading one. A mismatch means the framing is off, and
        // reading stops with FormatException.
        if ((this.GetCount() != countFooter)) {
            throw new FormatException(StringTable.bvwc(-1060896328));
        }
    }
    
    /// <summary>
    /// Write does not check that the payload length is 4 × count. Keep them matched, or Read will
    /// take the wrong number of bytes and fail on the trailing count.
    /// </summary>
    public override void Write(BinaryWriter writer) {
        writer.Write(this.GetCount());
        writer.Write(this.GetFlags());
        writer.Write(this.GetKind());
        writer.Write(this.GetPayload());
        writer.Write(this.GetCount());
    }
    
    /// <summary>
    /// Lines follow the field order of the binary layout, including the repeated count, and the
    /// payload is shown as hex.
    /// </summary>
    public override void AppendDetails(StringBuilder output) {
        base.AppendDetails(output);
        output.AppendLine((StringTable.bvwc(-1060896266) 
                        + this.GetCount().ToString()));
        output.AppendLine((StringTable.bvwc(-1060896597) 
                        + this.GetFlags().ToString()));
        output.AppendLine((StringTable.bvwc(-1060896625) 
                        + this.GetKind().ToString()));
        output.AppendLine((StringTable.bvwc(-1060896315) 
                        + HexEncoder.rxf(this.GetPayload())));
        output.AppendLine((StringTable.bvwc(-1060896304) 
                        + this.GetCount().ToString()));
    }
}

/*
 * Holds the state used while writing a document into a DOCX package: the target container, save
 * options, style naming, relationship lists and caches of parts already written. Parts are created
 * through the container's CreateObject. Each embedded image, OLE object, chart or note reference
 * is matched to a relationship entry whose id comes from GetUniqueId, which skips ids found in
 * either of two lists. imageParts, streamNames and usedPartNames remember what was written, so a
 * repeated stream reuses its part and new names skip those already taken here or in the main
 * document part.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GemBox;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class DocxWriteContext
{
    // Fields
    private DocxSaveOptions saveOptions;
    /// <summary>
    /// Maps each image stream to the part created for it, using MemoryStreamComparer, so two
    /// streams that comparer judges equal share one part. GetImagePartName also scans these parts
    /// to avoid reusing a name.
    /// </summary>
    private readonly Dictionary<MemoryStream, ResourceEntry> imageParts;
    private IProgressTracker progressTracker;
    private readonly DocumentPictureStore pictureStore;
    private EntryContainerBase package;
    private IList<FontKey4> relationships;
    private ExportResources styleSheet;
    private StyleNameAssigner formattingState;
    /// <summary>
    /// Maps each embedded OLE data stream to its part name. AddOleObjectRelationship reuses the
    /// name for a stream it has already seen, and GetEmbeddingPartName skips every name stored
    /// here.
    /// </summary>
    private readonly IDictionary<MemoryStream, string> streamNames;
    /// <summary>
    /// Chart and workbook part names taken during this save. AddChartPart checks this list together
    /// with the main document part's names.
    /// </summary>
    private readonly IList<string> usedPartNames;
    private IDictionary<string, string> relationshipIdsByTarget;
    private ExportSettings documentState;
    private IDictionary<string, Tuple<int, bool>> bookmarkInfo;
    private bool hasEvenHeaders;
    private ResourceRegistry mainDocumentPart;
    private bool hasNoteReferences;
    /// <summary>
    /// Maps a source object to a pair of target (Item1) and relationship type (Item2).
    /// GetObjectRelationId reads it and returns null for any object not listed here.
    /// </summary>
    private Dictionary<object, Tuple<string, string>> objectRelationInfo;

    // Methods
    public DocxWriteContext(EntryContainerBase container, DocxSaveOptions options, DocumentModel document, IProgressTracker tracker)
    {
        this.imageParts = new Dictionary<MemoryStream, ResourceEntry>(MemoryStreamComparer.Instance);
        this.objectRelationInfo = new Dictionary<object, Tuple<string, string>>();

        // With ImageDpi of zero or less, pictureStore stays null and AddImagePart writes images
        // without conversion.
        if (options.ImageDpi > 0)
            this.pictureStore = new DocumentPictureStore(document, document.ckag(false), options.ImageDpi);

        this.SetDocumentPackage(container);
        this.SetSaveOptions(options);
        this.SetDocumentModel(document);
        this.SetProgressTracker(tracker);
        this.SetRelationships(new List<FontKey4>());
        this.SetStyleSheet(new ExportResources(document.Styles.cmqf));
        this.SetFormattingState(new StyleNameAssigner());
        this.streamNames = new Dictionary<MemoryStream, string>();
        this.usedPartNames = new List<string>();
        this.SetRelationshipIdsByTarget(new Dictionary<string, string>());
        this.SetDocumentState(ExportSettings.ahzt(document));
        this.SetBookmarkInfo(new Dictionary<string, Tuple<int, bool>>());
        this.SetHasEvenHeaders(HasEvenHeaderFooter(document));
        // The "as" cast leaves the main part null when cjzm returns another type. The methods that
        // read it test for null first.
        this.SetMainDocumentPart(document.cjzm() as ResourceRegistry);
        this.SetEmptyParagraph(new Paragraph(document));
        // The cell wraps the empty paragraph set on the line before, so these placeholder steps
        // must keep this order; the single-cell row on the next line depends on the cell in the
        // same way.
        this.SetEmptyCell(new TableCell(document, new Block[] { this.GetEmptyParagraph() }));
        this.SetSingleCellRow(new TableRow(document, new TableCell[] { this.GetEmptyCell() }));
        this.SetEmptyRow(new TableRow(document));
        // Runs last, after the formatting state exists, and assigns names to every style in the
        // document.
        this.GetFormattingState().AssignNames(document.Styles);
    }

    public EntryContainerBase GetDocumentPackage()
    {
        return this.package;
    }

    private void SetDocumentPackage(EntryContainerBase a)
    {
        this.package = a;
    }

    public DocxSaveOptions GetSaveOptions()
    {
        return this.saveOptions;
    }

    private void SetSaveOptions(DocxSaveOptions a)
    {
        this.saveOptions = a;
    }

    public DocumentModel GetDocumentModel()
    {
        return this.aeke;
    }

    private void SetDocumentModel(DocumentModel a)
    {
        this.aeke = a;
    }

    public IProgressTracker GetProgressTracker()
    {
        return this.progressTracker;
    }

    private void SetProgressTracker(IProgressTracker a)
    {
        this.progressTracker = a;
    }

    public IList<FontKey4> GetRelationships()
    {
        return this.relationships;
    }

    private void SetRelationships(IList<FontKey4> a)
    {
        this.relationships = a;
    }

    public ExportResources GetStyleSheet()
    {
        return this.styleSheet;
    }

    private void SetStyleSheet(ExportResources a)
    {
        this.styleSheet = a;
    }

    public StyleNameAssigner GetFormattingState()
    {
        return this.formattingState;
    }

    private void SetFormattingState(StyleNameAssigner a)
    {
        this.formattingState = a;
    }

    /// <summary>
    /// Returns the live dictionary, so entries added by callers are seen by later name checks.
    /// </summary>
    public IDictionary<MemoryStream, string> GetStreamNames()
    {
        return this.streamNames;
    }

    public IList<string> GetUsedPartNames()
    {
        return this.usedPartNames;
    }

    public IDictionary<string, string> GetRelationshipIdsByTarget()
    {
        return this.relationshipIdsByTarget;
    }

    private void SetRelationshipIdsByTarget(IDictionary<string, string> a)
    {
        this.relationshipIdsByTarget = a;
    }

    public ExportSettings GetDocumentState()
    {
        return this.documentState;
    }

    private void SetDocumentState(ExportSettings a)
    {
        this.documentState = a;
    }

    public IDictionary<string, Tuple<int, bool>> GetBookmarkInfo()
    {
        return this.bookmarkInfo;
    }

    private void SetBookmarkInfo(IDictionary<string, Tuple<int, bool>> a)
    {
        this.bookmarkInfo = a;
    }

    public bool HasEvenHeaders()
    {
        return this.hasEvenHeaders;
    }

    private void SetHasEvenHeaders(bool a)
    {
        this.hasEvenHeaders = a;
    }

    public ResourceRegistry GetMainDocumentPart()
    {
        return this.mainDocumentPart;
    }

    private void SetMainDocumentPart(ResourceRegistry a)
    {
        this.mainDocumentPart = a;
    }

    public Paragraph GetEmptyParagraph()
    {
        return this.aekq;
    }

    private void SetEmptyParagraph(Paragraph a)
    {
        this.aekq = a;
    }

    public TableCell GetEmptyCell()
    {
        return this.aekr;
    }

    private void SetEmptyCell(TableCell a)
    {
        this.aekr = a;
    }

    public TableRow GetSingleCellRow()
    {
        return this.aeks;
    }

    private void SetSingleCellRow(TableRow a)
    {
        this.aeks = a;
    }

    public TableRow GetEmptyRow()
    {
        return this.aekt;
    }

    private void SetEmptyRow(TableRow a)
    {
        this.aekt = a;
    }

    public Dictionary<int, Note> GetFootnotes()
    {
        return this.aeku;
    }

    public void SetFootnotes(Dictionary<int, Note> a)
    {
        this.aeku = a;
    }

    public Dictionary<int, Note> GetEndnotes()
    {
        return this.aekv;
    }

    public void SetEndnotes(Dictionary<int, Note> a)
    {
        this.aekv = a;
    }

    public bool GetHasNoteReferences()
    {
        return this.hasNoteReferences;
    }

    public void SetHasNoteReferences(bool a)
    {
        this.hasNoteReferences = a;
    }

    public Dictionary<object, Tuple<string, string>> GetObjectRelationInfo()
    {
        return this.objectRelationInfo;
    }

    public void SetObjectRelationInfo(Dictionary<object, Tuple<string, string>> a)
    {
        this.objectRelationInfo = a;
    }

    /// <summary>
    /// Returns true when the first section has a page color or a non-empty czeh value. Otherwise
    /// the result depends on the main part's description being non-empty, and it is false with
    /// neither a main part nor such a section setting.
    /// </summary>
    public bool HasHeaderContent()
    {
        if (this.GetDocumentModel().Sections.Count > 0)
        {
            PageSetup pageSetup = this.GetDocumentModel().Sections[0].PageSetup;
            if (!pageSetup.PageColor.IsEmpty || (pageSetup.czeh is { } background && !background.IsEmpty))
                return true;
        }

        if (this.GetMainDocumentPart() is { } mainPart)
            return !string.IsNullOrEmpty(mainPart.GetDescription());

        return false;
    }

    /// <summary>
    /// Stops at the first section that has an even header or an even footer. The result is read
    /// once by the constructor, so later document edits are not reflected.
    /// </summary>
    private static bool HasEvenHeaderFooter(DocumentModel a)
    {
        foreach (var section in a.Sections)
        {
            HeaderFooterCollection headersFooters = section.HeadersFooters;
            if (headersFooters[HeaderFooterType.FooterEven] != null || headersFooters[HeaderFooterType.HeaderEven] != null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// An image without a Link is embedded: AddImagePart creates or reuses its part, the part name
    /// becomes the key and the name relative to the word folder becomes the target. A linked image
    /// uses its Link as both key and target and is marked external. Ids are reused per key through
    /// relationIds.
    /// </summary>
    public string? AddImageRelationship(Content content, IDictionary<string, string> relationIds, IList<FontKey4> relationships, IList<FontKey4> otherRelationships, CachedResource resource)
    {
        string? link = null;
        string style = null!;

        if (string.IsNullOrEmpty(content.Link))
        {
            var pair = this.AddImagePart(content.cjqz(), content.ContentType, resource);
            link = pair.Item1.__nc642ffeab99186602cc3bc47();
            style = pair.Item2;
        }
        else
        {
            style = link = content.Link;
        }

        // The counter starts one past the existing ids. With two entries in relationIds the first
        // try is "imageId3", and GetUniqueId moves on past any id taken in either list.
        int i = relationIds.Count + 1;
        if (!relationIds.TryGetValue(link, out var id))
        {
            id = GetUniqueId("imageId", relationships, otherRelationships, ref i);
            relationIds.Add(link, id);
            relationships.Add(FontKey4.Create("image", style, !string.IsNullOrEmpty(content.Link), id));
        }

        return id;
    }

    // Methods
    private string ResolveChartImage(object source, ResourceEntry chartPart)
    {
        var tuple = HostBridge.GetInstance().GetBridge().bxls(source);
        var imageStream = tuple.Item1;
        var contentType = tuple.Item2;
        var imagePath = tuple.Item3;

        if (imageStream is not null)
        {
            // No CachedResource is passed, so chart images skip the DPI conversion in
            // AddImagePart.
            return chartPart.brdl().aycb(ValueDescriptors.Hint.Caption(), AddImagePart(imageStream, contentType, null).Item1).GetBaseName();
        }
        else if (imagePath is not null)
        {
            return chartPart.brdl().aycb(ValueDescriptors.Hint.Caption(), imagePath).GetBaseName();
        }

        return chartPart.brdl().aycb(ValueDescriptors.Hint.Caption(), "chart").GetBaseName();
    }

    // Methods
    private (ResourceEntry, string) AddImagePart(MemoryStream stream, string contentType, CachedResource? resource)
    {
        string? str = null;
        var format = ContentTypeMapper.aroa(contentType);
        // Conversion needs both a resource and a picture store. The store's result replaces the
        // stream only when it is a different instance, and then the format and content type switch
        // to PNG.
        if (resource is not null && this.pictureStore is not null)
        {
            MemoryStream converted = (MemoryStream)this.pictureStore[resource];
            if (converted != stream)
            {
                stream = converted;
                format = PictureContentType.Png;
                contentType = "image/png";
            }
        }

        ResourceEntry entry;
        // A stream already in imageParts reuses its part. Otherwise the name is built from index
        // Count + 1: the first image tries "/word/drawings/chartDrawing1" plus the format's
        // extension.
        if (!this.imageParts.TryGetValue(stream, out entry))
        {
            string partName;
            this.GetImagePartName(this.imageParts.Count + 1, ContentTypeMapper.arnz(format), out str, out partName);
            // The content type passed to the part is derived from contentType, which names PNG
            // after a conversion.
            this.imageParts.Add(stream, entry = this.GetDocumentPackage().CreateObject(partName, contentType, stream.WriteTo, ContentTypeMapper.arny(ContentTypeMapper.aroa(contentType))));
        }

        // For a reused part str is still null, so the name is taken from the part and its
        // 6-character "/word/" prefix is cut off. For example, "/word/drawings/chartDrawing1" plus
        // the extension becomes "drawings/chartDrawing1" plus the extension.
        if (str is null)
            str = entry.__nc642ffeab99186602cc3bc47().Substring(6);

        return (entry, str);
    }

    // Methods
    public string AddOleObjectRelationship(OleObject oleObject, IDictionary<string, string> relationIds, IList<FontKey4> relationships, IList<FontKey4> otherRelationships)
    {
        string src = null;
        string style = null;
        StyleDescriptor2 descriptor = dje_zP2YSNE9S4FJJKEMP27MVSFSLB2KHZAVEXW_ejd.cuob;
        if (oleObject.IsLinked)
        {
            src = style = new Uri(oleObject.Link).AbsoluteUri;
        }
        else if (!GetStreamNames().TryGetValue(oleObject.Data, out src))
        {
            OleTypeRegistry.OleTypeEntry entry = OleTypeRegistry.aaif.FirstOrDefault(candidate => candidate.aaiv() == oleObject.ContentType);
            bool isKnownType = entry != default(OleTypeRegistry.OleTypeEntry);
            if (isKnownType)
            {
                // A known type starts with no number, so the first try has no digits. The
                // following tries use 2, 3 and so on.
                GetEmbeddingPartName(entry.aaiw(), null, entry.aaiu(), out style, out src);
            }
            else
            {
                // An unknown type tries "object1w.bin" after the resource prefix, then
                // "object2w.bin", until the name is free.
                GetEmbeddingPartName("object", 1, "w.bin", out style, out src);
            }

            MemoryStream data = oleObject.Data;
            GetStreamNames().Add(data, src);
            // Only known types whose aaix() returns true switch the relationship descriptor from
            // cuob to cuoc.
            if (isKnownType && entry.aaix())
            {
                descriptor = dje_zP2YSNE9S4FJJKEMP27MVSFSLB2KHZAVEXW_ejd.cuoc;
            }

            // When aaiv() gives null, the part falls back to the generic OLE object content type.
            string contentType = entry.aaiv() ?? "application/vnd.openxmlformats-officedocument.oleObject";
            GetDocumentPackage().CreateObject(src, contentType, oleObject.GetStoredFile().__neb75a58162185d872105b06d, false);
        }

        // Style is still null only when src came from streamNames. Cutting the 6-character
        // "/word/" prefix turns "/word/embeddings/x" into "embeddings/x".
        if (style == null)
        {
            style = src.Substring(6);
        }

        // This counter starts at 1 rather than one past the existing count, so GetUniqueId may
        // test more ids before it finds a free one.
        int index = 1;
        if (!relationIds.TryGetValue(src, out var id))
        {
            id = GetUniqueId("relId", relationships, otherRelationships, ref index);
            relationIds.Add(src, id);
            relationships.Add(FontKey4.Create(descriptor.Caption(), style, oleObject.IsLinked, id));
        }

        return id;
    }

    // Methods
    public string AddChartPart(Chart chart, IList<FontKey4> relationships, IList<FontKey4> otherRelationships)
    {
        int item = 1;
        string fallbackText;
        string prefix = $"/word/charts/chart{item}{ResourceStrings.GetString(-1865388990)}";
        // Names are tested from chart1 upward, against both the main part's names and
        // usedPartNames. The chosen name is recorded right after its part is created.
        while ((GetMainDocumentPart() != null && GetMainDocumentPart().GetInclusiveNames().ContainsKey(prefix)) || GetUsedPartNames().Contains(prefix))
        {
            prefix = $"/word/charts/chart{++item}{ResourceStrings.GetString(-1865388990)}";
        }

        var chartPart = GetDocumentPackage().CreateObject(prefix, ValueDescriptors.Internal.Description(), null, true);
        GetUsedPartNames().Add(prefix);
        // When czdi is not an aho, an empty aho stands in, so the loop and null checks below still
        // run.
        aho chartData = chart.czdi as aho ?? new aho();
        foreach (FontKey4 relationship in chartData.txt())
        {
            chartPart.brdl().aycb(relationship.GetBaseName(), relationship.GetFamilyName(), relationship.GetVariant(), false);
        }

        if (chartData.txu() != null)
        {
            // The style and color-style parts reuse the chart's number, so chart3 gets chartStyle3
            // and chartColorStyle3.
            chartPart.brdl().aycb(ValueDescriptors.cukn.Caption(), GetDocumentPackage().CreateObject($"/word/embeddings/chartStyle{item}{ResourceStrings.GetString(-1865388990)}", ValueDescriptors.cukn.Description(), delegate (Stream s)
            {
                s.Write(chartData.txu(), 0, chartData.txu().Length);
            }, true));
        }

        if (chartData.txw() != null)
        {
            chartPart.brdl().aycb(ValueDescriptors.cuko.Caption(), GetDocumentPackage().CreateObject($"/word/embeddings/chartColorStyle{item}{ResourceStrings.GetString(-1865388990)}", ValueDescriptors.cuko.Description(), delegate (Stream s)
            {
                s.Write(chartData.txw(), 0, chartData.txw().Length);
            }, true));
        }

        // Resetting item to 0 makes the first try the bare "/word/embeddings/workbook". If that is
        // taken, the next tries are workbook1.xlsx, workbook2.xlsx and so on.
        item = 0;
        string prefix2 = "/word/embeddings/workbook";
        while ((GetMainDocumentPart() != null && GetMainDocumentPart().GetInclusiveNames().ContainsKey(prefix2)) || GetUsedPartNames().Contains(prefix2))
        {
            prefix2 = $"/word/embeddings/workbook{++item}.xlsx";
        }

        object workbook = HostBridge.GetInstance().GetBridge().bxln(chart.ExcelChart);
        try
        {
            // On success fallbackText holds the base name returned when the workbook part is
            // registered on the chart part.
            fallbackText = chartPart.brdl().aycb(ResourceStrings.GetString(-1865023311), GetDocumentPackage().CreateObject(prefix2, ResourceStrings.GetString(-1865023457), delegate (Stream s)
            {
                HostBridge.GetInstance().GetBridge().bxlh(workbook, s);
                HostBridge.GetInstance().GetBridge().bxlm(chart.ExcelChart, workbook);
            }, false)).GetBaseName();
        }
        catch
        {
            // If registering the workbook throws, fallbackText becomes one more than the chart
            // part's current entry count. For example, it is "3" when the chart part holds 2
            // entries. bxlm still runs on this path.
            fallbackText = (chartPart.brdl().Count + 1).ToString(CultureInfo.InvariantCulture);
            HostBridge.GetInstance().GetBridge().bxlm(chart.ExcelChart, workbook);
        }

        chartPart.ReadStream(delegate (Stream s)
        {
            // The chart writer receives fallbackText and ResolveChartImage as a callback, so any
            // image it needs is added as a part and tied to this chart part.
            HostBridge.GetInstance().GetBridge().bxlk(chart.ExcelChart, fallbackText, s, delegate (object source)
            {
                return this.ResolveChartImage(source, chartPart);
            });
        });
        // The workbook name is recorded only here, after the chart stream has been set up.
        GetUsedPartNames().Add(prefix2);
        item = 1;
        string part = GetUniqueId(ResourceStrings.GetString(-1864895533), relationships, otherRelationships, ref item);
        // The target drops the 6-character "/word/" prefix, leaving "charts/chart" plus the number
        // and suffix.
        relationships.Add(FontKey4.Create(ValueDescriptors.Internal.Caption(), prefix.Substring(6), false, part));

        return part;
    }

    // Methods
    private void GetImagePartName(int index, string extension, out string fileName, out string partName)
    {
        var text = $"chartDrawing{index}{extension}";
        var str = "/word/drawings/" + text;

        while ((GetMainDocumentPart()?.GetExclusiveNames().ContainsKey(str) ?? false) || imageParts.Values.Any(t => t.__nc642ffeab99186602cc3bc47() == str))
        {
            index++;
            text = $"chartDrawing{index}{extension}";
            str = "/word/drawings/" + text;
        }

        fileName = str.Substring(6);
        partName = str;
    }

    /// <summary>
    /// A do-while loop, so at least one name is built. After each try the number becomes (number ??
    /// 1) + 1, so a null start goes from no digits to 2. The loop ends when neither the main part's
    /// special names nor streamNames hold the name.
    /// </summary>
    private void GetEmbeddingPartName(string prefix, int? number, string suffix, out string fileName, out string partName)
    {

        do
        {
            fileName = $"{ResourceStrings.GetString(-1864895949)}{prefix}{number}{suffix}";
            partName = "/word/embeddings/" + fileName;

            number = (number ?? 1) + 1;
        }
        while ((GetMainDocumentPart()?.GetSpecialNames().ContainsKey(partName) ?? false) || GetStreamNames().Values.Contains(partName));
    }


    // Methods
    private static string GetUniqueId(string prefix, IList<FontKey4> relationships, IList<FontKey4> otherRelationships, ref int index)
    {
        var id = prefix + index;
        while (IsIdTaken(relationships, otherRelationships, id))
        {
            id = prefix + ++index;
        }

        return id;
    }

    /// <summary>
    /// Compares each entry's base name, which holds the relationship id, across both lists.
    /// </summary>
    private static bool IsIdTaken(IList<FontKey4> a, IList<FontKey4> b, string id)
    {
        return b.Any(entry => entry.GetBaseName() == id) || a.Any(entry => entry.GetBaseName() == id);
    }

    // Methods
    public void AddPart(string relationshipType, string partName, string contentType, Action<Stream> writeContentAction, bool compress, bool prependSchema)
    {
        if (relationshipType != null)
        {
            AddRelationship(partName, relationshipType, prependSchema);
        }

        GetDocumentPackage().CreateObject(partName, contentType, s => writeContentAction(s), compress);
    }

    /// <summary>
    /// Always compresses the part. The writer is disposed after writeContent returns, so
    /// writeContent must not keep it.
    /// </summary>
    public void AddXmlPart(string relationshipType, string partName, string contentType, Action<XmlContentWriter> writeContent, bool prependSchema)
    {
        AddPart(relationshipType, partName, contentType, delegate (Stream stream)
        {
            using XmlContentWriter writer = CreateXmlWriter(stream);
            writeContent(writer);
        }, true, prependSchema);
    }

    private void AddRelationship(string partName, string relationshipType, bool prependSchema)
    {
        // The target drops the first path segment: for "/word/styles.xml", the second slash is at
        // 5, so the target is "styles.xml". With no second slash, IndexOf gives -1 and the whole
        // name is kept.
        int length = partName.IndexOf('/', 1) + 1;
        string target = partName.Substring(length);
        // The id is left null, and the relationship is never marked external.
        FontKey4 item = FontKey4.Create(prependSchema ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" + relationshipType : relationshipType, target, false, null);
        GetRelationships().Add(item);
    }

    public void AddRelationshipsPart(ICollection<FontKey4> relationshipPartEntries, string objectName)
    {
        // Null or empty input writes no relationships part at all.
        if (relationshipPartEntries == null || relationshipPartEntries.Count == 0)
        {
            return;
        }

        GetDocumentPackage().CreateObject(FontNameResolver2.behp(objectName), "application/vnd.openxmlformats-package.relationships+xml", delegate (Stream s)
        {
            using (XmlContentWriter writer = new XmlContentWriter(s))
            {
                writer.StartElement("Relationships");
                writer.WriteAttribute("xmlns", "http://schemas.openxmlformats.org/package/2006/relationships");
                foreach (FontKey4 item in relationshipPartEntries)
                {
                    MarkupHelpers.bnuz(writer, item.GetBaseName(), item.GetVariant(), item.GetFamilyName(), item.IsVertical());
                }

                writer.EndElement();
            }
        }, true);
    }

    public static XmlContentWriter CreateXmlWriter(Stream s)
    {
        return new XmlContentWriter(s, "utf-8");
    }

    // Methods
    public string? GetObjectRelationId(object source, IDictionary<string, string> relationIds, IList<FontKey4> relationshipPartEntries)
    {
        Tuple<string, string> noteKey;
        int num = relationIds.Count + 1;
        if (!GetObjectRelationInfo().TryGetValue(source, out noteKey))
        {
            return null;
        }

        if (relationIds.TryGetValue(noteKey.Item1, out var value))
        {
            return value;
        }

        var existing = relationshipPartEntries.FirstOrDefault(entry => entry.GetVariant() == noteKey.Item1 && entry.GetFamilyName() == noteKey.Item2);
        if (existing != null)
        {
            // This reuse is not added to relationIds, so the next call for the same target
            // searches the list again.
            return existing.GetBaseName();
        }

        // New ids start one past the relationIds count and are checked only against this list,
        // because the second list passed is empty.
        value = GetUniqueId("footnoteId", relationshipPartEntries, new List<FontKey4>(), ref num);
        relationIds.Add(noteKey.Item1, value);
        relationshipPartEntries.Add(FontKey4.Create(noteKey.Item2, noteKey.Item1, false, value));
        return value;
    }
}

/*
 * Serializes one slide's object model into XML through an XmlWriter2, walking the slide's shape
 * tree recursively. WriteSlide is the entry point: it caches the slide's numeric drawing ids, then
 * writes the slide name, the background when visible, the root group content, the extension list
 * and the raw layout part. WriteContent and WriteDrawing recurse through group shapes and hand
 * each drawing to a writer chosen by its type; graphic frames branch further into tables, OLE
 * objects, charts, external parts or raw data, and tables are first mapped into a row-by-column
 * grid by the nested TableGrid. Charts, OLE objects, media and fallback frames add relationships
 * to the current node, and some of them create new package parts. The slide must be assigned
 * through SetSlide before WriteSlide runs, because every step reads it through GetSlide.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.Presentation;
using GemBox.Presentation.Media;
using GemBox.Presentation.Tables;

internal abstract partial class SlideXmlWriter : PartWriterBase
{
    #region Fields

    /// <summary>
    /// Layout part taken from the slide object passed to the constructor. The `as` cast leaves it
    /// null when that part is not an EntryIndex, and WriteSlide then skips the raw layout write.
    /// </summary>
    protected readonly EntryIndex SlideLayoutPart;

    /// <summary>
    /// Slide being serialized. The constructor never assigns it; it is set through SetSlide and
    /// read by every write step.
    /// </summary>
    private SlideObject slide;
    /// <summary>
    /// Map from drawings to numeric ids, replaced at the start of each WriteSlide call. It is only
    /// stored here and exposed through GetDrawingIds; the writers below read ids from the drawings
    /// themselves.
    /// </summary>
    private IDictionary<VisualDrawing, uint> drawingIds;

    private readonly Dictionary<OleObject, string> oleObjectRelationships
        = new Dictionary<OleObject, string>();

    // Shapes.
    private static readonly IDictionary<DrawingLocks, string> drawingLocks
        = ShapeTreeReader.LockNames.ToDictionary(k => k.Value, k => k.Key);

    #endregion

    #region Constructor

    /// <summary>
    /// Passes the exporter and node to the base writer. From slideObject it takes only the layout
    /// part, so the slide to write must still be supplied through SetSlide.
    /// </summary>
    protected SlideXmlWriter(PresentationExporter exporter, NodeItem node, SlideObject slideObject) : base(exporter, node)
    {
        // A null result here is allowed; WriteSlide checks for it before writing the layout.
        this.SlideLayoutPart = slideObject.GetLayoutPart() as EntryIndex;
    }

    #endregion

    #region Methods

    #region (accessors)

    protected SlideObject GetSlide()
    {
        return this.slide;
    }

    protected void SetSlide(SlideObject value)
    {
        this.slide = value;
    }

    protected IDictionary<VisualDrawing, uint> GetDrawingIds()
    {
        return this.drawingIds;
    }

    /// <summary>
    /// Private so that only WriteSlide replaces the id map.
    /// </summary>
    private void SetDrawingIds(IDictionary<VisualDrawing, uint> value)
    {
        this.drawingIds = value;
    }

    #endregion

    #region (abstract and virtual methods)

    /// <summary>
    /// Hook for derived writers. WriteSlide calls it only when the exporter reports VBA, and before
    /// ids are gathered or anything is written, so slide changes an override makes are seen by the
    /// rest of the write.
    /// </summary>
    protected virtual void OnWriting() { }

    #endregion

    #region (general methods)

    /// <summary>
    /// Writes the whole slide element in a fixed order: name attribute, optional background, root
    /// shape tree, extension list, then the raw layout part. Reordering these calls changes the
    /// child order in the output.
    /// </summary>
    protected void WriteSlide(XmlWriter2 w)
    {
        if (this.GetExporter().GetHasVba())
            this.OnWriting();

        // Ids are fetched again on every call, so a second write of the same writer reflects
        // drawings added since the first.
        this.SetDrawingIds(this.GetSlide().GetNumericIds());

        using (w.BeginElement(StringTable.Get(-1060859302), StringTable.Get(-1060680484)))
        {
            w.WriteAttribute<string>(StringTable.Get(-1060723753), this.GetSlide().GetName());

            // A hidden background produces no background element at all, not an empty one.
            if (this.GetSlide().GetIsBackgroundVisible())
                this.WriteBackground(w, this.GetSlide().Background);

            this.WriteContent(w, this.GetSlide().Content);

            this.WriteExtensionList(w, this.GetSlide().GetExtensionList());

            // The layout is written last and inside the slide element, after the extensions.
            if (this.SlideLayoutPart != null)
                this.WriteRaw(w, this.SlideLayoutPart, StringTable.Get(-1061158701));
        }
    }

    /// <summary>
    /// Writes the background element with its black-and-white mode, then either explicit fill
    /// properties or a style reference.
    /// </summary>
    private void WriteBackground(XmlWriter2 w, SlideBackground background)
    {
        using (w.BeginElement(StringTable.Get(-1060858963), StringTable.Get(-1060680484)))
        {
            w.WriteAttribute<ShapeIdValue>(StringTable.Get(-1060934859), background.GetBlackWhiteMode());

            // An explicit fill wins. The style reference is written only when the background has
            // no fill format.
            if (background.GetFillFormat() != null)
                this.WriteBackgroundWithEffectsExtension(w, background);
            else
                ShapeXmlWriter.WriteIndexedColor(w, background.GetStyleReference(), StringTable.Get(-1061158849), StringTable.Get(-1060680484));
        }
    }

    /// <summary>
    /// Writes the fill-based background properties: the shade-to-title flag, the fill, and then any
    /// extension data as raw XML. Extension data of any type other than GraphicFrameData is left
    /// out.
    /// </summary>
    private void WriteBackgroundWithEffectsExtension(XmlWriter2 w, SlideBackground background)
    {
        using (w.BeginElement(StringTable.Get(-1060858970), StringTable.Get(-1060680484)))
        {
            w.WriteAttribute<bool>(StringTable.Get(-1061158861), background.GetShadeToTitle());

            ShapeXmlWriter.WriteFill(w, background.GetFillFormat(), this);

            var extensionData = background.GetExtensionData() as GraphicFrameData;
            if (extensionData != null)
                this.WriteRaw(w, extensionData);
        }
    }

    /// <summary>
    /// Writes a group of drawings and recurses, through WriteDrawing, into nested groups. Each
    /// level writes non-visual properties, then group properties, then the children in collection
    /// order.
    /// </summary>
    private void WriteContent(XmlWriter2 w, GroupShape content)
    {
        // Root element must not be a 'Group shape'.
        bool isRootGsp = content.GetParent() == this.GetSlide();
        // Both element names share the same body below; only the group whose parent is the slide
        // itself gets the shape-tree name, and every deeper group gets the nested-group name.
        var name = isRootGsp ? StringTable.Get(-1060858951) : StringTable.Get(-1060858584);

        using (w.BeginElement(name, StringTable.Get(-1060680484)))
        {
            this.WriteGroupShapeNonVisualProperties(w, content);
            ShapeXmlWriter.WriteGroupShape(w, content, this);

            foreach (var drawing in content.Drawings)
                this.WriteDrawing(w, drawing);
        }
    }

    /// <summary>
    /// Dispatches one drawing to its writer by DrawingType. The switch has no default, so a drawing
    /// type not listed here is skipped without output.
    /// </summary>
    private void WriteDrawing(XmlWriter2 w, Drawing content)
    {
        switch (content.DrawingType)
        {
            case DrawingType.Shape: this.WriteShape(w, (Shape)content); break;
            case DrawingType.GroupShape: this.WriteContent(w, (GroupShape)content); break;
            case DrawingType.GraphicFrame:

                var graphicFrame = (GraphicFrame)content;
                // Fallback frames go to WriteFallbackContent, which writes only when the frame's
                // content is an EmbeddedPart.
                if (graphicFrame.GetIsFallback())
                    this.WriteFallbackContent(w, graphicFrame);
                else
                    this.WriteGraphicFrame(w, (GraphicFrame)content);

                break;
            case DrawingType.Connector: this.WriteConnector(w, (Connector)content); break;
            case DrawingType.Picture: this.WritePicture(w, (Picture)content); break;
            case DrawingType.UnknownDrawing: this.WriteUnknownDrawing(w, (UnknownDrawing)content); break;
        }
    }

    /// <summary>
    /// Writes a shape: non-visual properties, shape properties, style effects and, when needed, the
    /// text body.
    /// </summary>
    private void WriteShape(XmlWriter2 w, Shape content)
    {
        using (w.BeginElement(StringTable.Get(-1060869815), StringTable.Get(-1060680484)))
        {
            // The background-fill attribute is written only when true; a false value is left out
            // of the output.
            if (content.GetUseBackgroundFill())
                w.WriteAttribute<bool>(StringTable.Get(-1061158808), true);

            this.WriteShapeNonVisualProperties(w, content);
            ShapeXmlWriter.WriteShape(w, content, this);
            ShapeXmlWriter.WriteEffectList(w, content.GetStyle());

            TextBox text = content.Text;
            // A text body is written when the body format has a value or there is at least one
            // paragraph. A shape with no paragraphs and no body format gets no text body element.
            if (text.GetParent().GetBodyFormat().GetValue() != null || text.Paragraphs.Count > 0)
                this.WriteShapeTextBodyProperties(w, StringTable.Get(-1060857989), StringTable.Get(-1060680484), content.Text);
        }
    }

    /// <summary>
    /// Writes a graphic frame with its black-and-white mode, non-visual properties, layout and
    /// graphic content.
    /// </summary>
    private void WriteGraphicFrame(XmlWriter2 w, GraphicFrame content)
    {
        var objType = content.Content;
        // Only chart-mutator content, raw GraphicFrameData and ExternalPart are writable. Any
        // other content returns before the frame element is opened, so the frame is left out of
        // the output entirely.
        if (!(objType is ChartMutator ||
            objType is GraphicFrameData ||
            objType is ExternalPart))
            return; // Nothing to write.

        using (w.BeginElement(StringTable.Get(-1060858194), StringTable.Get(-1060680484)))
        {
            w.WriteAttribute<ShapeIdValue>(StringTable.Get(-1060934859), content.GetBlackWhiteMode());

            this.WriteGraphicFrameNonVisualProperties(w, content);

            ShapeXmlWriter.WriteDrawingLayout(w, StringTable.Get(-1060680484), content.LayoutData);

            this.WriteGraphicContent(w, content.Content);
        }
    }

    /// <summary>
    /// Wraps the graphic content data in its container element.
    /// </summary>
    private void WriteGraphicContent(XmlWriter2 w, object content)
    {
        using (w.BeginElement(StringTable.Get(-1060858157), StringTable.Get(-1060680867)))
            this.WriteGraphicContentData(w, content);
    }

    /// <summary>
    /// Chooses how to write frame content. Chart-mutator content gets a data element whose uri
    /// attribute names the kind of object, followed by that object.
    /// </summary>
    private void WriteGraphicContentData(XmlWriter2 w, object content)
    {
        if (content is ChartMutator)
        {
            using (w.BeginElement(StringTable.Get(-1060858335), StringTable.Get(-1060680867)))
            {
                // The type pattern picks the writer. Each case writes its uri attribute before the
                // object, so the attribute lands on the data element and not on a child.
                switch (content)
                {
                    case Table item:
                        w.WriteAttribute<string>(StringTable.Get(-1060858317), StringTable.Get(-1060858363));
                        this.WriteTable(w, item);
                        break;
                    case OleObject item:
                        w.WriteAttribute<string>(StringTable.Get(-1060858317), StringTable.Get(-1060869577));
                        this.WriteOleObject(w, item);
                        break;
                    case Chart item:
                        w.WriteAttribute<string>(StringTable.Get(-1060858317), StringTable.Get(-1060937045));
                        this.WriteChart(w, item);
                        break;
                }
            }
        }
        else if (content is ExternalPart externalPart)
            this.WriteExternalPart(w, externalPart);
        else
            this.WriteRaw(w, (GraphicFrameData)content);
    }

    /// <summary>
    /// Copies the stored document XML as it is, then re-creates the slide part it refers to.
    /// </summary>
    private void WriteExternalPart(XmlWriter2 w, ExternalPart content)
    {
        this.WriteRaw(w, content.GetDocument());

        // The relationship is added under the part's stored relationship type and id, not a new
        // one, and points to a new part created from the stored data. Without an embedded part
        // only the XML is written.
        EmbeddedPart part = content.GetSlide();
        if (part != null)
            this.GetNode().GetRelationships().AddRelationship(part.GetRelationshipType(), part.GetRelationshipId(), this.GetExporter().CreatePart(part.GetData()));
    }

    /// <summary>
    /// Writes a table: properties, the column grid, then one row element per table row, with cells
    /// laid out through a coverage map built once for the whole table.
    /// </summary>
    private void WriteTable(XmlWriter2 w, Table content)
    {
        using (w.BeginElement(StringTable.Get(-1060858294), StringTable.Get(-1060680867)))
        {
            this.WriteTableProperties(w, content);

            WriteTableGrid(w, content.Columns);

            var covMap = new TableGrid(content);
            // Build must run before rows are written, because GetRowCells reads the slots it
            // fills.
            covMap.Build();

            for (int r = 0; r < content.Rows.Count; r++)
                this.WriteTableRow(w, content.Rows[r], r, covMap);
        }
    }

    /// <summary>
    /// Writes one grid-column element per table column, in collection order.
    /// </summary>
    private static void WriteTableGrid(XmlWriter2 w, TableColumnCollection content)
    {
        using (w.BeginElement(StringTable.Get(-1060858288), StringTable.Get(-1060680867)))
            foreach (TableColumn col in content)
                WriteGridColumn(w, col);
    }

    /// <summary>
    /// The width goes through ShapeXmlWriter.FormatLength, the same formatting used for row
    /// heights.
    /// </summary>
    private static void WriteGridColumn(XmlWriter2 w, TableColumn col)
    {
        using (w.BeginElement(StringTable.Get(-1060857946), StringTable.Get(-1060680867)))
            w.WriteAttribute<string>(StringTable.Get(-1060729658), ShapeXmlWriter.FormatLength(col.Width));
    }

    /// <summary>
    /// Writes a row with its formatted height and one cell element per grid column, taken from the
    /// coverage map. Merged positions are emitted too. For example, in a three-column row whose
    /// first cell spans two columns, three cell elements are written: the cell with span 2, a
    /// horizontally merged placeholder, and the next cell.
    /// </summary>
    private void WriteTableRow(XmlWriter2 w, TableRow content, int rowIndex, TableGrid covMap)
    {
        using (w.BeginElement(StringTable.Get(-1060857932), StringTable.Get(-1060680867)))
        {
            w.WriteAttribute<string>(StringTable.Get(-1060729690), ShapeXmlWriter.FormatLength(content.Height));
            foreach (var info in covMap.GetRowCells(rowIndex))
                this.WriteTableCell(w, info.GetCell(), info.GetColumnSpan(), info.GetRowSpan(), info.GetIsHorizontalMerge(), info.GetIsVerticalMerge());
        }
    }

    /// <summary>
    /// Writes one grid position. Spans appear only when greater than 1, and merge flags only when
    /// true.
    /// </summary>
    private void WriteTableCell(XmlWriter2 w, TableCell content, int colSpan, int rowSpan, bool isHMerged, bool isVMerged)
    {
        using (w.BeginElement(StringTable.Get(-1060857971), StringTable.Get(-1060680867)))
        {
            // Continuation slots of a merged cell carry just their merge flag. Text and cell
            // properties are written only for the slot where the cell starts, so the content is
            // not repeated.
            bool writeCellProperties = !isHMerged && !isVMerged;

            if (rowSpan > 1)
                w.WriteAttribute<int>(StringTable.Get(-1060857978), rowSpan);

            if (colSpan > 1)
                w.WriteAttribute<int>(StringTable.Get(-1060857964), colSpan);

            if (isHMerged)
                w.WriteAttribute<bool>(StringTable.Get(-1060858095), isHMerged);

            if (isVMerged)
                w.WriteAttribute<bool>(StringTable.Get(-1060858010), isVMerged);

            if (writeCellProperties)
            {
                TextBox text = content.Text;
                // The same rule as for shapes applies: a text body is written only when a body
                // format is set or the cell has paragraphs.
                if (text.GetParent().GetBodyFormat().GetValue() != null || text.Paragraphs.Count > 0)
                    this.WriteShapeTextBodyProperties(w, StringTable.Get(-1060857989), StringTable.Get(-1060680867), content.Text);

                this.WriteCellProperties(w, content);
            }
        }
    }

    /// <summary>
    /// Alternate data, when present as GraphicFrameData, is written raw and replaces the generated
    /// OLE markup entirely.
    /// </summary>
    private void WriteOleObject(XmlWriter2 w, OleObject content)
    {
        var data = content.AlternateData as GraphicFrameData;
        if (data != null)
        {
            this.WriteRaw(w, data);
            return;
        }

        this.WriteOleObjectCore(w, content);
    }

    /// <summary>
    /// Writes the OLE object twice in two sibling branches of a wrapper element. The uri is shared
    /// by ref: the first branch creates the relationship and stores its id, and the second reuses
    /// that id, so one object yields one relationship and one embedded part.
    /// </summary>
    private void WriteOleObjectCore(XmlWriter2 w, OleObject content)
    {
        using (w.BeginElement(StringTable.Get(-1060936805), StringTable.Get(-1060936724), StringTable.Get(-1060937127)))
        {
            w.WriteNamespaceDeclaration(StringTable.Get(-1061145187), StringTable.Get(-1061145939));

            string uri = null;

            // The first branch declares a namespace and writes an attribute whose value is that
            // prefix. It passes false for writePicture, so the picture appears only in the second
            // branch.
            using (w.BeginElement(StringTable.Get(-1060936709), StringTable.Get(-1060937127)))
            {
                w.WriteNamespaceDeclaration(StringTable.Get(-1060729650), StringTable.Get(-1060866992));
                w.WriteAttribute<string>(StringTable.Get(-1060936760), StringTable.Get(-1060729650));
                this.WriteOleObjectElement(w, content, ref uri, false);
            }

            using (w.BeginElement(StringTable.Get(-1060936737), StringTable.Get(-1060937127)))
                this.WriteOleObjectElement(w, content, ref uri, true);
        }
    }

    /// <summary>
    /// Writes one OLE object element: name, icon flag, relationship id, image size, program id, a
    /// link or embed child, and optionally the picture.
    /// </summary>
    private void WriteOleObjectElement(XmlWriter2 w, OleObject content, ref string uri, bool writePicture)
    {
        using (w.BeginElement(StringTable.Get(-1060869550), StringTable.Get(-1060680484)))
        {
            if (!string.IsNullOrEmpty(content.EmbeddedObjectName))
                w.WriteAttribute<string>(StringTable.Get(-1060723753), content.EmbeddedObjectName);

            if (content.ShowAsIcon)
                w.WriteAttribute<bool>(StringTable.Get(-1061158413), content.ShowAsIcon);

            // Finds the localization entry whose secondary value equals the object's content type.
            var type = Localization.Entries.FirstOrDefault(c => c.GetSecondary() == content.ContentType);

            // When nothing matches, FirstOrDefault yields the default entry, hasType becomes
            // false, and the content type below falls back to a fixed string.
            bool hasType = type != default(Localization.LabelEntry);

            string relationshipType = StringTable.Get(-1060852811);
            string contentType = type.GetSecondary() ?? StringTable.Get(-1060853129);

            // Only the first call for an object creates a relationship; the second call arrives
            // with the uri already set and skips this block.
            if (uri == null)
            {
                // Linked objects get a content relationship to their link instead of an embedded
                // part.
                if (content.IsLinked)
                {
                    uri = this.AddContentRelationship(relationshipType, new Content(contentType, content.Link)).GetId();
                }
                else
                {
                    // Entries that report IsFlagged switch the embedded relationship to a
                    // different type.
                    if (hasType && type.IsFlagged())
                        relationshipType = StringTable.Get(-1061137318);

                    // Known types build the part name from a fixed prefix plus the entry's
                    // tertiary and primary values; unknown types use one fixed default name.
                    string fileDefaultName = hasType ? string.Concat(StringTable.Get(-1061158147), type.GetTertiary(), type.GetPrimary()) : StringTable.Get(-1061158272);
                    // Unknown types are always made unique. Known types keep their plain name
                    // unless the package already holds a part with that name, so a second object
                    // of the same type gets a unique name.
                    bool makeUnique = !hasType || this.GetExporter().GetPackage().GetEmbeddedParts().Contains(fileDefaultName);

                    NodeItem node = this.GetExporter().GetPackage().GetEmbeddedParts().CreatePart(fileDefaultName, contentType, false, true, makeUnique);
                    // The object data is not saved now; it is handed over as a callback that
                    // writes it into the part's stream.
                    node.SetContentWriter(stream => content.GetData().Save(stream));
                    uri = this.GetNode().GetRelationships().AddRelationship(relationshipType, node).GetId();
                }
            }

            w.WriteAttribute<string>(StringTable.Get(-1060862773), StringTable.Get(-1060855845), uri);

            // The cast to long drops any fractional part, for example 12.9 becomes 12. A size of
            // zero leaves its attribute out.
            long size = (long)content.ImageWidth;
            if (size != 0L)
                w.WriteAttribute<long>(StringTable.Get(-1060869209), size);

            size = (long)content.ImageHeight;
            if (size != 0L)
                w.WriteAttribute<long>(StringTable.Get(-1060869190), size);

            if (!string.IsNullOrEmpty(content.ProgId))
                w.WriteAttribute<string>(StringTable.Get(-1060869235), content.ProgId);

            // Linked objects get a link child with the auto-update flag; embedded objects get an
            // embed child with the color-scheme setting.
            if (content.IsLinked)
                WriteOleLink(w, content.UpdateMode == OleUpdateMode.Always);
            else
                WriteOleEmbed(w, content.FollowColorScheme);

            // The picture is written only in the branch that asks for it, and only when the object
            // has one.
            if (writePicture && content.Picture != null)
                this.WritePicture(w, content.Picture);
        }
    }

    /// <summary>
    /// The follow-color-scheme attribute is left out when the value is null or equals a fixed
    /// default string.
    /// </summary>
    private static void WriteOleEmbed(XmlWriter2 w, string followColorScheme)
    {
        using (w.BeginElement(StringTable.Get(-1060859398), StringTable.Get(-1060680484)))
            if (followColorScheme != null && followColorScheme != StringTable.Get(-1060655290))
                w.WriteAttribute<string>(StringTable.Get(-1060869246), followColorScheme);
    }

    /// <summary>
    /// Only an explicit true writes the attribute; false and null both leave the link element bare.
    /// </summary>
    private static void WriteOleLink(XmlWriter2 w, bool? updateAutomatically)
    {
        using (w.BeginElement(StringTable.Get(-1060886235), StringTable.Get(-1060680484)))
            if (updateAutomatically == true)
                w.WriteAttribute<bool>(StringTable.Get(-1061158436), updateAutomatically.Value);
    }

    /// <summary>
    /// Each call asks the exporter for a new chart part and relates it to the current node before
    /// writing the reference element. The element declares its own namespace and carries the new
    /// relationship id.
    /// </summary>
    private void WriteChart(XmlWriter2 w, Chart content)
    {
        PartReference reference = this.GetNode().GetRelationships().AddRelationship(PresetStyleCatalog.PresetStyle18.GetRelationshipType(), this.GetExporter().CreateChartPart(content));

        using (w.BeginElement(StringTable.Get(-1060730034), StringTable.Get(-1060870971), StringTable.Get(-1060937045)))
        {
            w.WriteNamespaceDeclaration(StringTable.Get(-1060724552), StringTable.Get(-1060855845));
            w.WriteAttribute<string>(StringTable.Get(-1060862773), StringTable.Get(-1060855845), reference.GetId());
        }
    }

    /// <summary>
    /// Writes a connector like a shape but with no text body; its locks also carry the begin and
    /// end connections.
    /// </summary>
    private void WriteConnector(XmlWriter2 w, Connector content)
    {
        using (w.BeginElement(StringTable.Get(-1060869837), StringTable.Get(-1060680484)))
        {
            this.WriteConnectorNonVisualProperties(w, content);
            ShapeXmlWriter.WriteShape(w, content, this);
            ShapeXmlWriter.WriteEffectList(w, content.GetStyle());
        }
    }

    /// <summary>
    /// Writes a picture: non-visual properties, picture fill, shape properties and style effects,
    /// in that order.
    /// </summary>
    private void WritePicture(XmlWriter2 w, Picture content)
    {
        using (w.BeginElement(StringTable.Get(-1060869132), StringTable.Get(-1060680484)))
        {
            GemBox.DrawingML.PictureFillFormatData fData;

            // When the exporter has a context and the picture has fill data, the context's entry
            // for this picture is written instead of the picture's own fill data.
            if (this.GetExporter().GetContext() != null && content.FillData != null)
                fData = this.GetExporter().GetContext()[content];
            else
                fData = content.FillData;

            this.WritePictureNonVisualProperties(w, content);
            ShapeXmlWriter.WritePictureFill(w, StringTable.Get(-1060680484), fData, this);
            ShapeXmlWriter.WriteShape(w, content, this);
            ShapeXmlWriter.WriteEffectList(w, content.GetStyle());
        }
    }

    /// <summary>
    /// Unknown drawings are written only when their data is GraphicFrameData, and then raw; any
    /// other data produces no output.
    /// </summary>
    private void WriteUnknownDrawing(XmlWriter2 w, UnknownDrawing content)
    {
        if (content.Data is GraphicFrameData data)
            this.WriteRaw(w, data);
    }

    /// <summary>
    /// Writes a fallback frame only for embedded-part content. Its attributes and children are in a
    /// separate namespace, and the frame links to the part through a new relationship.
    /// </summary>
    private void WriteFallbackContent(XmlWriter2 w, GraphicFrame content)
    {
        if (content.Content is EmbeddedPart part)
        {
            using (w.BeginElement(StringTable.Get(-1061158882), StringTable.Get(-1060680484)))
            {
                // The namespace is declared only when it is not already in scope, so nested writes
                // do not repeat the declaration.
                if (w.LookupPrefix(StringTable.Get(-1061145939)) == null)
                    w.WriteNamespaceDeclaration(StringTable.Get(-1061145187), StringTable.Get(-1061145939));

                w.WriteAttribute<ShapeIdValue>(StringTable.Get(-1060934859), StringTable.Get(-1061145939), content.GetBlackWhiteMode());
                w.WriteAttribute<string>(StringTable.Get(-1060862773), StringTable.Get(-1060855845), this.AddPartRelationship(part).GetId());

                this.WriteFallbackNonVisualProperties(w, content);
                ShapeXmlWriter.WriteDrawingLayout(w, StringTable.Get(-1061145939), content.LayoutData);
            }
        }
    }

    #endregion

    #region (non-visual properties)

    /// <summary>
    /// Each non-visual wrapper below has the same three parts in the same order: common drawing
    /// properties, type-specific locks, then application properties.
    /// </summary>
    private void WriteGroupShapeNonVisualProperties(XmlWriter2 w, GroupShape content)
    {
        using (w.BeginElement(StringTable.Get(-1060858564), StringTable.Get(-1060680484)))
        {
            this.WriteDrawingNonVisualProperties(w, content, null);
            WriteGroupShapeLocks(w, content);
            this.WriteApplicationProperties(w, content, null);
        }
    }

    private void WriteShapeNonVisualProperties(XmlWriter2 w, Shape content)
    {
        using (w.BeginElement(StringTable.Get(-1060869822), StringTable.Get(-1060680484)))
        {
            this.WriteDrawingNonVisualProperties(w, content, null);
            WriteShapeLocks(w, content);
            this.WriteApplicationProperties(w, content, null);
        }
    }

    private void WriteGraphicFrameNonVisualProperties(XmlWriter2 w, GraphicFrame content)
    {
        using (w.BeginElement(StringTable.Get(-1060858183), StringTable.Get(-1060680484)))
        {
            this.WriteDrawingNonVisualProperties(w, content, null);
            WriteGraphicFrameLocks(w, content);
            this.WriteApplicationProperties(w, content, null);
        }
    }

    private void WriteConnectorNonVisualProperties(XmlWriter2 w, Connector content)
    {
        using (w.BeginElement(StringTable.Get(-1060869881), StringTable.Get(-1060680484)))
        {
            this.WriteDrawingNonVisualProperties(w, content, null);
            WriteConnectorLocks(w, content);
            this.WriteApplicationProperties(w, content, null);
        }
    }

    private void WritePictureNonVisualProperties(XmlWriter2 w, Picture content)
    {
        using (w.BeginElement(StringTable.Get(-1060869170), StringTable.Get(-1060680484)))
        {
            this.WriteDrawingNonVisualProperties(w, content, null);
            WritePictureLocks(w, content);
            this.WriteApplicationProperties(w, content, null);
        }
    }

    /// <summary>
    /// Passes the fallback namespace down, so the common properties and application properties are
    /// placed in it instead of the default namespace.
    /// </summary>
    private void WriteFallbackNonVisualProperties(XmlWriter2 w, GraphicFrame content)
    {
        using (w.BeginElement(StringTable.Get(-1061158614), StringTable.Get(-1061145939)))
        {
            this.WriteDrawingNonVisualProperties(w, content, StringTable.Get(-1061145939));
            WriteFallbackLocks(w, content);
            this.WriteApplicationProperties(w, content, StringTable.Get(-1061145939));
        }
    }

    /// <summary>
    /// Writes the common drawing properties. Id and name are always written; description, hidden
    /// and title only when set; actions are always passed on.
    /// </summary>
    private void WriteDrawingNonVisualProperties(XmlWriter2 w, VisualDrawing content, string ns)
    {
        using (w.BeginElement(StringTable.Get(-1060869156), ns ?? StringTable.Get(-1060680484)))
        {
            w.WriteAttribute<uint>(StringTable.Get(-1060862773), content.GetId().Value);
            w.WriteAttribute<string>(StringTable.Get(-1060723753), content.Name);

            DrawingAlternativeText alternativeText = content.AlternativeText;
            if (!string.IsNullOrEmpty(alternativeText.Description))
                w.WriteAttribute<string>(StringTable.Get(-1060869168), alternativeText.Description);

            if (content.Hidden)
                w.WriteAttribute<bool>(StringTable.Get(-1060872153), true);

            if (!string.IsNullOrEmpty(alternativeText.Title))
                w.WriteAttribute<string>(StringTable.Get(-1060681007), alternativeText.Title);

            // The null-conditional operator passes null actions when the drawing has no Properties
            // object, leaving it to WriteActionData to decide what a missing action writes.
            ShapeXmlWriter.WriteActionData(w, content.Properties?.ClickAction, StringTable.Get(-1060935179), this, false);
            ShapeXmlWriter.WriteActionData(w, content.Properties?.HoverAction, StringTable.Get(-1060935226), this, false);
        }
    }

    private static void WriteGroupShapeLocks(XmlWriter2 w, GroupShape content)
    {
        using (w.BeginElement(StringTable.Get(-1060858612), StringTable.Get(-1060680484)))
            WriteLocks(w, content.Locks, StringTable.Get(-1060935533), null);
    }

    /// <summary>
    /// The text-box attribute is added only for text boxes, before the lock flags.
    /// </summary>
    private static void WriteShapeLocks(XmlWriter2 w, Shape content)
    {
        using (w.BeginElement(StringTable.Get(-1060869801), StringTable.Get(-1060680484)))
        {
            if (content.GetIsTextBox())
                w.WriteAttribute<bool>(StringTable.Get(-1060935266), true);

            WriteLocks(w, content.Locks, StringTable.Get(-1060935428), null);
        }
    }

    private static void WriteGraphicFrameLocks(XmlWriter2 w, GraphicFrame content)
    {
        using (w.BeginElement(StringTable.Get(-1060858240), StringTable.Get(-1060680484)))
            WriteLocks(w, content.Locks, StringTable.Get(-1060858136), null);
    }

    /// <summary>
    /// Writes the lock flags and then the two connection ends, begin before end.
    /// </summary>
    private static void WriteConnectorLocks(XmlWriter2 w, Connector content)
    {
        using (w.BeginElement(StringTable.Get(-1060869865), StringTable.Get(-1060680484)))
        {
            WriteLocks(w, content.Locks, StringTable.Get(-1060935438), null);
            WriteConnection(w, content.BeginConnection, StringTable.Get(-1060869792));
            WriteConnection(w, content.EndConnection, StringTable.Get(-1060869772));
        }
    }

    /// <summary>
    /// A connection end with no attached drawing writes nothing. Otherwise it writes the target
    /// drawing's id and the connection site index, cast to uint.
    /// </summary>
    private static void WriteConnection(XmlWriter2 w, Connection connection, string name)
    {
        VisualDrawing drawing = connection.Drawing;
        if (drawing == null)
            return;

        using (w.BeginElement(name, StringTable.Get(-1060680867)))
        {
            w.WriteAttribute<uint>(StringTable.Get(-1060862773), drawing.GetId());
            w.WriteAttribute<uint>(StringTable.Get(-1060859765), (uint)connection.SiteIndex);
        }
    }

    private static void WritePictureLocks(XmlWriter2 w, Picture content)
    {
        using (w.BeginElement(StringTable.Get(-1060869340), StringTable.Get(-1060680484)))
        {
            if (content.GetNoRelativeResize())
                w.WriteAttribute<bool>(StringTable.Get(-1060935278), false);

            WriteLocks(w, content.Locks, StringTable.Get(-1060869317), null);
        }
    }

    /// <summary>
    /// Lock element for fallback frames, written in the fallback namespace. Its lock attributes and
    /// extension flag use another namespace.
    /// </summary>
    private static void WriteFallbackLocks(XmlWriter2 w, GraphicFrame content)
    {
        using (w.BeginElement(StringTable.Get(-1061158608), StringTable.Get(-1061145939)))
        {
            // The second namespace is declared only when an attribute will use it, either the
            // extension flag or at least one lock, and only when it is not already in scope.
            if (content.GetHasExtensionFlag() || content.Locks != 0)
            {
                if (w.LookupPrefix(StringTable.Get(-1060937324)) == null)
                    w.WriteNamespaceDeclaration(StringTable.Get(-1060937256), StringTable.Get(-1060937324));
            }

            if (content.GetHasExtensionFlag())
                w.WriteAttribute<bool>(StringTable.Get(-1060937262), StringTable.Get(-1060937324), false);

            WriteLocks(w, content.Locks, StringTable.Get(-1060937438), StringTable.Get(-1060937324));
        }
    }

    /// <summary>
    /// Writes one boolean attribute per set lock flag, named through the reverse lock-name map
    /// built from ShapeTreeReader.LockNames. A lock value of zero writes no element at all. For
    /// example, a value with two flags set gives one element with two true attributes, in the map's
    /// enumeration order.
    /// </summary>
    private static void WriteLocks(XmlWriter2 w, DrawingLocks locks, string name, string ns)
    {
        if (locks == 0)
            return;

        using (w.BeginElement(name, ns ?? StringTable.Get(-1060680867)))
            foreach (KeyValuePair<DrawingLocks, string> item in drawingLocks)
                if ((locks & item.Key) != 0)
                    w.WriteAttribute<bool>(item.Value, true);
    }

    /// <summary>
    /// Writes application properties: photo and user-drawn flags, placeholder, media reference by
    /// disc type, extension list, then the media extension.
    /// </summary>
    private void WriteApplicationProperties(XmlWriter2 w, VisualDrawing content, string ns)
    {
        using (w.BeginElement(StringTable.Get(-1060858595), ns ?? StringTable.Get(-1060680484)))
        {
            // Passes null rather than false when the flag is unset.
            w.WriteAttribute<bool>(StringTable.Get(-1061158625), content.GetIsPhoto() ? true : (bool?)null);
            w.WriteAttribute<bool>(StringTable.Get(-1061158547), content.GetIsUserDrawn() ? true : (bool?)null);

            WritePlaceholder(w, content.Properties?.Placeholder);

            bool writeMediaExtension = true;
            MediaObject media = content.Properties?.Media;
            if (media != null)
            {
                var audio = media as AudioContent;
                var video = media as VideoContent;

                // The disc type picks the media writer. Audio files, WAV audio, video files and
                // QuickTime files are read through the AudioContent and VideoContent casts above;
                // CD audio is cast to AudioCD.
                switch (media.GetDiscType())
                {
                    case DiscType.AudioCD:
                        WriteAudioCD(w, (AudioCD)media);
                        break;
                    case DiscType.WavAudioFile:
                        ShapeXmlWriter.WriteSoundLink(w, audio, this, null, null);
                        break;
                    case DiscType.AudioFile:
                        this.WriteAudioFile(w, audio);
                        break;
                    case DiscType.VideoFile:
                        // An external video whose link has a local prefix but no file extension
                        // turns off the media extension written after the extension list.
                        if (video.Content.IsExternal && UriHelper.IsLocalPrefix(video.Content.Link) && !UriHelper.HasFileExtension(video.Content.Link))
                            writeMediaExtension = false;

                        this.WriteVideoFile(w, video);
                        break;
                    case DiscType.QuickTimeFile:
                        this.WriteQuickTimeFile(w, video);
                        break;
                }
            }

            this.WriteExtensionList(w, content.GetExtensionList());

            if (writeMediaExtension)
                this.WriteMediaExtension(w, content);
        }
    }

    /// <summary>
    /// Writes a placeholder reference when one exists. Type and size are written only when
    /// non-zero, the orientation only when vertical, and the custom-prompt flag only when set; the
    /// index is always written.
    /// </summary>
    private static void WritePlaceholder(XmlWriter2 w, PlaceholderInfo placeholder)
    {
        if (placeholder == null)
            return;

        using (w.BeginElement(StringTable.Get(-1060858172), StringTable.Get(-1060680484)))
        {
            w.WriteAttribute<PlaceholderType>(StringTable.Get(-1060680897), placeholder.GetPlaceholderType() != 0 ? placeholder.GetPlaceholderType() : (PlaceholderType?)null);
            w.WriteAttribute<string>(StringTable.Get(-1060882800), placeholder.GetIsVertical() ? StringTable.Get(-1060717971) : null);
            w.WriteAttribute<ScaleLevel>(StringTable.Get(-1060856610), placeholder.GetSize() != 0 ? placeholder.GetSize() : (ScaleLevel?)null);
            w.WriteAttribute<uint>(StringTable.Get(-1060859765), placeholder.GetIndex());
            w.WriteAttribute<bool>(StringTable.Get(-1061158531), placeholder.GetHasCustomPrompt() ? true : (bool?)null);
        }
    }

    #endregion

    #region (media)

    /// <summary>
    /// Writes the CD audio element with its start time first and its end time second.
    /// </summary>
    private static void WriteAudioCD(XmlWriter2 w, AudioCD content)
    {
        using (w.BeginElement(StringTable.Get(-1060935002), StringTable.Get(-1060680867)))
        {
            WriteAudioCDTime(w, content.Start, StringTable.Get(-1060782127));
            WriteAudioCDTime(w, content.End, StringTable.Get(-1060862470));
        }
    }

    /// <summary>
    /// Writes an audio-file reference. The relationship is created through AddContentRelationship,
    /// and the content type is written beside it.
    /// </summary>
    private void WriteAudioFile(XmlWriter2 w, AudioContent content)
    {
        using (w.BeginElement(StringTable.Get(-1060935033), StringTable.Get(-1060680867)))
        {
            w.WriteAttribute<string>(StringTable.Get(-1060886235), StringTable.Get(-1060855845), this.AddContentRelationship(PresetStyleCatalog.PresetStyle15.GetRelationshipType(), content.Content).GetId());
            w.WriteAttribute<string>(StringTable.Get(-1060681376), content.Content.ContentType);
        }
    }

    /// <summary>
    /// Writes a video-file reference the same way as audio but with another relationship type,
    /// which QuickTime files share.
    /// </summary>
    private void WriteVideoFile(XmlWriter2 w, VideoContent content)
    {
        using (w.BeginElement(StringTable.Get(-1060935017), StringTable.Get(-1060680867)))
        {
            w.WriteAttribute<string>(StringTable.Get(-1060886235), StringTable.Get(-1060855845), this.AddContentRelationship(PresetStyleCatalog.PresetStyle16.GetRelationshipType(), content.Content).GetId());
            w.WriteAttribute<string>(StringTable.Get(-1060681376), content.Content.ContentType);
        }
    }

    /// <summary>
    /// QuickTime references carry only the relationship id, with no content-type attribute.
    /// </summary>
    private void WriteQuickTimeFile(XmlWriter2 w, VideoContent content)
    {
        using (w.BeginElement(StringTable.Get(-1060934937), StringTable.Get(-1060680867)))
            w.WriteAttribute<string>(StringTable.Get(-1060886235), StringTable.Get(-1060855845), this.AddContentRelationship(PresetStyleCatalog.PresetStyle16.GetRelationshipType(), content.Content).GetId());
    }

    /// <summary>
    /// Adds a relationship from the current node to media content and returns it.
    /// </summary>
    private PartReference AddContentRelationship(string relationshipType, Content content)
    {
        PartReference reference = null;

        if (content.IsExternal)
        {
            // Links that already have a root prefix are kept as they are; any other link is
            // normalized first.
            string link = UriHelper.HasRootPrefix(content.Link) ? content.Link : UriHelper.NormalizeUri(content.Link);

            // Since && binds tighter than ||, the link is kept when it has a root prefix, or when
            // it has a local prefix and no file extension. Any other external link is replaced by
            // a fixed string.
            if (UriHelper.HasRootPrefix(link) || UriHelper.IsLocalPrefix(link) && !UriHelper.HasFileExtension(link))
                reference = this.GetNode().GetRelationships().AddRelationship(relationshipType, link);
            else
                reference = this.GetNode().GetRelationships().AddRelationship(relationshipType, StringTable.Get(-1061155460));
        }
        else
            reference = this.GetNode().GetRelationships().AddRelationship(relationshipType, this.GetExporter().GetOrAddContentPart(content, null));

        return reference;
    }

    /// <summary>
    /// The track is always written; a time of zero is left out.
    /// </summary>
    private static void WriteAudioCDTime(XmlWriter2 w, AudioCDTime time, string name)
    {
        using (w.BeginElement(name, StringTable.Get(-1060680867)))
        {
            w.WriteAttribute<int>(StringTable.Get(-1060918018), time.Track);

            if (time.Time != 0)
                w.WriteAttribute<int>(StringTable.Get(-1060934925), time.Time);
        }
    }

    /// <summary>
    /// Writes the media extension only for drawings that have media, as a wrapper holding one
    /// entry.
    /// </summary>
    private void WriteMediaExtension(XmlWriter2 w, VisualDrawing content)
    {
        MediaObject media = content.Properties?.Media;
        if (media != null)
        {
            using (w.BeginElement(StringTable.Get(-1060935485), StringTable.Get(-1060680484)))
                this.WriteMediaExtensionEntry(w, media);
        }
    }

    /// <summary>
    /// The entry's uri attribute is a fixed string, and the media element follows inside the entry.
    /// </summary>
    private void WriteMediaExtensionEntry(XmlWriter2 w, MediaObject media)
    {
        using (w.BeginElement(StringTable.Get(-1060858503), StringTable.Get(-1060680484)))
        {
            w.WriteAttribute<string>(StringTable.Get(-1060858317), StringTable.Get(-1061158581));
            this.WriteMedia(w, media);
        }
    }

    /// <summary>
    /// Writes the media element in its own namespace. For file media with content, it writes an
    /// external link relationship or an embedded-part relationship, each under a different
    /// attribute name. Trim, fade and bookmarks follow, each only when present.
    /// </summary>
    private void WriteMedia(XmlWriter2 w, MediaObject media)
    {
        using (w.BeginElement(PresetStyleCatalog.PresetStyle14.GetElementName(), StringTable.Get(-1060852987), StringTable.Get(-1061145939)))
        {
            if (media.IsFile)
            {
                // The cast relies on IsFile media being MediaContent. Content may still be null,
                // and then no relationship is written.
                Content content = ((MediaContent)media).Content;
                if (content != null)
                {
                    if (content.IsExternal)
                        w.WriteAttribute<string>(StringTable.Get(-1060886235), StringTable.Get(-1060855845), this.GetNode().GetRelationships().AddRelationship(PresetStyleCatalog.PresetStyle14.GetRelationshipType(), content.Link).GetId());
                    else
                        w.WriteAttribute<string>(StringTable.Get(-1060859398), StringTable.Get(-1060855845), this.GetNode().GetRelationships().AddRelationship(PresetStyleCatalog.PresetStyle14.GetRelationshipType(), this.GetExporter().GetOrAddContentPart(content, null)).GetId());
                }
            }

            if (media.HasTrim())
                WriteTrim(w, media.Trim);

            if (media.HasFade())
                WriteFade(w, media.Fade);

            if (media.HasBookmarks())
                WriteBookmarks(w, media.Bookmarks);
        }
    }

    /// <summary>
    /// Writes the trim start and end. A value equal to default(TimeOffset) is left out, so a zero
    /// start is never written.
    /// </summary>
    private static void WriteTrim(XmlWriter2 w, MediaSegment segment)
    {
        using (w.BeginElement(StringTable.Get(-1061158216), StringTable.Get(-1061145939)))
        {
            if (segment.Start != default(TimeOffset))
                w.WriteAttribute<string>(StringTable.Get(-1060782127), segment.Start.ToXmlString());

            if (segment.End != default(TimeOffset))
                w.WriteAttribute<string>(StringTable.Get(-1060862470), segment.End.ToXmlString());
        }
    }

    /// <summary>
    /// The same rule as for trim applies, but with fade-specific attribute names.
    /// </summary>
    private static void WriteFade(XmlWriter2 w, MediaSegment segment)
    {
        using (w.BeginElement(StringTable.Get(-1060857536), StringTable.Get(-1061145939)))
        {
            if (segment.Start != default(TimeOffset))
                w.WriteAttribute<string>(StringTable.Get(-1060862145), segment.Start.ToXmlString());

            if (segment.End != default(TimeOffset))
                w.WriteAttribute<string>(StringTable.Get(-1061145446), segment.End.ToXmlString());
        }
    }

    /// <summary>
    /// Writes one bookmark element per bookmark, in collection order, each with its name and time.
    /// </summary>
    private static void WriteBookmarks(XmlWriter2 w, MediaBookmarkCollection bookmarks)
    {
        using (w.BeginElement(StringTable.Get(-1061158221), StringTable.Get(-1061145939)))
            foreach (MediaBookmark bookmark in bookmarks)
                using (w.BeginElement(StringTable.Get(-1060934175), StringTable.Get(-1061145939)))
                {
                    w.WriteAttribute<string>(StringTable.Get(-1060723753), bookmark.Name);
                    w.WriteAttribute<string>(StringTable.Get(-1060934925), bookmark.Time.ToXmlString());
                }
    }

    #endregion

    #region (text and styles)

    /// <summary>
    /// Writes a text body: box format, list style, then the paragraphs.
    /// </summary>
    private void WriteShapeTextBodyProperties(XmlWriter2 w, string name, string ns, TextBox text)
    {
        using (w.BeginElement(name, ns))
        {
            // The third argument is false only when the text belongs to a table cell, so cells and
            // shapes get different box-format output.
            ShapeXmlWriter.WriteTextBoxFormat(w, text.GetParent().GetBodyFormat().GetValue(), !(text.GetParent() is TableCell), this);
            ShapeXmlWriter.WriteParagraphs(w, text.GetParent().GetListStyle().GetValue(), StringTable.Get(-1060858019), StringTable.Get(-1060680867), this);

            if (text.Paragraphs.Count > 0)
            {
                foreach (TextParagraph paragraph in text.Paragraphs)
                    this.WriteParagraph(w, paragraph);
            }
            else
            {
                using (w.BeginElement(StringTable.Get(-1060729618), StringTable.Get(-1060680867)))
                    ShapeXmlWriter.WriteParagraphFormat(w, text.GetParent().GetEndParagraphFormat(), this, null);
            }
        }
    }

    /// <summary>
    /// Writes the view options only when an item exists. Only options that are false get an
    /// attribute; true options are left out.
    /// </summary>
    protected static void WriteStyleOptions(XmlWriter2 w, ObservableBase<ViewOptions> options)
    {
        ViewOptions viewOptions = options.GetItem();
        if (viewOptions != null)
        {
            using (w.BeginElement(StringTable.Get(-1061145237), StringTable.Get(-1060680484)))
            {
                if (!viewOptions.GetEnabled())
                    w.WriteAttribute<bool>(StringTable.Get(-1060859726), viewOptions.GetEnabled());

                if (!viewOptions.GetShowHeader())
                    w.WriteAttribute<bool>(StringTable.Get(-1060870990), viewOptions.GetShowHeader());

                if (!viewOptions.GetShowPageNumbers())
                    w.WriteAttribute<bool>(StringTable.Get(-1060870979), viewOptions.GetShowPageNumbers());

                if (!viewOptions.GetCompressed())
                    w.WriteAttribute<bool>(StringTable.Get(-1060871036), viewOptions.GetCompressed());
            }
        }
    }

    private static bool HasStyleOption(TableStyleOptions options, TableStyleOptions option)
    {
        return (options & option) == option;
    }

    #endregion

    #endregion

    #region CellSlot (class)

    /// <summary>
    /// Immutable record for one grid position of a table. The slot where a cell starts carries the
    /// cell's full spans; the positions it covers carry span 1 and set the horizontal or vertical
    /// merge flag.
    /// </summary>
    private sealed class CellSlot
    {
        private readonly TableCell cell;
        private readonly int columnSpan;
        private readonly int rowSpan;
        private readonly bool isHorizontalMerge;
        private readonly bool isVerticalMerge;

        public CellSlot(TableCell cell, int columnSpan, int rowSpan, bool isHorizontalMerge, bool isVerticalMerge)
        {
            this.cell = cell;
            this.columnSpan = columnSpan;
            this.rowSpan = rowSpan;
            this.isHorizontalMerge = isHorizontalMerge;
            this.isVerticalMerge = isVerticalMerge;
        }

        public TableCell GetCell()
        {
            return this.cell;
        }

        public int GetColumnSpan()
        {
            return this.columnSpan;
        }

        public int GetRowSpan()
        {
            return this.rowSpan;
        }

        public bool GetIsHorizontalMerge()
        {
            return this.isHorizontalMerge;
        }

        public bool GetIsVerticalMerge()
        {
            return this.isVerticalMerge;
        }
    }

    #endregion

    #region TableGrid (class)

    /// <summary>
    /// Maps a table's cells onto a rows-by-columns grid so that merged cells can be written one
    /// position at a time.
    /// </summary>
    private sealed class TableGrid
    {
        private readonly Table table;
        private CellSlot[][] slots;

        public TableGrid(Table table)
        {
            this.table = table;
        }

        /// <summary>
        /// Fills every grid position that a cell covers. Within each row, each empty slot takes the
        /// next cell from that row's cell list, and positions already filled by a row span from
        /// above are skipped without using up a cell.
        /// </summary>
        public void Build()
        {
            int columnCount = this.table.Columns.Count;
            int rowCount = this.table.Rows.Count;

            this.slots = new CellSlot[rowCount][];
            for (int r = 0; r < rowCount; r++)
                this.slots[r] = new CellSlot[columnCount];

            for (int r = 0; r < rowCount; r++)
            {
                int cellIndex = 0;
                TableRow row = this.table.Rows[r];

                for (int c = 0; c < columnCount; c++)
                {
                    if (this.slots[r][c] == null)
                    {
                        // For example, in a 2×2 table whose row 0 starts with a cell of RowSpan 2,
                        // the slot at row 1, column 0 is already filled, so row 1's first listed
                        // cell goes into column 1. The row cell lists must therefore hold only
                        // cells that start in that row, and every span must fit inside the grid.
                        TableCell cell = row.Cells[cellIndex++];

                        for (int rs = 0; rs < cell.RowSpan; rs++)
                            for (int cs = 0; cs < cell.ColumnSpan; cs++)
                                this.slots[r + rs][c + cs] = new CellSlot(cell, cs == 0 ? cell.ColumnSpan : 1, rs == 0 ? cell.RowSpan : 1, cs > 0, rs > 0);
                    }
                }
            }
        }

        /// <summary>
        /// Yields a row's slots in column order. Build must run first, because the slot array is
        /// null until then.
        /// </summary>
        public IEnumerable<CellSlot> GetRowCells(int rowIndex)
        {
            foreach (CellSlot slot in this.slots[rowIndex])
                yield return slot;
        }
    }

    #endregion
}

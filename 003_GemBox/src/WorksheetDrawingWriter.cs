/*
 * Reads a worksheet's drawing XML and turns each top-level anchor into an Excel drawing object (a
 * picture, chart, shape or group shape) placed on the worksheet. Write builds an instance and
 * calls the inherited Run, and the Load override passes the root element to ReadRoot. ReadRoot
 * reloads each anchor's XML text through callbacks, and these dispatch by local element name down
 * to the picture, graphic frame, shape and group readers. A stack of DrawingContext objects holds
 * the per-drawing state that every reader shares: each reader Peeks the top context to record
 * names, position, format, metadata and the built drawing. Group shapes and content parts push
 * child contexts for nested items. After an anchor is read, CommitDrawing adds the drawing to its
 * owner's collection, and anchors that yield no drawing are kept as raw relations instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.DrawingML;
using GemBox.Drawing;
using GemBox.Drawing.Imaging;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;

/// <summary>
/// Represents a worksheet drawings reader.
/// </summary>
internal sealed partial class WorksheetDrawingWriter : DocumentProcessor
{
    #region Methods

    /// <summary>
    /// Static entry point. It creates a processor bound to one worksheet and package context and
    /// runs it, so each call gets its own fresh context stack and relation set.
    /// </summary>
    public static void Write(string path, PackageLoadContext context, ExcelWorksheet worksheet)
    {
        new WorksheetDrawingWriter(path, context, worksheet).Run();
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Target worksheet. It is the owner of top-level drawings and is passed to every
    /// ExcelDrawingPosition and drawing constructor.
    /// </summary>
    readonly ExcelWorksheet worksheet;
    /// <summary>
    /// Collects anchors and group children that could not be turned into drawings, so their XML is
    /// kept as relations. It is also exposed through GetChartBase and Reset.
    /// </summary>
    readonly WorksheetRelations relations;
    readonly PackageLoadContext context;

    /// <summary>
    /// Context stack. ReadRoot pushes the bottom entry. ReadGroupShape and ReadContentPartGroup
    /// push one entry per nested item and pop it when done, so Peek always returns the context of
    /// the item currently being read.
    /// </summary>
    readonly Stack<DrawingContext> elements = new Stack<DrawingContext>();

    private WorksheetDrawingWriter(
        string path,
        PackageLoadContext context,
        ExcelWorksheet worksheet)
        : base(path, context)
    {
        this.worksheet = worksheet;
        this.relations = new WorksheetRelations(worksheet);

        this.context = context;
    }

    /// <summary>
    /// Reports true unconditionally. Together with GetChartBase, this makes the base processor see
    /// this reader's relation set.
    /// </summary>
    [SpecialName]
    protected override bool HasChart()
    {
        return true;
    }

    [SpecialName]
    protected override UniqueItemSet GetChartBase()
    {
        return this.relations;
    }

    /// <summary>
    /// Hands the relation set to the worksheet's render state. The cast throws InvalidCastException
    /// if RenderState is not a RenderState2.
    /// </summary>
    protected override void Reset()
    {
        ((RenderState2)this.worksheet.RenderState).SetStyle(this.relations);
    }

    protected override void Load(XElementHandle root)
    {
        this.ReadRoot(root);
    }

    private void ReadRoot(XElementHandle root)
    {
        // The root element must have the expected local name. Any other root is rejected before
        // any context is pushed, so no partial state is left behind.
        if (root.GetLocalName() != StringTable.GetLabel(-535080015))
        {
            throw new SpreadsheetException(StringTable.GetLabel(-535080020));
        }

        // The root context is owned by the worksheet and has no parent, so its relation id starts
        // out null and GetShapeRelContent falls back to the base lookup.
        var elem = new DrawingContext(this.worksheet, this.context, null);
        this.elements.Push(elem);

        // One context is reused for every anchor. Reset2 must run first, or the name, position,
        // metadata and drawing from the previous anchor would be committed again with this one.
        foreach (var anchor in root.TakeNodes())
        {
            elem.Reset2();

            string anchorXml = anchor.TakeText();
            // The anchor's text is parsed again as its own element, and ReadTopLevelElement is
            // called for it.
            XElementHandle.Load(anchorXml, true, this.ReadTopLevelElement);

            // CommitDrawing returns false when the anchor produced no drawing or no position. In
            // that case the anchor XML is stored as a relation of the kind set during reading
            // (Chart when chart building failed), so the content is kept.
            if (!elem.CommitDrawing(this.GetContext().GetKeepStreamsInMemory(), this.worksheet))
            {
                this.relations.AddRelation(this.worksheet, elem.GetPartKind(), this.ResolveReference(anchorXml));
            }
        }

        // Emptying the stack lets a later pass start with no leftover contexts.
        this.elements.Clear();
    }

    /// <summary>
    /// Routes the three anchor kinds to ReadAnchor. For the alternate-content wrapper, every
    /// grandchild (each child of each branch) is read as an anchor. Any other tag is ignored.
    /// </summary>
    private void ReadTopLevelElement(XElementHandle element)
    {
        string tag = element.GetLocalName();

        if (tag == StringTable.GetLabel(-535079937) ||
            tag == StringTable.GetLabel(-535079965) ||
            tag == StringTable.GetLabel(-535080169))
        {
            this.ReadAnchor(element);
        }
        else if (tag == StringTable.GetLabel(-535514472))
        {
            foreach (var altContentBranch in element.TakeNodes())
            {
                foreach (var altContentChoice in altContentBranch.TakeNodes())
                {
                    this.ReadAnchor(altContentChoice);
                }
            }
        }
    }

    /// <summary>
    /// Dispatches on the anchor kind. Tags that match none of the three are skipped silently.
    /// </summary>
    private void ReadAnchor(XElementHandle element)
    {
        string tag = element.GetLocalName();

        if (tag == StringTable.GetLabel(-535079937))
        {
            this.ReadTwoCellAnchor(element);
        }
        else if (tag == StringTable.GetLabel(-535079965))
        {
            this.ReadOneCellAnchor(element);
        }
        else if (tag == StringTable.GetLabel(-535080169))
        {
            this.ReadAbsoluteAnchor(element);
        }
    }

    /// <summary>
    /// Reads a two-cell anchor. The from and to cells come from their child elements, the
    /// positioning mode comes from an attribute, one other known child tag is skipped, and every
    /// remaining child is read as a drawing element. The position is set only after the loop, so
    /// the order of children does not matter. A missing from or to cell reaches the
    /// ExcelDrawingPosition constructor as null.
    /// </summary>
    private void ReadTwoCellAnchor(XElementHandle anchor)
    {
        DrawingContext elem = this.elements.Peek();

        XElementHandle child;
        string childTag;

        AnchorCell fromCell = null;
        AnchorCell toCell = null;

        var editAs = DrawingXmlConverter.ParsePositioningMode(anchor[StringTable.GetLabel(-535080132)]);

        foreach (var childElm in anchor.TakeNodes())
        {
            child = childElm;
            childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535080814))
            {
                fromCell = DrawingXmlConverter.ReadAnchorCell(child, this.worksheet);
            }
            else if (childTag == StringTable.GetLabel(-535760648))
            {
                toCell = DrawingXmlConverter.ReadAnchorCell(child, this.worksheet);
            }
            else if (childTag != StringTable.GetLabel(-535080151))
            {
                this.ReadDrawingElement(child);
            }
        }

        elem.SetPosition(new ExcelDrawingPosition(this.worksheet, fromCell, toCell) { Mode = editAs });
    }

    /// <summary>
    /// Reads a one-cell anchor: the from cell plus a size from ReadSizeInPoints. Width and height
    /// stay 0.0 when the size element is absent. Other children, apart from the skipped tag, are
    /// read as drawing elements.
    /// </summary>
    private void ReadOneCellAnchor(XElementHandle anchor)
    {
        DrawingContext elem = this.elements.Peek();

        XElementHandle child;
        string childTag;
        AnchorCell fromCell = null;
        double wEmu = 0.0;
        double hEmu = 0.0;

        foreach (var childElm in anchor.TakeNodes())
        {
            child = childElm;
            childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535080814))
            {
                fromCell = DrawingXmlConverter.ReadAnchorCell(child, this.worksheet);
            }
            else if (childTag == StringTable.GetLabel(-535771239))
            {
                DrawingXmlConverter.ReadSizeInPoints(child, out wEmu, out hEmu);
            }
            else if (childTag != StringTable.GetLabel(-535080151))
            {
                this.ReadDrawingElement(child);
            }
        }

        elem.SetPosition(new ExcelDrawingPosition(this.worksheet, fromCell, wEmu, hEmu));
    }

    /// <summary>
    /// Reads an absolute anchor: an offset and a size, each pair defaulting to 0.0 when its element
    /// is absent. The position is built from these four numbers with no cell reference.
    /// </summary>
    private void ReadAbsoluteAnchor(XElementHandle anchor)
    {
        DrawingContext elem = this.elements.Peek();

        XElementHandle child;
        string childTag;
        double posXEmu = 0.0;
        double posYEmu = 0.0;
        double extWEmu = 0.0;
        double extHEmu = 0.0;

        foreach (var childElm in anchor.TakeNodes())
        {
            child = childElm;
            childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535385430))
            {
                DrawingXmlConverter.ReadOffsetInPoints(child, out posXEmu, out posYEmu);
            }
            else if (childTag == StringTable.GetLabel(-535771239))
            {
                DrawingXmlConverter.ReadSizeInPoints(child, out extWEmu, out extHEmu);
            }
            else if (childTag != StringTable.GetLabel(-535080151))
            {
                this.ReadDrawingElement(child);
            }
        }

        elem.SetPosition(new ExcelDrawingPosition(this.worksheet, posXEmu, posYEmu, extWEmu, extHEmu));
    }

    /// <summary>
    /// Central dispatcher for drawing elements. Anchors, group children, alternate-content branches
    /// and container wrappers all call it. Two tags share ReadShape, and any unknown tag is
    /// ignored.
    /// </summary>
    private void ReadDrawingElement(XElementHandle element)
    {
        string tag = element.GetLocalName();

        if (tag == StringTable.GetLabel(-535080102))
        {
            this.ReadPicture(element);
        }
        else if (tag == StringTable.GetLabel(-535626196))
        {
            this.ReadGraphicFrame(element);
        }
        else if (tag == StringTable.GetLabel(-535080068))
        {
            this.ReadShapeContainer(element);
        }
        else if (tag == StringTable.GetLabel(-535080108))
        {
            this.ReadGroupShape(element);
        }
        else if (tag == StringTable.GetLabel(-535080128) || tag == StringTable.GetLabel(-535080081))
        {
            this.ReadShape(element);
        }
        else if (tag == StringTable.GetLabel(-535514472))
        {
            this.ReadAlternateContent(element);
        }
        else if (tag == StringTable.GetLabel(-535080296))
        {
            this.ReadContentPart(element);
        }
    }

    /// <summary>
    /// Handles an alternate-content block found inside an anchor or group. Each choice is read only
    /// while the context has no drawing yet. The first choice that builds a drawing supplies it,
    /// and the remaining choices are recorded as text in linkFormat. That record becomes the
    /// drawing's PreservedData. Example: a first-kind choice builds a shape and is not recorded; a
    /// later second-kind fallback is skipped because a drawing exists, so its text is resolved and
    /// stored with SetName.
    /// </summary>
    private void ReadAlternateContent(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();

        var linkFormat = new StyleSettings();
        Action<XElementHandle> fillHandler = null;
        Action<XElementHandle> outlineHandler = null;

        // Attributes of the wrapper are copied into the preserved property set before any branch
        // is read.
        foreach (KeyValuePair<string, string> requireNs in element.Attributes2())
        {
            linkFormat.GetProperties()[requireNs.Key] = requireNs.Value;
        }

        foreach (var altChoice in element.TakeNodes())
        {
            string altTag = altChoice.GetLocalName();

            if (altTag == StringTable.GetLabel(-535437658))
            {
                string requireNsPrefix = altChoice.TakeText();
                bool choiceHandled = true;

                if (elem.GetDrawing() == null)
                {
                    XElementHandle.Load(requireNsPrefix,
                        fillHandler ?? (fillHandler = branch => this.ReadAlternateBranch(branch, linkFormat.GetOptions())));

                    // When this choice produced the drawing, it is left out of the preserved
                    // items, so it is not stored twice.
                    if (elem.GetDrawing() != null)
                    {
                        choiceHandled = false;
                    }
                }

                // Choices that were skipped, or that built nothing, are resolved and added to the
                // item list.
                if (choiceHandled)
                {
                    this.ResolveReference(requireNsPrefix);

                    linkFormat.GetItems().Add(requireNsPrefix);
                }
            }
            else if (altTag == StringTable.GetLabel(-535080299))
            {
                string requireNsPrefix = altChoice.TakeText();
                bool choiceHandled = true;

                if (elem.GetDrawing() == null)
                {
                    XElementHandle.Load(requireNsPrefix,
                        outlineHandler ?? (outlineHandler = branch => this.ReadAlternateBranch(branch, linkFormat.GetExtras())));

                    // When the fallback produces the drawing, the preserved data is marked as
                    // locked, and this branch is still recorded.
                    if (elem.GetDrawing() != null)
                    {
                        linkFormat.SetIsLocked(true);

                        choiceHandled = true;
                    }
                }

                if (choiceHandled)
                {
                    this.ResolveReference(requireNsPrefix);

                    linkFormat.SetName(requireNsPrefix);
                }
            }
        }

        // The preserved data is attached only when some choice produced a drawing. Otherwise
        // linkFormat is discarded.
        if (elem.GetDrawing() != null)
        {
            var shape = elem.GetDrawing();

            var gemboxData = new PropertyBag();
            gemboxData.Assign(linkFormat);

            shape.PreservedData = gemboxData;
        }
    }

    /// <summary>
    /// Copies the branch's attributes into the given dictionary and reads only its first child as a
    /// drawing element. Any further children are ignored.
    /// </summary>
    private void ReadAlternateBranch(XElementHandle element, IDictionary<string, string> namespaces)
    {
        foreach (KeyValuePair<string, string> requireNs in element.Attributes2())
        {
            namespaces[requireNs.Key] = requireNs.Value;
        }

        foreach (var altChoice in element.TakeNodes())
        {
            this.ReadDrawingElement(altChoice);
            break;
        }
    }

    /// <summary>
    /// Reads a content-part reference. The relation id attribute is looked up in this part's
    /// relations, and nothing happens when it is unknown. When it is found, the element text is
    /// stored in the context properties and resolved, and a related entry path is derived by a
    /// string replacement on the target's full name. That entry is then read as a group.
    /// </summary>
    private void ReadContentPart(XElementHandle element)
    {
        string rId = element[StringTable.GetLabel(-535080316)];

        ArchiveEntry shapeRel = this.GetRelations()[rId];

        if (shapeRel != null)
        {
            DrawingContext elem = this.elements.Peek();

            elem.GetProperties()[StringTable.GetLabel(-535080259)] = element.TakeText();
            this.ResolveReference(elem.GetProperties()[StringTable.GetLabel(-535080259)]);

            // The null-conditional chain leaves the path null when the target entry or its name is
            // missing, and then no entry is opened.
            string chartRelationId = shapeRel.GetTargetEntry()?.GetFullName()?.Replace(StringTable.GetLabel(-535080274), StringTable.GetLabel(-535080230));

            if (!string.IsNullOrEmpty(chartRelationId))
                XElementHandle.Load(this.context.OpenEntryStream(chartRelationId, false),
                    content => this.ReadContentPartGroup(content, chartRelationId));
        }
    }

    /// <summary>
    /// Reads only the first node of the content-part XML as a group shape. A child context with no
    /// owner is pushed and its relation id is set to the part path, so relation lookups in
    /// GetShapeRelContent resolve against that part. The resulting group is wrapped in a
    /// ChartGroupWrapper that carries the parent's properties. It is handed to the parent only
    /// after the pop, so the parent is back on top when SetDrawing runs.
    /// </summary>
    private void ReadContentPartGroup(XElementHandle element, string relationId)
    {
        foreach (var shape in element.TakeNodes())
        {
            DrawingContext groupElem = this.elements.Peek();
            DrawingContext elem = new DrawingContext(null, this.context, groupElem);

            // This overrides the relation id that the constructor copied from the parent.
            elem.SetRelationId(relationId);
            this.elements.Push(elem);
            this.ReadGroupShape(shape);

            var groupShapeElm = new ChartGroupWrapper((ExcelGroupShape)elem.GetDrawing());
            groupShapeElm.PreservedData = groupElem.GetProperties();

            this.elements.Pop();
            groupElem.SetDrawing(groupShapeElm);
            return;
        }
    }

    /// <summary>
    /// Reads a picture element. The name comes from an attribute, and the non-visual, picture-fill
    /// and shape-property children are each delegated. Format data is applied after the loop, so it
    /// reaches the picture even when the shape properties come before the fill that creates the
    /// picture.
    /// </summary>
    private void ReadPicture(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();

        elem.SetShapeName(element[StringTable.GetLabel(-535080247)]);

        XElementHandle child;
        string childTag;

        foreach (var childElm in element.TakeNodes())
        {
            child = childElm;
            childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535080251))
            {
                this.ReadPictureNonVisual(child);
            }
            else if (childTag == StringTable.GetLabel(-535080205))
            {
                this.ReadPictureProperties(child);
            }
            else if (childTag == StringTable.GetLabel(-535084755))
            {
                this.ReadShapeProperties(child);
            }
        }

        if (elem.GetFormatData() != null)
        {
            var picture = elem.GetDrawing() as ExcelPicture;
            if (picture != null)
            {
                ((IDataSeries<ShapeFormatData>)picture.GetShapeFormat()).SetData(elem.GetFormatData());
            }
        }
    }

    /// <summary>
    /// Reads the picture fill. The blip fill builds the picture. A crop child supplies four
    /// percentage attributes, each 0.0 when absent, packed in order into an RgbaColor. One other
    /// child is kept as raw text under its own name.
    /// </summary>
    private void ReadPictureProperties(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();
        ExcelPicture picture = null;
        RgbaColor picCropEmu = RgbaColor.Empty;

        foreach (var child in element.TakeNodes())
        {
            var childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535080222))
            {
                picture = this.ReadBlipFill(child);
            }
            else if (childTag == StringTable.GetLabel(-535080419))
            {
                picCropEmu = new RgbaColor(
                    DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535599854)], 0.0),
                    DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535599838)], 0.0),
                    DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535606900)], 0.0),
                    DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535599654)], 0.0));
            }
            else if (childTag == StringTable.GetLabel(-535804029))
            {
                elem.GetProperties()[StringTable.GetLabel(-535804029)] = child.TakeText();
            }
        }

        // The preserved properties and the crop are applied only when data preservation is on.
        // Otherwise the crop value that was read is dropped.
        if (picture != null && this.IsPreservingData())
        {
            picture.PreservedData = elem.GetProperties();
            picture.Crop = picCropEmu;
        }
    }

    /// <summary>
    /// Builds an ExcelPicture from a blip fill. The fill attributes give an embed id and a link id,
    /// and a blip extension may give a second pair. When the second pair exists, it supplies the
    /// main image and the first pair supplies only a preview. Otherwise the first pair is used for
    /// the main image. Example: embed id A plus an extension with embed id B gives a picture loaded
    /// from B with a preview from A, and A's target name is added to the processed pictures.
    /// Returns null, and sets no drawing, when no relation or image source can be found.
    /// </summary>
    private ExcelPicture ReadBlipFill(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();
        string pictureEmbedId = element[StringTable.GetLabel(-535373046)];
        string pictureLinkId = element[StringTable.GetLabel(-535800244)];
        BitmapEffects bitmapEffects = null;
        string pictureBlipEmbedId = null;
        string pictureBlipLinkId = null;
        SpreadsheetColor? transparentColor = null;
        bool hasTransparentColor = false;

        foreach (var child in element.TakeNodes())
        {
            string childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535080437))
            {
                // The BitmapEffects object is created only when a blip child appears, so it stays
                // null when there is none.
                ReadBlip(child, bitmapEffects ?? (bitmapEffects = new BitmapEffects()));
            }
            else if (childTag == StringTable.GetLabel(-535080387))
            {
                ReadTransparency(child, out transparentColor, out hasTransparentColor);
            }
            else if (childTag == StringTable.GetLabel(-535091187))
            {
                ReadBlipExtensions(child, out pictureBlipEmbedId, out pictureBlipLinkId);
            }
            else
            {
                // Unrecognized children are kept as raw text, keyed by a fixed prefix plus their
                // local name.
                elem.GetProperties()[StringTable.GetLabel(-535080403) + child.GetLocalName()] = child.TakeText();
            }
        }

        IPictureSource blipImageSource = null;
        var blipImageFormat = ExcelPictureFormat.Png;
        if (!string.IsNullOrEmpty(pictureBlipEmbedId) || !string.IsNullOrEmpty(pictureBlipLinkId))
        {
            // Both lookups are made, and either can return null when its id is missing or unknown.
            ArchiveEntry picRel = this.GetRelations()[pictureEmbedId], picLinkRel = this.GetRelations()[pictureLinkId];

            if (picRel != null || picLinkRel != null)
            {
                MemoryStream pictureMemoryStream = null;
                string pictureFileName = null;

                // Only an internal (non-external) embed relation yields a stream, and the reader
                // gets the image format from it.
                if (picRel != null && !picRel.IsExternal())
                    pictureMemoryStream = this.GetContext().GetPictureStream(picRel, out blipImageFormat);

                // An external link gives a file path. Its extension sets the format only when no
                // embedded stream was found, so embedded data takes precedence.
                if (picLinkRel != null && picLinkRel.IsExternal())
                {
                    pictureFileName = EnumMappings.ToLocalPathIfFile(picLinkRel.GetTarget());

                    if (pictureMemoryStream == null)
                        blipImageFormat = PackageLoadContext.GetPictureFormat(pictureFileName);
                }

                blipImageSource = IPictureSource.Create(pictureMemoryStream, pictureFileName, null);
            }

            if (!string.IsNullOrEmpty(pictureEmbedId))
            {
                var pictureFileName = this.GetRelations()[pictureEmbedId].GetTargetEntry()?.GetFullName();
                // Marks the preview image's part as processed.
                this.GetContext().GetProcessedPictures().Add(pictureFileName);
            }
        }
        else
        {
            // With no extension ids, the fill's own ids are used for the main image below.
            pictureBlipEmbedId = pictureEmbedId;
            pictureBlipLinkId = pictureLinkId;
        }

        ArchiveEntry shapeImageRel = this.GetRelations()[pictureBlipEmbedId], shapeImageLinkRel = this.GetRelations()[pictureBlipLinkId];

        // With no relations for either id, there is no image, so null is returned.
        if (shapeImageRel == null && shapeImageLinkRel == null)
            return null;

        // The format defaults to Png and changes only when a stream or external path supplies one.
        var imageFormat = ExcelPictureFormat.Png;
        MemoryStream imageMemoryStream = null;
        string imageFileName = null;

        if (shapeImageRel != null && !shapeImageRel.IsExternal())
            imageMemoryStream = this.GetContext().GetPictureStream(shapeImageRel, out imageFormat);

        if (shapeImageLinkRel != null && shapeImageLinkRel.IsExternal())
        {
            imageFileName = EnumMappings.ToLocalPathIfFile(shapeImageLinkRel.GetTarget());

            if (imageMemoryStream == null)
                imageFormat = PackageLoadContext.GetPictureFormat(imageFileName);
        }

        IPictureSource imageSource = IPictureSource.Create(imageMemoryStream, imageFileName, null);

        if (imageSource == null)
            return null;

        var picture = new ExcelPicture(imageSource, imageFormat);
        FormatApplier.Apply<BitmapEffects>((IDataSeries<BitmapEffects>)picture, bitmapEffects);

        // The transparent color is applied only when a color was parsed and the change flag was
        // also found to be true.
        if (transparentColor.HasValue && hasTransparentColor)
            picture.TransparentColor = transparentColor.Value;

        if (blipImageSource != null)
        {
            picture.PreviewImageSource = blipImageSource;
            picture.PreviewImageFormat = blipImageFormat;
        }

        elem.SetDrawing(picture);

        return picture;
    }

    /// <summary>
    /// The alpha attribute is an integer scaled by 100000, defaulting to 100000. For example, 50000
    /// gives 0.5 and an absent attribute gives 1.0.
    /// </summary>
    private static void ReadBlip(XElementHandle element, BitmapEffects bitmapEffects)
    {
        bitmapEffects.AlphaModFix = element.GetIntAttribute(StringTable.GetLabel(-535080359), 100000) / 100000.0;
    }

    /// <summary>
    /// Both outputs are reset first, so a transparency element without the expected children yields
    /// no color and a false flag. If a child tag repeats, the later match overwrites the earlier
    /// one.
    /// </summary>
    private static void ReadTransparency(XElementHandle element, out SpreadsheetColor? transparentColor, out bool hasTransparentColor)
    {
        transparentColor = null;
        hasTransparentColor = false;

        foreach (var clrChange in element.TakeNodes())
        {
            string clrTag = clrChange.GetLocalName();

            if (clrTag == StringTable.GetLabel(-535080365))
            {
                transparentColor = ReadColorFrom(clrChange);
            }
            else if (clrTag == StringTable.GetLabel(-535080383))
            {
                hasTransparentColor = ReadColorChangeFlag(clrChange);
            }
        }
    }

    /// <summary>
    /// Returns the color parsed from the hex attribute of the first matching child, or null when
    /// there is none.
    /// </summary>
    private static SpreadsheetColor? ReadColorFrom(XElementHandle element)
    {
        foreach (var value in element.TakeNodes())
        {
            if (value.GetLocalName() == StringTable.GetLabel(-535080323))
            {
                return SpreadsheetColor.FromHex(value[StringTable.GetLabel(-535384733)]);
            }
        }
        return null;
    }

    /// <summary>
    /// Searches two levels of children and returns true only when a matching grandchild's attribute
    /// equals the expected label. Otherwise it returns false.
    /// </summary>
    private static bool ReadColorChangeFlag(XElementHandle element)
    {
        foreach (var extension in element.TakeNodes())
        {
            foreach (var value in extension.TakeNodes())
            {
                if (value.GetLocalName() == StringTable.GetLabel(-535713555) && value[StringTable.GetLabel(-535384733)] == StringTable.GetLabel(-535580147))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The ids stay null when no extension matches. If several extensions match, the last
    /// successful one wins.
    /// </summary>
    private static void ReadBlipExtensions(XElementHandle element, out string embedId, out string linkId)
    {
        embedId = null;
        linkId = null;

        foreach (var child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535771239))
            {
                string blipEmbedId, blipLinkId;
                if (ReadBlipExtension(child, out blipEmbedId, out blipLinkId))
                {
                    embedId = blipEmbedId;
                    linkId = blipLinkId;
                }
            }
        }
    }

    /// <summary>
    /// Stops at the first matching child and returns true. The ids may still be null when that
    /// child lacks the attributes.
    /// </summary>
    private static bool ReadBlipExtension(XElementHandle element, out string embedId, out string linkId)
    {
        bool result = false;
        string blipEmbedId = null;
        string blipLinkId = null;

        foreach (var child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535080341))
            {
                blipEmbedId = child[StringTable.GetLabel(-535373046)];
                blipLinkId = child[StringTable.GetLabel(-535800244)];
                result = true;
                break;
            }
        }

        embedId = blipEmbedId;
        linkId = blipLinkId;
        return result;
    }

    /// <summary>
    /// Reads a chart frame. It returns silently when the relation id is unknown or the target has
    /// no name. If ChartBuilder2 returns null, the part kind is set to Chart, so ReadRoot keeps the
    /// anchor as a raw chart relation, and the file is removed from the processed set. If a chart
    /// is built, its file name becomes the context's relation id, which ReleaseDrawing uses if the
    /// chart is later replaced.
    /// </summary>
    private void ReadGraphicFrame(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();

        string chartEmbedId = element[StringTable.GetLabel(-535811653)];

        ArchiveEntry chartRel = this.GetRelations()[chartEmbedId];

        if (chartRel == null)
            return;

        string chartFileName = chartRel.GetTargetEntry()?.GetFullName();

        if (chartFileName == null)
            return;

        elem.SetDrawing(ChartBuilder2.Create(chartFileName, this.GetContext(), this.worksheet));

        if (elem.GetDrawing() == null)
        {
            elem.SetPartKind(WorksheetRelations.RelationKind.Chart);
            this.GetContext().GetProcessedPictures().Remove(chartFileName);
        }
        else
        {
            elem.SetRelationId(chartFileName);
        }
    }

    /// <summary>
    /// Reads a container element. Its non-visual properties are read with the flag off, its
    /// container properties supply metadata, and its wrapper supplies the content.
    /// </summary>
    private void ReadShapeContainer(XElementHandle element)
    {
        foreach (var child in element.TakeNodes())
        {
            string childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535079551))
            {
                this.ReadNonVisualProperties(child, false);
            }
            else if (childTag == StringTable.GetLabel(-535079492))
            {
                this.ReadContainerProperties(child);
            }
            else if (childTag == StringTable.GetLabel(-535079517))
            {
                this.ReadContentWrapper(child);
            }
        }
    }

    /// <summary>
    /// Only the first matching wrapper child is read, and of that child only the first element
    /// becomes a drawing.
    /// </summary>
    private void ReadContentWrapper(XElementHandle element)
    {
        foreach (var child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535079471))
            {
                this.ReadFirstElement(child);
                return;
            }
        }
    }

    private void ReadFirstElement(XElementHandle element)
    {
        foreach (var child in element.TakeNodes())
        {
            this.ReadDrawingElement(child);
            return;
        }
    }

    /// <summary>
    /// Builds a group shape. Each child other than the group properties and transform gets its own
    /// context, owned by the new group and inheriting the enclosing context's relation id. The
    /// child's XML is parsed again and committed into the group. A child that yields no drawing is
    /// kept as a relation of the group. The group's own properties land on the enclosing context,
    /// peeked before any child is pushed, so that context's format data is assigned after the loop
    /// and the group becomes its drawing.
    /// </summary>
    private void ReadGroupShape(XElementHandle element)
    {
        var elem = this.elements.Peek();
        var groupShape = new ExcelGroupShape(this.worksheet);

        foreach (var child in element.TakeNodes())
        {
            string childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535079485))
            {
                this.ReadGroupShapeProperties(child);
            }
            else if (childTag == StringTable.GetLabel(-535079439))
            {
                this.ReadGroupTransform(child);
            }
            else
            {
                DrawingContext childElem = new DrawingContext(groupShape, this.context, elem);
                this.elements.Push(childElem);

                string rId = child.TakeText();
                XElementHandle.Load(rId, true, this.ReadDrawingElement);

                // Group-owned contexts make IsGroup true, so CommitDrawing builds each child's
                // position from the context's edge and size values.
                if (!childElem.CommitDrawing(this.GetContext().GetKeepStreamsInMemory(), this.worksheet))
                    this.relations.AddRelation(groupShape, childElem.GetPartKind(), this.ResolveReference(rId));

                this.elements.Pop();
            }
        }

        groupShape.SetShapeFormat(elem.GetFormatData());
        elem.SetDrawing(groupShape);
    }

    /// <summary>
    /// Reads group properties into a new ShapeFormatData. Any of six fill tags sets Fill, with
    /// later fills overwriting earlier ones. Non-visual properties are read with the flag on, and
    /// all other children are kept as raw text under a prefixed key. The format data replaces any
    /// earlier value on the context.
    /// </summary>
    private void ReadGroupShapeProperties(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();

        ShapeFormatData data = new ShapeFormatData();

        XElementHandle child;
        string childTag;

        foreach (var childElm in element.TakeNodes())
        {
            child = childElm;
            childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535080205) ||
                childTag == StringTable.GetLabel(-535079455) ||
                childTag == StringTable.GetLabel(-535079619) ||
                childTag == StringTable.GetLabel(-535079650) ||
                childTag == StringTable.GetLabel(-535079666) ||
                childTag == StringTable.GetLabel(-535079636))
            {
                data.Fill = DrawingFormatParser.ParseFill(child, this);
            }
            else if (childTag == StringTable.GetLabel(-535079551))
            {
                this.ReadNonVisualProperties(child, true);
            }
            else
            {
                elem.GetProperties()[StringTable.GetLabel(-535079590) + child.GetLocalName()] = child.TakeText();
            }
        }

        elem.SetFormatData(data);
    }

    /// <summary>
    /// Only the metadata child of the transform element is read.
    /// </summary>
    private void ReadGroupTransform(XElementHandle element)
    {
        this.ReadNonVisualDrawingHolder(element);
    }

    /// <summary>
    /// Reads the picture's non-visual part: metadata, plus a link id searched for inside an
    /// extension list. The first matching link child with a non-empty attribute becomes
    /// CameraRange, and CommitDrawing later turns it into a formula. An empty attribute ends that
    /// inner search.
    /// </summary>
    private void ReadPictureNonVisual(XElementHandle element)
    {
        var elem = this.elements.Peek();

        foreach (var child in element.TakeNodes())
        {
            string childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535079607))
            {
                this.ReadDrawingMetadata(child);
            }
            else if (childTag == StringTable.GetLabel(-535079611))
            {
                foreach (var subChild in child.TakeNodes())
                {
                    if (subChild.GetLocalName() == StringTable.GetLabel(-535091187))
                    {
                        foreach (var subSubChild in subChild.TakeNodes())
                        {
                            foreach (var linkChild in subSubChild.TakeNodes())
                            {
                                if (linkChild.GetLocalName() == StringTable.GetLabel(-535079564))
                                {
                                    string linkRId = linkChild[StringTable.GetLabel(-535079579)];

                                    if (string.IsNullOrEmpty(linkRId))
                                        break;

                                    elem.CameraRange = linkRId;

                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void ReadContainerProperties(XElementHandle element)
    {
        this.ReadNonVisualDrawingHolder(element);
    }

    /// <summary>
    /// Reads the first metadata child and stops. Elements without one leave the context's metadata
    /// unchanged.
    /// </summary>
    private void ReadNonVisualDrawingHolder(XElementHandle element)
    {
        foreach (var child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535079607))
            {
                this.ReadDrawingMetadata(child);
                return;
            }
        }
    }

    /// <summary>
    /// Builds metadata from attributes. The id defaults to 0 and the decorative flag defaults to
    /// false. The metadata is stored on the context before the children are scanned. A hyperlink
    /// child sets the context's hyperlink, and an extension child can supply a text-link id that
    /// becomes ShapeTextName.
    /// </summary>
    private void ReadDrawingMetadata(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();

        var metadata = new ExcelDrawingMetadata();
        metadata.SetId(element.GetIntAttribute(StringTable.GetLabel(-535811653), 0));
        metadata.NameValue = element[StringTable.GetLabel(-535606557)];
        metadata.Description = element[StringTable.GetLabel(-535079787)];
        metadata.SetIsDecorative(element.GetBoolAttribute(StringTable.GetLabel(-535713030), false));
        metadata.Title = element[StringTable.GetLabel(-535819669)];
        elem.SetMetadata(metadata);

        foreach (var child in element.TakeNodes())
        {
            string childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535079807))
            {
                elem.SetHyperlink(
                    this.ReadHyperlink(child));
            }
            else if (childTag == StringTable.GetLabel(-535091187))
            {
                foreach (var subChild in child.TakeNodes())
                {
                    foreach (var linkChild in subChild.TakeNodes())
                    {
                        if (linkChild.GetLocalName() == StringTable.GetLabel(-535079758))
                        {
                            string linkRId = linkChild[StringTable.GetLabel(-535079774)];

                            if (string.IsNullOrEmpty(linkRId))
                                break;

                            elem.ShapeTextName = linkRId;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves a hyperlink's relation into a NameInfo. Returns null when the relation is unknown
    /// or its target is empty. For internal targets a leading '#' is removed, so "#Sheet2!A1"
    /// becomes "Sheet2!A1". The enabled flag mirrors whether the relation is external.
    /// </summary>
    private NameInfo ReadHyperlink(XElementHandle element)
    {
        ArchiveEntry shapeRel = this.GetRelations()[element[StringTable.GetLabel(-535811653)]];

        if (shapeRel == null)
            return null;

        var isExternal = shapeRel.IsExternal();
        var fileUri = shapeRel.GetTarget();

        if (string.IsNullOrEmpty(fileUri))
            return null;

        if (!isExternal && StringHelper.StartsWith(fileUri, '#'))
        {
            fileUri = fileUri.Substring(1);
        }

        NameInfo hyperlinkElm = new NameInfo();

        hyperlinkElm.SetEnabled(isExternal);
        hyperlinkElm.SetSecondaryName(fileUri);
        hyperlinkElm.SetPrimaryName(element[StringTable.GetLabel(-535079715)]);

        return hyperlinkElm;
    }

    /// <summary>
    /// Reads a shape. The name and description come from attributes, and the children set format,
    /// geometry, text and style. A TextBox is created lazily by either the text body or the text
    /// box properties, so a shape with neither gets none. The ExcelShape is built after the loop,
    /// so the order of children does not matter. Its type is None unless a geometry element set it,
    /// and its adjust values are an empty dictionary when no guides were read.
    /// </summary>
    private void ReadShape(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();

        elem.SetShapeName(element[StringTable.GetLabel(-535080247)]);
        elem.SetShapeDescription(element[StringTable.GetLabel(-535079733)]);

        TextBox textBox = null;

        XElementHandle child;
        string childTag;
        ArgumentGroup shapeStyle = null;

        foreach (var childElm in element.TakeNodes())
        {
            child = childElm;
            childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535084755))
            {
                this.ReadShapeProperties(child);
            }
            else if (childTag == StringTable.GetLabel(-535079686) || childTag == StringTable.GetLabel(-535079689))
            {
                this.ReadShapeTransform(child);
            }
            else if (childTag == StringTable.GetLabel(-535079705))
            {
                if (textBox == null)
                    textBox = new TextBox();
                this.ReadTextBody(child, textBox);
            }
            else if (childTag == StringTable.GetLabel(-535819276))
            {
                shapeStyle = DrawingFormatParser.ParseListStyles(child);
            }
            else if (childTag == StringTable.GetLabel(-535079916))
            {
                if (textBox == null)
                    textBox = new TextBox();
                this.ReadTextBoxProperties(child, textBox);
            }
            else
            {
                // Unrecognized children are kept as raw text, and they are attached only when
                // preservation is on.
                elem.GetProperties()[StringTable.GetLabel(-535079935) + child.GetLocalName()] = child.TakeText();
            }
        }

        ExcelShape xlShape = new ExcelShape(elem.GetShapeType());
        xlShape.SetStyle(shapeStyle);
        xlShape.SetAdjustValues(elem.seriesValues ?? new Dictionary<string, double>());
        xlShape.SetGeometry(elem.GetGeometry());
        ExcelShape shape = xlShape;
        FormatApplier.Apply<ShapeFormatData>((FormatTarget<ShapeFormatData>)shape, elem.GetFormatData());

        if (textBox != null)
            shape.SetTextBox(textBox);

        if (this.IsPreservingData())
            shape.PreservedData = elem.GetProperties();

        elem.SetDrawing(shape);
    }

    /// <summary>
    /// Reads shape properties into a fresh ShapeFormatData: a fill from any of six fill tags, an
    /// outline, non-visual properties, and preset or custom geometry. Other children are kept as
    /// raw text. ReadPicture also uses this method. Calling it twice on one context replaces the
    /// earlier format data.
    /// </summary>
    private void ReadShapeProperties(XElementHandle element)
    {
        var elem = this.elements.Peek();
        var data = new ShapeFormatData();

        foreach (var child in element.TakeNodes())
        {
            var childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535079619) ||
                childTag == StringTable.GetLabel(-535079455) ||
                childTag == StringTable.GetLabel(-535079666) ||
                childTag == StringTable.GetLabel(-535079650) ||
                childTag == StringTable.GetLabel(-535080205) ||
                childTag == StringTable.GetLabel(-535079636))
            {
                data.Fill = DrawingFormatParser.ParseFill(child, this);
            }
            else if (childTag == StringTable.GetLabel(-535766911))
            {
                data.Outline = DrawingFormatParser.ParseOutline(child, this);
            }
            else if (childTag == StringTable.GetLabel(-535079551))
            {
                this.ReadNonVisualProperties(child, false);
            }
            else if (childTag == StringTable.GetLabel(-535079877))
            {
                this.ReadPresetGeometry(child);
            }
            else if (childTag == StringTable.GetLabel(-535385298))
            {
                this.ReadCustomGeometry(child);
            }
            else
            {
                elem.GetProperties()[StringTable.GetLabel(-535079894) + child.GetLocalName()] = child.TakeText();
            }
        }

        elem.SetFormatData(data);
    }

    /// <summary>
    /// Parses the preset type and loads its resource. When the type maps to Custom, the original
    /// attribute string is kept in the properties. Guide values are evaluated against an origin of
    /// (0, 0) and stored by name as the shape's adjust values. ToDictionary throws an
    /// ArgumentException if two guides share a name.
    /// </summary>
    private void ReadPresetGeometry(XElementHandle element)
    {
        var elem = this.elements.Peek();

        string shapeType = element[StringTable.GetLabel(-535079898)];

        ShapeType shapeCustomType;
        elem.SetShapeType(shapeCustomType = DrawingFormatParser.ParseShapeType(shapeType));

        ResourceLoader.LoadResource((ShapeKind)shapeCustomType);

        if (shapeCustomType == ShapeType.Custom)
        {
            elem.GetProperties()[StringTable.GetLabel(-535079855)] = shapeType;
        }

        foreach (var child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535385251))
            {
                var guides = PointReader.ReadGuides(child.GetLineInfo());

                if (guides != null && guides.Length > 0)
                {
                    var origin = new AngleLookup(0.0, 0.0);
                    elem.seriesValues = System.Linq.Enumerable.ToDictionary(guides, ix => ix.GetName(), ix => ix.GetScope().Evaluate(origin));
                }
            }
        }
    }

    /// <summary>
    /// Custom geometry replaces any preset type with Custom and stores the parsed geometry.
    /// </summary>
    private void ReadCustomGeometry(XElementHandle element)
    {
        DrawingContext elem = this.elements.Peek();

        elem.SetGeometry(PointReader.ReadGeometry(element.GetLineInfo()));
        elem.SetShapeType(ShapeType.Custom);
    }

    private void ReadShapeTransform(XElementHandle element)
    {
        this.ReadNonVisualDrawingHolder(element);
    }

    /// <summary>
    /// Adds text children to a paragraph. Body properties are applied to the current paragraph. A
    /// paragraph child replaces the local paragraph variable, so later fields, line breaks and list
    /// styles go into the most recently added paragraph.
    /// </summary>
    private void ReadTextContent(XElementHandle element, TextParagraph paragraph, TextBox textBox)
    {
        foreach (var child in element.TakeNodes())
        {
            string childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535085961))
            {
                FormatApplier.Apply<TextParagraphFormatData>((IDataSeries<TextParagraphFormatData>)paragraph,
                    DrawingFormatParser.ParseBodyProperties(child, this, this.IsPreservingData(), this.ResolveReference, null));
            }
            else if (childTag == StringTable.GetLabel(-535606900))
            {
                paragraph = this.ReadParagraph(child, textBox);
            }
            else if (childTag == StringTable.GetLabel(-535085955))
            {
                paragraph.Elements.AddElement(ReadTextField(child, this.IsPreservingData(), this, this.ResolveReference));
            }
            else if (childTag == StringTable.GetLabel(-535819758))
            {
                paragraph.Elements.AddElement(this.ReadLineBreak(child));
            }
            else if (childTag == StringTable.GetLabel(-535079814))
            {
                paragraph.ListStyle = DrawingFormatParser.ParseTextFormat(child, this, this.IsPreservingData(), this.ResolveReference, null);
            }
        }
    }

    /// <summary>
    /// Adds one paragraph to the text box, using the run-properties format and text. Missing text
    /// becomes an empty string. A new empty TextRun is passed with each paragraph.
    /// </summary>
    private TextParagraph ReadParagraph(XElementHandle element, TextBox textBox)
    {
        TextRun run = new TextRun();

        TextFormatData defTxtFormat = null;
        string paraText = null;

        foreach (var child in element.TakeNodes())
        {
            string childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535085175))
            {
                defTxtFormat = DrawingFormatParser.ParseTextFormat(child, this, this.IsPreservingData(), this.ResolveReference, null);
            }
            else if (childTag == StringTable.GetLabel(-535599838))
            {
                paraText = ReadText(child);
            }
        }

        return textBox.Paragraphs.AddParagraph(paraText ?? String.Empty, defTxtFormat, run);
    }

    /// <summary>
    /// Builds a text field. Its id and type come from attributes and stay null when absent. The
    /// processor, preservation flag and reference converter are passed through to the format
    /// parsers, which lets other readers reuse this static method.
    /// </summary>
    internal static TextField ReadTextField(
        XElementHandle element,
        bool preserveData,
        DocumentProcessor processor,
        System.Converter<string, string> converter)
    {
        string fieldId = null;
        string fieldType = null;

        foreach (KeyValuePair<string, string> value in element.Attributes2())
        {
            if (value.Key == StringTable.GetLabel(-535811653))
            {
                fieldId = value.Value;
            }
            else if (value.Key == StringTable.GetLabel(-535819296))
            {
                fieldType = value.Value;
            }
        }

        var textField = new TextField(fieldId, fieldType);

        foreach (var child in element.TakeNodes())
        {
            string childTag = child.GetLocalName();

            if (childTag == StringTable.GetLabel(-535085961))
            {
                textField.BodyProperties = DrawingFormatParser.ParseBodyProperties(child, processor, preserveData, converter, null);
            }
            else if (childTag == StringTable.GetLabel(-535085175))
            {
                FormatApplier.Apply<TextFormatData>((FormatTarget<TextFormatData>)textField,
                    DrawingFormatParser.ParseTextFormat(child, processor, preserveData, converter, null));
            }
            else if (childTag == StringTable.GetLabel(-535599838))
            {
                textField.Text = ReadText(child);
            }
        }

        return textField;
    }

    /// <summary>
    /// Only the first run-properties child formats the line break. A break without one is returned
    /// unformatted.
    /// </summary>
    private TextLineBreak ReadLineBreak(XElementHandle element)
    {
        TextLineBreak lineBreak = new TextLineBreak();

        foreach (var child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535085175))
            {
                FormatApplier.Apply<TextFormatData>((FormatTarget<TextFormatData>)lineBreak,
                    DrawingFormatParser.ParseTextFormat(child, this, this.IsPreservingData(), this.ResolveReference, null));
                return lineBreak;
            }
        }

        return lineBreak;
    }

    private static string ReadText(XElementHandle element)
    {
        return element.TakeValue();
    }

    /// <summary>
    /// Resolves a shape relation id. Contexts with no relation id use the base lookup. Inside a
    /// content-part group, or a chart-backed context, the id is looked up in that context's part
    /// instead, and null is returned when it is not found there.
    /// </summary>
    public override Content GetShapeRelContent(string id)
    {
        DrawingContext elem = this.elements.Peek();
        if (String.IsNullOrEmpty(elem.GetRelationId()))
            return base.GetShapeRelContent(id);
        ArchiveEntry relameedia = elem.GetPartCache()[id];
        if (relameedia == null)
            return null;
        return GetContext().GetDrawingContent(relameedia);
    }

    /// <summary>
    /// Mutable state for the drawing currently being read. It holds the owner that will receive the
    /// drawing, the built drawing, its position, metadata, names, format and preserved properties.
    /// Readers fill it in through Peek, and CommitDrawing then applies everything in one step.
    /// </summary>
    private sealed class DrawingContext
    {
        private readonly PackageLoadContext opcPackage;
        /// <summary>
        /// The owner is the worksheet for anchors, a group shape for group children, or null for
        /// content-part groups. CommitDrawing adds the drawing to this owner's collection.
        /// </summary>
        private readonly DrawingOwner drawingOwner;
        /// <summary>
        /// Set by the first SetDrawing and cleared only by Reset2. It makes later SetDrawing calls
        /// clear the slot instead of storing the new value.
        /// </summary>
        private bool hasDrawing;
        private ExcelDrawing drawing;
        private DrawingTarget partCache;
        private ExcelDrawingPosition position;
        private ExcelDrawingMetadata metadata;
        private NameInfo hyperlink;
        private double leftEdge;
        private double topEdge;
        private double widthValue;
        private double heightValue;
        private double extentX;
        private double extentY;
        private double offsetX;
        private double offsetY;
        private bool isPositioned;
        private bool flipVertical;
        private bool flipHorizontal;
        private double rotation;
        private string cameraRangeName;
        private string shapeTextName;
        private string shapeName;
        private string shapeDescription;
        private string shapeTitle;
        private WorksheetRelations.RelationKind partKind;
        /// <summary>
        /// Adjust values from preset geometry guides. ReadShape reads the field directly, and
        /// Reset2 sets it back to null.
        /// </summary>
        public IDictionary<string, double> seriesValues;
        private ShapeType shapeType;
        private ChartData shapeGeometry;
        private ShapeFormatData shapeFormatData;
        private string relationId;
        private PropertyBag properties = new PropertyBag();

        /// <summary>
        /// A child context inherits its parent's relation id, so nested items resolve relations
        /// against the same part.
        /// </summary>
        public DrawingContext(DrawingOwner owner, PackageLoadContext package, DrawingContext parent)
        {
            this.drawingOwner = owner;
            this.opcPackage = package;
            this.SetRelationId(parent?.GetRelationId());
        }

        public ExcelDrawingPosition GetPosition()
        {
            return this.position;
        }

        public void SetPosition(ExcelDrawingPosition value)
        {
            this.position = value;
        }

        public ExcelDrawingMetadata GetMetadata()
        {
            return this.metadata;
        }

        public void SetMetadata(ExcelDrawingMetadata value)
        {
            this.metadata = value;
        }

        public NameInfo GetHyperlink()
        {
            return this.hyperlink;
        }

        public void SetHyperlink(NameInfo value)
        {
            this.hyperlink = value;
        }

        /// <summary>
        /// True only for contexts owned by a group shape. CommitDrawing then builds the position
        /// from the edge and size values.
        /// </summary>
        public bool IsGroup()
        {
            return this.drawingOwner is ExcelGroupShape;
        }

        public double GetLeftEdge()
        {
            return this.leftEdge;
        }

        public void SetLeftEdge(double value)
        {
            this.leftEdge = value;
        }

        public double GetTopEdge()
        {
            return this.topEdge;
        }

        public void SetTopEdge(double value)
        {
            this.topEdge = value;
        }

        public double GetWidthValue()
        {
            return this.widthValue;
        }

        public void SetWidthValue(double value)
        {
            this.widthValue = value;
        }

        public double GetHeightValue()
        {
            return this.heightValue;
        }

        public void SetHeightValue(double value)
        {
            this.heightValue = value;
        }

        public double GetExtentX()
        {
            return this.extentX;
        }

        public void SetExtentX(double value)
        {
            this.extentX = value;
        }

        public double GetExtentY()
        {
            return this.extentY;
        }

        public void SetExtentY(double value)
        {
            this.extentY = value;
        }

        public double GetOffsetX()
        {
            return this.offsetX;
        }

        public void SetOffsetX(double value)
        {
            this.offsetX = value;
        }

        public double GetOffsetY()
        {
            return this.offsetY;
        }

        public void SetOffsetY(double value)
        {
            this.offsetY = value;
        }

        public bool IsPositioned()
        {
            return this.isPositioned;
        }

        public void SetPositioned(bool value)
        {
            this.isPositioned = value;
        }

        public bool IsFlipVertical()
        {
            return this.flipVertical;
        }

        public void SetFlipVertical(bool value)
        {
            this.flipVertical = value;
        }

        public bool IsFlipHorizontal()
        {
            return this.flipHorizontal;
        }

        public void SetFlipHorizontal(bool value)
        {
            this.flipHorizontal = value;
        }

        public double GetRotation()
        {
            return this.rotation;
        }

        public void SetRotation(double value)
        {
            this.rotation = value;
        }

        public string CameraRange
        {
            get
            {
                return this.cameraRangeName;
            }
            set
            {
                this.cameraRangeName = value;
            }
        }

        public string ShapeTextName
        {
            get
            {
                return this.shapeTextName;
            }
            set
            {
                this.shapeTextName = value;
            }
        }

        public string GetShapeName()
        {
            return this.shapeName;
        }

        public void SetShapeName(string value)
        {
            this.shapeName = value;
        }

        public string GetShapeTitle()
        {
            return this.shapeDescription;
        }

        public void SetShapeTitle(string value)
        {
            this.shapeDescription = value;
        }

        public string GetShapeDescription()
        {
            return this.shapeTitle;
        }

        public void SetShapeDescription(string value)
        {
            this.shapeTitle = value;
        }

        public WorksheetRelations.RelationKind GetPartKind()
        {
            return this.partKind;
        }

        public void SetPartKind(WorksheetRelations.RelationKind value)
        {
            this.partKind = value;
        }

        public PropertyBag GetProperties()
        {
            return this.properties;
        }

        public void SetProperties(PropertyBag value)
        {
            this.properties = value;
        }

        public ShapeType GetShapeType()
        {
            return this.shapeType;
        }

        public void SetShapeType(ShapeType value)
        {
            this.shapeType = value;
        }

        public ChartData GetGeometry()
        {
            return this.shapeGeometry;
        }

        public void SetGeometry(ChartData value)
        {
            this.shapeGeometry = value;
        }

        public ShapeFormatData GetFormatData()
        {
            return this.shapeFormatData;
        }

        public void SetFormatData(ShapeFormatData value)
        {
            this.shapeFormatData = value;
        }

        public string GetRelationId()
        {
            return this.relationId;
        }

        public void SetRelationId(string value)
        {
            this.relationId = value;
        }

        /// <summary>
        /// The part is loaded on first use, and only when a relation id is set. After that it is
        /// kept and returned as is.
        /// </summary>
        public DrawingTarget GetPartCache()
        {
            if (this.partCache == null && !string.IsNullOrEmpty(this.GetRelationId()))
            {
                this.partCache = this.opcPackage.GetPackagePart(this.GetRelationId());
            }
            return this.partCache;
        }

        public ExcelDrawing GetDrawing()
        {
            return this.drawing;
        }

        /// <summary>
        /// The first call stores the drawing. Any later call first releases the stored drawing,
        /// then resets the part kind to Undefined and returns without storing the new value,
        /// leaving the slot empty until Reset2. Example: a chart followed by a second value leaves
        /// no drawing and no relation id.
        /// </summary>
        public void SetDrawing(ExcelDrawing value)
        {
            if (this.drawing != null)
            {
                this.ReleaseDrawing(this.drawing);
            }

            if (this.hasDrawing)
            {
                if (this.GetPartKind() != WorksheetRelations.RelationKind.Undefined)
                {
                    this.SetPartKind(WorksheetRelations.RelationKind.Undefined);
                }
                return;
            }

            this.drawing = value;
            this.hasDrawing = true;
        }

        /// <summary>
        /// For a chart, its relation id is removed from the processed set and cleared, so the chart
        /// file is no longer marked as handled.
        /// </summary>
        private void ReleaseDrawing(ExcelDrawing value)
        {
            if (value is ExcelChart)
            {
                this.opcPackage.GetProcessedPictures().Remove(this.GetRelationId());
                this.SetRelationId(null);
            }
            this.drawing = null;
        }

        /// <summary>
        /// Applies the gathered state and adds the drawing to its owner. It requires both a drawing
        /// and a position, and returns false otherwise. The title is applied only when keepStreams
        /// is set and the title lacks a specific substring. Group shapes get a child position only
        /// when the context was marked as positioned, pictures get a camera formula built from a
        /// fixed prefix and the range, and other shapes get their text link formula.
        /// </summary>
        public bool CommitDrawing(bool keepStreams, ExcelWorksheet worksheet)
        {
            if (this.IsGroup())
            {
                this.SetPosition(new ExcelDrawingPosition(worksheet, this.GetLeftEdge(), this.GetTopEdge(), this.GetWidthValue(), this.GetHeightValue()));
            }

            if (this.GetDrawing() != null && this.GetPosition() != null)
            {
                this.GetDrawing().ApplyMetadata(this.GetMetadata());

                if (this.GetShapeName() != null)
                {
                    this.GetDrawing().ApplyName(this.GetShapeName());
                }

                if (this.GetShapeTitle() != null && keepStreams && !this.GetShapeTitle().Contains(StringTable.GetLabel(-535510142)))
                {
                    this.GetDrawing().ApplyTitle(this.GetShapeTitle());
                }

                if (this.GetShapeDescription() != null)
                {
                    this.GetDrawing().ApplyDescription(this.GetShapeDescription());
                }

                this.GetDrawing().GetDrawingCollection(this.drawingOwner).AddDrawing(this.GetDrawing(), this.GetPosition(), true);

                if (this.GetHyperlink() != null)
                {
                    this.GetDrawing().Hyperlink.GetLink().Assign(new NameInfo(this.GetHyperlink()));
                }

                ITransformable transformable = this.GetDrawing() as ITransformable;
                if (transformable != null)
                {
                    transformable.Rotation = this.GetRotation();
                    transformable.FlipHorizontal = this.IsFlipHorizontal();
                    transformable.FlipVertical = this.IsFlipVertical();
                }

                ExcelGroupShape groupShape = this.GetDrawing() as ExcelGroupShape;
                if (groupShape != null)
                {
                    if (this.IsPositioned())
                    {
                        groupShape.ChildPosition = new ExcelDrawingPosition(worksheet, this.GetOffsetX(), this.GetOffsetY(), this.GetExtentX(), this.GetExtentY());
                    }
                }
                else
                {
                    ExcelPicture picture = this.GetDrawing() as ExcelPicture;
                    if (picture != null)
                    {
                        if (!string.IsNullOrEmpty(this.CameraRange))
                        {
                            picture.CameraRangeFormula = StringTable.GetLabel(-535704661) + this.CameraRange;
                        }
                    }
                    else
                    {
                        ExcelShape shape = this.GetDrawing() as ExcelShape;
                        if (shape != null && !string.IsNullOrEmpty(this.ShapeTextName))
                        {
                            shape.TextLinkFormula = this.ShapeTextName;
                        }
                    }
                }

                return true;
            }

            // On failure, a worksheet-owned context gives its drawing id back to the worksheet, so
            // the id can be reused.
            if (this.GetMetadata() != null && this.drawingOwner is ExcelWorksheet)
            {
                worksheet.ReleaseDrawingId(this.GetMetadata().Id);
            }

            return false;
        }

        /// <summary>
        /// Clears all per-drawing state between anchors. The owner, the package and any cached part
        /// are kept.
        /// </summary>
        public void Reset2()
        {
            this.drawing = null;
            this.hasDrawing = false;
            this.SetPosition(null);
            this.SetMetadata(null);
            this.SetHyperlink(null);
            this.SetShapeName(null);
            this.SetShapeTitle(null);
            this.SetShapeDescription(null);
            this.SetPartKind(WorksheetRelations.RelationKind.Undefined);
            this.seriesValues = null;
            this.SetGeometry(null);
            this.SetProperties(new PropertyBag());
            this.SetShapeType(ShapeType.None);
            this.SetFormatData(null);
            this.SetRelationId(null);
            this.SetTopEdge(0.0);
            this.SetLeftEdge(0.0);
            this.SetHeightValue(0.0);
            this.SetWidthValue(0.0);
            this.SetFlipVertical(false);
            this.SetFlipHorizontal(false);
            this.SetRotation(0.0);
            this.CameraRange = null;
            this.ShapeTextName = null;
            this.SetPositioned(false);
            this.SetExtentY(0.0);
            this.SetExtentX(0.0);
            this.SetOffsetY(0.0);
            this.SetOffsetX(0.0);
        }
    }

    #endregion

}

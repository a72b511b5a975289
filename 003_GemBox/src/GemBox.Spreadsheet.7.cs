/*
 * Writes the XML of a worksheet's drawing part. Generate builds a writer for one worksheet and
 * returns what the inherited Save produces. ShouldWrite decides whether the part is needed at all,
 * and GetParts exposes the same relations object that the writing code reads. WriteContent emits
 * one anchor per drawing, chosen by WriteAnchor from the position mode, then appends the raw
 * relation targets. Every anchor hands its drawing to WriteDrawing, which dispatches on the
 * drawing's runtime type and can re-enter itself through graphic frames, stored elements and group
 * shapes.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;
using Drawing = GemBox.Spreadsheet.Drawing;

// Writes the drawing part of a worksheet.
internal sealed partial class DrawingPartWriter : ImagePartWriter {
    /// <summary>
    /// Worksheet whose drawings are written. It is also compared by reference with
    /// relations.GetWorksheet() so that chart relations belonging to another worksheet are skipped.
    /// </summary>
    private readonly ExcelWorksheet ownerWorksheet;

    /// <summary>
    /// Relation entries consulted by ShouldWrite, returned by GetParts and replayed after the
    /// anchors in WriteContent and WriteGroupShape.
    /// </summary>
    private readonly WorksheetRelations relations;


    private DrawingPartWriter(WorkbookWriter documentWriter, ExcelWorksheet worksheet)
        : base(documentWriter)
    {
        ownerWorksheet = worksheet;

        // When csbb is not a RenderState2, or GetStyle yields null, a fresh WorksheetRelations is
        // built, so relations is never null after construction.
        var excelFile = worksheet.csbb as RenderState2;
        relations = excelFile?.GetStyle() ?? new WorksheetRelations(worksheet);
    }

    /// <summary>
    /// One-shot entry point: each call uses a new writer, so no state carries over between
    /// worksheets.
    /// </summary>
    public static string Generate(WorkbookWriter documentWriter, ExcelWorksheet worksheet)
    {
        var writer = new DrawingPartWriter(documentWriter, worksheet);
        return writer.Save();
    }

    [SpecialName]
    protected override bool ShouldWrite()
    {
        // The part is written when the worksheet has at least one drawing or relations is not
        // empty. Embedded objects count here even though WriteContent writes no anchor for them.
        return ownerWorksheet.csdu().Any() || !relations.IsEmpty();
    }

    [SpecialName]
    protected override UniqueItemSet GetParts() => relations;

    [SpecialName]
    protected override string GetBaseName() => StringTable.GetLabel(-535079829);

    [SpecialName]
    protected override string __n97ad30ceee43cbb42015c30d() => FunctionDescriptors.PartInfoDefaults.bpbc();

    /// <summary>
    /// Forwards the writer unchanged to WriteContent.
    /// </summary>
    protected override void __n546749efbe846b8c2225d935(XmlWriter2 outmostElement) => WriteContent(outmostElement);

    /// <summary>
    /// The bnna call at the start is balanced by the bnnb at the end, and everything else goes
    /// between them. Output order is the worksheet's drawings in csdu() order, then the relation
    /// targets.
    /// </summary>
    private void WriteContent(XmlWriter2 outmostElement)
    {
        outmostElement.bnna(FunctionDescriptors.PartInfoDefaults.bpbh());
        outmostElement.bnnh(FunctionDescriptors.PartInfoDefaults.bpbg(), FunctionDescriptors.PartInfoDefaults.bpbd());
        outmostElement.bnnh(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyll.bpbg(), dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyll.bpbd());
        outmostElement.bnnf(StringTable.GetLabel(-535079029), StringTable.GetLabel(-535078981));

        // Write all drawings except embedded objects.
        foreach (var drawing in ownerWorksheet.csdu())
        {
            // Embedded objects get no anchor in this loop.
            if (drawing is ExcelEmbeddedObject)
                continue;

            WriteAnchor(outmostElement, drawing);
        }

        // Targets registered for this worksheet are passed to bnni as they are. Chart-kind entries
        // are dropped when the relations belong to a different worksheet object.
        if (relations.TryGetRelations(ownerWorksheet, out var drawingElements))
        {
            foreach (var drawingElement in drawingElements)
            {
                // The cast to object forces a reference comparison, so any == operator defined on
                // the worksheet type is bypassed.
                if (drawingElement.GetKind() == WorksheetRelations.RelationKind.Chart && (object)relations.GetWorksheet() != ownerWorksheet)
                    continue;

                outmostElement.bnni(drawingElement.GetTarget());
            }
        }
        outmostElement.bnnb();
    }

    private void WriteAnchor(XmlWriter2 outmostElement, ExcelDrawing drawingElement)
    {
        // Position mode and the optional deqt/dequ cells choose one of three anchor forms. For
        // example, FreeFloating with deqt set and dequ null writes a one-cell anchor at deqt with
        // Width and Height. FreeFloating with only dequ set falls through to an absolute anchor.
        // Any other mode value throws.
        var drawingElementPosition = drawingElement.Position;
        switch (drawingElementPosition.Mode)
        {
            case PositioningMode.MoveAndSize:
                // MoveAndSize always uses From and To, with no null check on either.
                WriteTwoCellAnchor(outmostElement, drawingElement, drawingElementPosition.From, drawingElementPosition.To, drawingElementPosition.Mode);
                break;

            case PositioningMode.Move:
                // Move uses dequ as the end cell when present. Otherwise it keeps only the start
                // cell plus the size in points.
                if (drawingElementPosition.dequ != null)
                {
                    WriteTwoCellAnchor(outmostElement, drawingElement, drawingElementPosition.From, drawingElementPosition.dequ, drawingElementPosition.Mode);
                }
                else
                {
                    WriteOneCellAnchor(outmostElement, drawingElement, drawingElementPosition.From, drawingElementPosition.Width, drawingElementPosition.Height);
                }
                break;

            case PositioningMode.FreeFloating:
                if (drawingElementPosition.deqt != null && drawingElementPosition.dequ != null)
                {
                    WriteTwoCellAnchor(outmostElement, drawingElement, drawingElementPosition.deqt, drawingElementPosition.dequ, drawingElementPosition.Mode);
                }
                else if (drawingElementPosition.deqt != null)
                {
                    WriteOneCellAnchor(outmostElement, drawingElement, drawingElementPosition.deqt, drawingElementPosition.Width, drawingElementPosition.Height);
                }
                else
                {
                    WriteAbsoluteAnchor(outmostElement, drawingElement, drawingElementPosition.Left, drawingElementPosition.Top, drawingElementPosition.Width, drawingElementPosition.Height);
                }
                break;

            default:
                throw EnumMappings.CreateEnumError(drawingElement.Position.Mode);
        }
    }

    /// <summary>
    /// The mode is formatted into an attribute, and the start and end cells differ only by the
    /// second WriteAnchorCell argument. WriteDrawing is called with both flags true, so stored data
    /// takes priority and charts become graphic frames. The closing bnne then bnnb pair is shared
    /// by all three anchor writers.
    /// </summary>
    private void WriteTwoCellAnchor(XmlWriter2 outmostElement, ExcelDrawing drawingElement, AnchorCell fromCell, AnchorCell toCell, PositioningMode positioningMode)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078969));
        outmostElement.bnnf(StringTable.GetLabel(-535080132), DrawingXmlConverter.FormatPositioningMode(positioningMode));
        DrawingXmlConverter.WriteAnchorCell(fromCell, false, outmostElement, true);
        DrawingXmlConverter.WriteAnchorCell(toCell, true, outmostElement, true);
        WriteDrawing(outmostElement, drawingElement, true, true);
        outmostElement.bnne(StringTable.GetLabel(-535078929));
        outmostElement.bnnb();
    }

    /// <summary>
    /// Same layout as the two-cell form, but with a size written through WriteSizeInPoints in place
    /// of an end cell.
    /// </summary>
    private void WriteOneCellAnchor(XmlWriter2 outmostElement, ExcelDrawing drawingElement, AnchorCell fromCell, double width, double height)
    {
        outmostElement.bnna(StringTable.GetLabel(-535079148));
        DrawingXmlConverter.WriteAnchorCell(fromCell, false, outmostElement, true);
        DrawingXmlConverter.WriteSizeInPoints(width, height, StringTable.GetLabel(-535079108), outmostElement);
        WriteDrawing(outmostElement, drawingElement, true, true);
        outmostElement.bnne(StringTable.GetLabel(-535078929));
        outmostElement.bnnb();
    }

    /// <summary>
    /// Used only when neither anchor cell exists. The offset and size are both written in points.
    /// </summary>
    private void WriteAbsoluteAnchor(XmlWriter2 outmostElement, ExcelDrawing drawingElement, double left, double top, double width, double height)
    {
        outmostElement.bnna(StringTable.GetLabel(-535079126));
        DrawingXmlConverter.WriteOffsetInPoints(left, top, StringTable.GetLabel(-535079085), outmostElement);
        DrawingXmlConverter.WriteSizeInPoints(width, height, StringTable.GetLabel(-535079108), outmostElement);
        WriteDrawing(outmostElement, drawingElement, true, true);
        outmostElement.bnne(StringTable.GetLabel(-535078929));
        outmostElement.bnnb();
    }

    /// <summary>
    /// Replays stored data from the drawing's deqr PropertyBag. GetProperties become attributes.
    /// GetIsLocked picks the layout: when unlocked, an options element wrapping the drawing comes
    /// before the stored items and GetName comes last; when locked, the items come first and are
    /// followed by an extras element wrapping the drawing.
    /// </summary>
    private void WriteStoredElement(XmlWriter2 outmostElement, ExcelDrawing drawingElement, bool renderSkipStoreImage)
    {
        // Reached only from WriteDrawing after it has checked that dbko() is not null.
        var chartImageData = ((PropertyBag) drawingElement.deqr)?.dbko();

        outmostElement.bnna(StringTable.GetLabel(-535079103));
        foreach (var attribute in chartImageData.GetProperties())
            outmostElement.bnnf(attribute.Key, attribute.Value);

        if (!chartImageData.GetIsLocked())
        {
            outmostElement.bnna(StringTable.GetLabel(-535079061));
            foreach (var attribute in chartImageData.GetOptions())
                outmostElement.bnnf(attribute.Key, attribute.Value);

            // The second flag is false, so WriteDrawing takes its type switch instead of coming
            // back here. With true, the same non-null stored data would recurse without end.
            WriteDrawing(outmostElement, drawingElement, renderSkipStoreImage, false);

            outmostElement.bnnb();
        }

        foreach (var imageData in chartImageData.GetItems())
        {
            outmostElement.bnni(imageData);
        }

        if (chartImageData.GetIsLocked())
        {
            outmostElement.bnna(StringTable.GetLabel(-535079269));
            foreach (var attribute in chartImageData.GetExtras())
                outmostElement.bnnf(attribute.Key, attribute.Value);

            WriteDrawing(outmostElement, drawingElement, renderSkipStoreImage, false);

            outmostElement.bnnb();
        }
        else
        {
            outmostElement.bnni(chartImageData.GetName());
        }

        outmostElement.bnnb();
    }

    /// <summary>
    /// The second flag lets stored data replace normal output. The first flag decides whether a
    /// chart or ChartGroupWrapper is wrapped in a graphic frame or written as its inner content.
    /// For example, an anchored chart with no stored data goes through WriteGraphicFrame,
    /// WriteGraphic and WriteGraphicData, and then back here with both flags false, which reaches
    /// WriteChartReference.
    /// </summary>
    private void WriteDrawing(XmlWriter2 outmostElement, ExcelDrawing drawingElement, bool storeDrawingElementImage, bool renderPictureSkipImageSerie)
    {
        if (renderPictureSkipImageSerie && (drawingElement.deqr as PropertyBag)?.dbko() != null)
        {
            WriteStoredElement(outmostElement, drawingElement, storeDrawingElementImage);
        }
        else
        {
            // Cases are tested in order, so a drawing matching an earlier type is handled there.
            // Types with no case throw.
            switch (drawingElement)
            {
                case ExcelPicture picture:
                    WritePicture(outmostElement, picture);
                    break;

                case ExcelChart chart:
                    if (storeDrawingElementImage)
                        WriteGraphicFrame(outmostElement, drawingElement);
                    else
                        WriteChartReference(outmostElement, chart);
                    break;

                case ExcelShape shape:
                    bcfi(outmostElement, shape);
                    break;

                case Drawing.ExcelFormControl formControl:
                    bcfi(outmostElement, formControl);
                    break;

                case ExcelGroupShape groupShape:
                    WriteGroupShape(outmostElement, groupShape);
                    break;

                case ChartGroupWrapper t:
                    if (storeDrawingElementImage)
                        WriteGraphicFrame(outmostElement, drawingElement);
                    else
                        WriteWrapperContent(outmostElement, t);
                    break;

                default:
                    throw EnumMappings.CreateEnumError(drawingElement);
            }
        }
    }

    /// <summary>
    /// Besides the non-visual properties and blip fill, the picture gets shape properties built
    /// from its position, rotation and flips, plus a preset geometry whose value is a fixed label.
    /// Optional content is written only when present: the crfd() attribute, crff() content, and the
    /// fill and outline from crse().Field. The final two bnnb calls close the properties element
    /// and then the picture element.
    /// </summary>
    private void WritePicture(XmlWriter2 outmostElement, ExcelPicture picture)
    {
        outmostElement.bnna(StringTable.GetLabel(-535079283));

        if (picture.crfd() != null)
            outmostElement.bnnf(StringTable.GetLabel(-535080247), picture.crfd());

        WritePictureNonVisualProperties(outmostElement, picture);

        WriteBlipFill(outmostElement, picture);

        outmostElement.bnna(StringTable.GetLabel(-535079237));
        DrawingXmlConverter.WriteShapeProperties(StringTable.GetLabel(-535599710), picture.Position.Left, picture.Position.Top, picture.Position.Width, picture.Position.Height, picture.Rotation, picture.FlipHorizontal, picture.FlipVertical, null, outmostElement);

        outmostElement.bnna(StringTable.GetLabel(-535079254));
        outmostElement.bnnf(StringTable.GetLabel(-535079898), StringTable.GetLabel(-535385234));
        outmostElement.bnne(StringTable.GetLabel(-535079205));
        outmostElement.bnnb();

        if (picture.crff() != null)
            outmostElement.bnni(picture.crff());

        var picturFill = picture.crse().Field;
        if (picturFill != null)
        {
            if (picturFill.Fill != null)
                DrawingMlWriter.WriteFill(outmostElement, picturFill.Fill, this);

            if (picturFill.Outline != null)
                DrawingMlWriter.WriteLine(outmostElement, StringTable.GetLabel(-535079223), picturFill.Outline, this);
        }

        outmostElement.bnnb();
        outmostElement.bnnb();
    }

    /// <summary>
    /// bcew writes first. Then a colour element is written when crrk is not Empty, then either the
    /// stored entry from deqr or a default element. Each channel is scaled by 100000 and truncated,
    /// so 0.5 gives 50000 and 0.333333 gives 33333.
    /// </summary>
    private void WriteBlipFill(XmlWriter2 outmostElement, ExcelPicture picture)
    {
        outmostElement.bnna(StringTable.GetLabel(-535079228));

        bcew(outmostElement, picture);

        if (picture.crrk != RgbaColor.Empty)
        {
            outmostElement.bnna(StringTable.GetLabel(-535079177));
            outmostElement.bnnf(StringTable.GetLabel(-535599854), (int)(picture.crrk.GetRed() * 100000d));
            outmostElement.bnnf(StringTable.GetLabel(-535599838), (int)(picture.crrk.GetGreen() * 100000d));
            outmostElement.bnnf(StringTable.GetLabel(-535606900), (int)(picture.crrk.GetBlue() * 100000d));
            outmostElement.bnnf(StringTable.GetLabel(-535599654), (int)(picture.crrk.GetAlpha() * 100000d));
            outmostElement.bnnb();
        }

        if (picture.deqr is PropertyBag format)
            outmostElement.bnni(format[StringTable.GetLabel(-535804029)]);
        else
        {
            outmostElement.bnna(StringTable.GetLabel(-535079193));
            outmostElement.bnne(StringTable.GetLabel(-535079401));
            outmostElement.bnnb();
        }

        outmostElement.bnnb();
    }

    /// <summary>
    /// A null opacity writes nothing. Otherwise 0.75 becomes 75000, with truncation toward zero.
    /// </summary>
    private static void WriteAlpha(XmlWriter2 outmostElement, double? opacity)
    {
        if (!opacity.HasValue)
            return;

        outmostElement.bnna(StringTable.GetLabel(-535078613));
        outmostElement.bnnf(StringTable.GetLabel(-535080359), (int)(opacity.Value * 100000));
        outmostElement.bnnf(StringTable.GetLabel(-535078561), StringTable.GetLabel(-535385118));
        outmostElement.bnnb();
    }

    /// <summary>
    /// Skipped when the colour is missing or empty. The same ctng(6) value is written into two
    /// separate nested groups. The three bnna calls are closed by two bnnb, then two more are
    /// opened and closed, and the final bnnb closes the outer group.
    /// </summary>
    private static void WriteTransparentColor(XmlWriter2 outmostElement, ExcelPicture picture)
    {
        if (!picture.TransparentColor.HasValue || picture.TransparentColor.Value.IsEmpty)
            return;

        var transparentColor = picture.TransparentColor.Value;

        outmostElement.bnna(StringTable.GetLabel(-535078579));
        outmostElement.bnna(StringTable.GetLabel(-535078529));
        outmostElement.bnna(StringTable.GetLabel(-535078545));

        outmostElement.bnnf(StringTable.GetLabel(-535384733), transparentColor.ctng(6));

        outmostElement.bnnb();
        outmostElement.bnnb();
        outmostElement.bnna(StringTable.GetLabel(-535078753));
        outmostElement.bnna(StringTable.GetLabel(-535078545));
        outmostElement.bnnf(StringTable.GetLabel(-535384733), transparentColor.ctng(6));
        outmostElement.bnne(StringTable.GetLabel(-535078771), StringTable.GetLabel(-535384733), StringTable.GetLabel(-535580147));
        outmostElement.bnnb();
        outmostElement.bnnb();
        outmostElement.bnnb();
    }

    /// <summary>
    /// The relation value comes from GetRelations().azqa. Its target is built by
    /// FieldNameResolver.bpfv from this part's name and the title that ChartTitleBuilder.BuildTitle
    /// makes for the chart, and bsxz() of the result is written as the attribute.
    /// </summary>
    private void WriteChartReference(XmlWriter2 outmostElement, ExcelChart chart)
    {
        outmostElement.bnna(StringTable.GetLabel(-535082687));
        outmostElement.bnnf(StringTable.GetLabel(-535078725), dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylg.bpbd());
        outmostElement.bnnf(StringTable.GetLabel(-535079371), dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylf.bpbd());
        outmostElement.bnnf(StringTable.GetLabel(-535082666), GetRelations().azqa((string)null, dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylg.bpbe(), FieldNameResolver.bpfv(PartName(), ChartTitleBuilder.BuildTitle(GetPackage(), chart)), false).bsxz());
        outmostElement.bnnb();
    }

    /// <summary>
    /// Writes nothing when deqr is not a PropertyBag.
    /// </summary>
    private void WriteWrapperContent(XmlWriter2 outmostElement, ChartGroupWrapper excelSmartArt)
    {
        if (excelSmartArt.deqr is PropertyBag smartArtFormat)
            outmostElement.bnni(smartArtFormat[StringTable.GetLabel(-535080259)]);
    }

    /// <summary>
    /// Outside the grouped-wrapper case noted below, the frame's position and size are written as
    /// zeros. The graphic content follows the properties.
    /// </summary>
    private void WriteGraphicFrame(XmlWriter2 outmostElement, ExcelDrawing param)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078743));

        WriteFrameNonVisualProperties(outmostElement, param);

        // Wrappers inside a group shape keep their position and size.
        if (param is ChartGroupWrapper && param.crfn() is ExcelGroupShape)
            DrawingXmlConverter.WriteShapeProperties(StringTable.GetLabel(-535078704), param.Position.Left, param.Position.Top, param.Position.Width, param.Position.Height, 0, false, false, null, outmostElement);
        else
            DrawingXmlConverter.WriteShapeProperties(StringTable.GetLabel(-535078704), 0, 0, 0, 0, 0, false, false, null, outmostElement);

        WriteGraphic(outmostElement, param);

        outmostElement.bnnb();
    }

    private void WriteGraphic(XmlWriter2 outmostElement, ExcelDrawing param)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078710));
        WriteGraphicData(outmostElement, param);
        outmostElement.bnnb();
    }

    /// <summary>
    /// The kind attribute comes from GetDrawingKindName. WriteDrawing is then called with both
    /// flags false, so stored data is ignored and charts or wrappers write their inner content
    /// rather than another frame.
    /// </summary>
    private void WriteGraphicData(XmlWriter2 outmostElement, ExcelDrawing paramDrawingPart)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078662));
        outmostElement.bnnf(StringTable.GetLabel(-535522299), DrawingXmlConverter.GetDrawingKindName(paramDrawingPart));
        WriteDrawing(outmostElement, paramDrawingPart, false, false);
        outmostElement.bnnb();
    }

    private void WritePictureNonVisualProperties(XmlWriter2 outmostElement, ExcelPicture picture)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078674));

        WriteNonVisualProperties(outmostElement, picture.Metadata, picture.Hyperlink);

        outmostElement.bnna(StringTable.GetLabel(-535078896));

        outmostElement.bnne(StringTable.GetLabel(-535078909), StringTable.GetLabel(-535078860), true);

        // When the formula starts with the label, only its first character is removed.
        if (!string.IsNullOrEmpty(picture.CameraRangeFormula))
        {
            var cameraRangeFormula = picture.CameraRangeFormula.StartsWith(StringTable.GetLabel(-535704661), StringComparison.Ordinal) ? picture.CameraRangeFormula.Substring(1) : picture.CameraRangeFormula;

            outmostElement.bnna(StringTable.GetLabel(-535079346));
            outmostElement.bnna(StringTable.GetLabel(-535080933));

            outmostElement.bnnf(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535078823));
            outmostElement.bnne(StringTable.GetLabel(-535078794), StringTable.GetLabel(-535079579), cameraRangeFormula);

            outmostElement.bnnb();
            outmostElement.bnnb();
        }

        outmostElement.bnnb();

        outmostElement.bnnb();
    }

    private void WriteFrameNonVisualProperties(XmlWriter2 outmostElement, ExcelDrawing param)
    {
        outmostElement.bnna(StringTable.GetLabel(-535077989));

        WriteNonVisualProperties(outmostElement, param.Metadata, param.Hyperlink);
        outmostElement.bnne(StringTable.GetLabel(-535078010));

        outmostElement.bnnb();
    }

    /// <summary>
    /// Id and Name are always written. Description and Title are written only when non-empty, the
    /// crgx() attribute only when it is true, and the hyperlink only when it Exists.
    /// </summary>
    private void WriteNonVisualProperties(XmlWriter2 outmostElement, ExcelDrawingMetadata metadata, SpreadsheetHyperlink hyperlink)
    {
        outmostElement.bnna(StringTable.GetLabel(-535077982));

        outmostElement.bnnf(StringTable.GetLabel(-535811653), metadata.Id);
        outmostElement.bnnf(StringTable.GetLabel(-535606557), metadata.Name);

        if (!string.IsNullOrEmpty(metadata.Description))
            outmostElement.bnnf(StringTable.GetLabel(-535079787), metadata.Description);

        if (metadata.crgx())
            outmostElement.bnnf(StringTable.GetLabel(-535713030), metadata.crgx());

        if (!string.IsNullOrEmpty(metadata.Title))
            outmostElement.bnnf(StringTable.GetLabel(-535819669), metadata.Title);

        if (hyperlink.Exists)
            WriteHyperlink(outmostElement, hyperlink);

        outmostElement.bnnb();
    }

    /// <summary>
    /// Unlike the metadata overload, the Id comes from cqlq(), and the crgx label attribute is
    /// always true. An extension element follows whose value is a prefix label joined with cqlq().
    /// The three trailing bnnb calls close the two extension levels and then the properties
    /// element.
    /// </summary>
    private void WriteNonVisualProperties(XmlWriter2 outmostElement, Drawing.ExcelFormControl formControl)
    {
        outmostElement.bnna(StringTable.GetLabel(-535077982));
        outmostElement.bnnf(StringTable.GetLabel(-535811653), formControl.cqlq());
        outmostElement.bnnf(StringTable.GetLabel(-535606557), formControl.Metadata.Name);
        outmostElement.bnnf(StringTable.GetLabel(-535713030), true);

        if (!string.IsNullOrEmpty(formControl.Metadata.Description))
            outmostElement.bnnf(StringTable.GetLabel(-535079787), formControl.Metadata.Description);

        if (!string.IsNullOrEmpty(formControl.Metadata.Title))
            outmostElement.bnnf(StringTable.GetLabel(-535819669), formControl.Metadata.Title);

        if (formControl.Hyperlink.Exists)
            WriteHyperlink(outmostElement, formControl.Hyperlink);

        outmostElement.bnna(StringTable.GetLabel(-535079346));
        outmostElement.bnna(StringTable.GetLabel(-535080933));

        outmostElement.bnnf(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535077934));

        outmostElement.bnne(StringTable.GetLabel(-535077905), StringTable.GetLabel(-535079774), $"{StringTable.GetLabel(-535513098)}{formControl.cqlq()}");

        outmostElement.bnnb();
        outmostElement.bnnb();
        outmostElement.bnnb();
    }

    private void WriteHyperlink(XmlWriter2 outmostElement, SpreadsheetHyperlink hyperlink)
    {
        // An empty location writes nothing, not even the tooltip.
        if (string.IsNullOrEmpty(hyperlink.Location))
            return;

        outmostElement.bnna(StringTable.GetLabel(-535078125));

        outmostElement.bnnf(StringTable.GetLabel(-535079371), dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylf.bpbd());
        // Internal links get a prefix label in front of Location, and external ones are passed
        // unchanged. IsExternal goes to azqa as well.
        outmostElement.bnnf(StringTable.GetLabel(-535082666), GetRelations().azqa((string)null, dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylz.bpbe(), (hyperlink.IsExternal ? string.Empty : StringTable.GetLabel(-535671930)) + hyperlink.Location, hyperlink.IsExternal).bsxz());

        if (!string.IsNullOrEmpty(hyperlink.ToolTip))
            outmostElement.bnnf(StringTable.GetLabel(-535079715), hyperlink.ToolTip);

        outmostElement.bnnb();
    }

    private void WriteShapeNonVisualProperties(XmlWriter2 outmostElement, ExcelShape shape)
    {
        // cryz() selects both element labels, so the outer and inner choices always match.
        outmostElement.bnna(shape.cryz() ? StringTable.GetLabel(-535078060) : StringTable.GetLabel(-535078109));

        WriteNonVisualProperties(outmostElement, shape.Metadata, shape.Hyperlink);

        outmostElement.bnna(shape.cryz() ? StringTable.GetLabel(-535078038) : StringTable.GetLabel(-535078024));
        outmostElement.bnnb();

        outmostElement.bnnb();
    }

    private void WriteShapeNonVisualProperties(XmlWriter2 outmostElement, Drawing.ExcelFormControl formControl)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078109));

        WriteNonVisualProperties(outmostElement, formControl);

        outmostElement.bnna(StringTable.GetLabel(-535078024));
        outmostElement.bnnb();

        outmostElement.bnnb();
    }

    private void WriteFormControlShapeProperties(XmlWriter2 outmostElement, Drawing.ExcelFormControl formControl)
    {
        outmostElement.bnna(StringTable.GetLabel(-535079237));

        // cqli() overrides the drawing's own Position when it is not null.
        var position = formControl.cqli() ?? formControl.Position;
        DrawingXmlConverter.WriteShapeProperties(StringTable.GetLabel(-535599710), position.Left, position.Top, position.Width, position.Height, 0, false, false, null, outmostElement);

        WritePresetGeometry(outmostElement, formControl);

        // The fill is written with null here and again inside the outline label, so form controls
        // get no fill or outline data of their own.
        DrawingMlWriter.WriteFill(outmostElement, null, this);

        outmostElement.bnna(StringTable.GetLabel(-535079223));

        DrawingMlWriter.WriteFill(outmostElement, null, this);
        outmostElement.bnnb();

        outmostElement.bnnb();
    }

    /// <summary>
    /// An empty PropertyBag stands in when deqr is not one, so the dbku lookups below still work.
    /// Order: non-visual properties, shape properties, stored containers, children (recursively
    /// through WriteDrawing with both flags true), then the group's relation targets under the same
    /// chart filter as WriteContent.
    /// </summary>
    private void WriteGroupShape(XmlWriter2 outmostElement, ExcelGroupShape groupShape)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078262));

        var data = groupShape.deqr as PropertyBag ?? new PropertyBag();
        WriteGroupNonVisualProperties(outmostElement, groupShape);
        WriteGroupShapeProperties(outmostElement, groupShape, data);

        foreach (var container in data.dbku(StringTable.GetLabel(-535078214)))
            outmostElement.bnni(container.Value);

        foreach (var childDrawingElement in groupShape.crqg())
            WriteDrawing(outmostElement, childDrawingElement, true, true);

        if (relations.TryGetRelations(groupShape, out var drawingElements))
        {
            foreach (var drawingElement in drawingElements)
            {
                if (drawingElement.GetKind() == WorksheetRelations.RelationKind.Chart && (object)relations.GetWorksheet() != ownerWorksheet)
                    continue;

                outmostElement.bnni(drawingElement.GetTarget());
            }
        }

        outmostElement.bnnb();
    }

    private void WriteGroupNonVisualProperties(XmlWriter2 outmostElement, ExcelGroupShape groupShape)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078217));

        WriteNonVisualProperties(outmostElement, groupShape.Metadata, groupShape.Hyperlink);
        outmostElement.bnna(StringTable.GetLabel(-535078181));
        outmostElement.bnnb();

        outmostElement.bnnb();
    }

    /// <summary>
    /// derd is passed through to WriteShapeProperties. Stored entries whose key contains the filter
    /// label are left out, and the rest are replayed with bnni.
    /// </summary>
    private void WriteGroupShapeProperties(XmlWriter2 outmostElement, ExcelGroupShape groupShape, PropertyBag data)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078208));

        DrawingXmlConverter.WriteShapeProperties(StringTable.GetLabel(-535599710), groupShape.Position.Left, groupShape.Position.Top, groupShape.Position.Width, groupShape.Position.Height, groupShape.Rotation, groupShape.FlipHorizontal, groupShape.FlipVertical, groupShape.derd, outmostElement);

        foreach (var dataElement in data.dbku(StringTable.GetLabel(-535079590)))
        {
            if (dataElement.Key.Contains(StringTable.GetLabel(-535079551)))
                continue;

            outmostElement.bnni(dataElement.Value);
        }

        outmostElement.bnnb();
    }

    /// <summary>
    /// Only ShapeType.Custom takes the custom path. Every other type is written as a preset with
    /// its AdjustValues.
    /// </summary>
    private static void WriteGeometry(XmlWriter2 outmostElement, ExcelShape shape)
    {
        if (shape.ShapeType == Drawing.ShapeType.Custom)
            WriteCustomGeometry(outmostElement, shape);
        else
            WritePresetGeometry(outmostElement, shape);
    }

    private static void WritePresetGeometry(XmlWriter2 outmostElement, ExcelShape shape)
    {
        outmostElement.bnna(StringTable.GetLabel(-535079254));
        outmostElement.bnnf(StringTable.GetLabel(-535079898), DrawingMlWriter.ConvertShapeType(shape.ShapeType));

        DrawingMlWriter.WriteGeometryAdjustments(outmostElement, shape.AdjustValues);

        outmostElement.bnnb();
    }

    /// <summary>
    /// Form controls always get a rectangle preset with no adjustment values.
    /// </summary>
    private static void WritePresetGeometry(XmlWriter2 outmostElement, Drawing.ExcelFormControl formControl)
    {
        outmostElement.bnna(StringTable.GetLabel(-535079254));
        outmostElement.bnnf(StringTable.GetLabel(-535079898), DrawingMlWriter.ConvertShapeType(Drawing.ShapeType.Rectangle));

        DrawingMlWriter.WriteGeometryAdjustments(outmostElement, null);

        outmostElement.bnnb();
    }

    /// <summary>
    /// The geometry content is produced by ChartSerializer.WriteChart, from bnnj() and
    /// shape.cryu().
    /// </summary>
    private static void WriteCustomGeometry(XmlWriter2 outmostElement, ExcelShape shape)
    {
        outmostElement.bnna(StringTable.GetLabel(-535078158));

        ChartSerializer.WriteChart(outmostElement.bnnj(), shape.cryu());

        outmostElement.bnnb();
    }
}

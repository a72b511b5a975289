/*
 * Writes an ExcelFile into an xlsx package in a fixed order of steps, all sharing one
 * WorkbookWriter context created in the constructor. PrepareWorkbook validates the sheet count and
 * visibility, trims sheet names and registers pivot caches and defined names. It then prepares the
 * context and writes sheet XML followed by workbook XML. Later steps write shared strings, the VBA
 * project, drawings, metadata, exports and properties. The DrawingTarget collecting entries is
 * added as a part last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;

/// <summary>
/// Contains the logic for packaging an <see cref="ExcelFile"/> to an OpenXml (.xlsx) file.
/// </summary>
internal sealed class WorkbookWriter2 : SpreadsheetPartWriter
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WorkbookWriter2" /> class.
    /// </summary>
    public WorkbookWriter2(ReportSourceBase source, ExcelFile file, ExportOptions options, ReportSettings settings)
        : base(source, file, options)
    {
        // Built from the workbook and its part collection; the same context is passed to every
        // writer that WriteParts calls.
        this.context = new WorkbookWriter(source, this.GetWorkbook(), this.GetPartCollection(), options, settings);
    }

    /// <summary>
    /// Overrides the method which gets the actual workbook class.
    /// </summary>
    protected override WorkbookContext GetPartCollection()
    {
        // Yields null when the workbook model is not a SheetModel.
        return this.GetWorkbook().Model as SheetModel;
    }

    /// <summary>
    /// Writes the parts of the Excel file to the package.
    /// </summary>
    public override void WriteParts()
    {
        this.AddWorksheetTasks();

        DrawingTarget target = new DrawingTarget(this.GetDocument());
        this.AddCollectionRelations(target);

        // Calls context.Prepare and writes the worksheet XML, so the shared-string, drawing and
        // export writers that follow run against a prepared context.
        this.PrepareWorkbook(target);
        this.WriteSharedStrings();
        this.WriteVbaProject();
        this.WriteDrawingParts();
        XmlPartWriter.Generate(this.context);
        WorksheetMetadataWriter.WriteWorksheet(this.context, this.GetWorkbook());
        SpreadsheetExporter.Export(this.context);
        this.AddDocumentProperties(target);

        // One list of part names is shared by the data-sheet and external-link writers.
        List<string> partNames = new List<string>();
        this.WriteDataSheetIfMissing(partNames);
        this.WriteExternalLinks(partNames);
        this.WriteDrawings(Array.Empty<string>());
        this.WriteRootParts();
        this.WriteSupportParts();
        this.WriteMediaParts();

        this.AddRawDataEntry(target);

        // Added only after every step above has had a chance to put entries into the target.
        this.context.AddPart(StringTable.GetLabel(-535622774), target);
    }

    private void AddRawDataEntry(DrawingTarget target)
    {
        // Adds a raw-data entry only when unknown parts are preserved and no entry of that kind
        // exists yet, so it is never duplicated.
        if (this.GetOptions().PreserveUnknownParts())
        {
            if (!target.Any(entry => entry.GetKind() == ContentTypeNames.RawData.GetName()))
            {
                target.AddEntry(null, ContentTypeNames.RawData.GetName(), StringTable.GetLabel(-535462357), false);
            }
        }
    }

    private void PrepareWorkbook(DrawingTarget target)
    {
        int worksheetCount = this.GetWorkbook().Worksheets.Count;
        // An unlicensed workbook that is not marked unrestricted writes only its first five
        // worksheets.
        if (!SpreadsheetInfo.IsLicensed && worksheetCount > 5 && !this.context.IsUnrestricted())
        {
            worksheetCount = Math.Min(5, worksheetCount);
        }

        // Only the sheets that will be written are checked. With seven sheets and the first five
        // hidden, an unlicensed workbook throws even though sheet six is visible.
        if (worksheetCount == 0 || !this.GetWorkbook().Worksheets.Take(worksheetCount).Any(ws => ws.Visibility == SheetVisibility.Visible))
        {
            throw new SpreadsheetException(StringTable.GetLabel(-535516114));
        }

        // Excel does not support sheet names longer than 31 characters, therefore trim them here.
        foreach (var ws in this.GetWorkbook().Worksheets.Where(ws => ws.Name.Length > 31))
        {
            // Remove(31) keeps the first 31 characters. It applies to every worksheet, including
            // those beyond the written count.
            ws.Name = ws.Name.Remove(31);
        }

        int index = 0;
        foreach (PivotCache cache in this.GetWorkbook().PivotCaches)
        {
            // Cache references are numbered from 0 in enumeration order, and each cache is
            // serialized at this point.
            this.context.GetPivotCaches().Add(new WorkbookWriter.PivotCacheRef(cache, index++, PivotCacheWriter.Serialize(this.context, cache)));
        }

        this.context.SetSheetIndices((this.GetWorkbook().Model as SheetModel)?.GetIndices());

        // Only foreign references of defined names are registered with the context.
        foreach (var reference in this.GetWorkbook().DefinedNames.SelectMany(
            definedName => definedName.GetReferences().Where(b => b.IsForeign()).Select(b => b)
        ))
        {
            this.context.AddDefinedName(reference);
        }

        // Each defined name of every linked workbook is copied into a new DefinedName scoped as
        // before. A marked reference to it against this workbook is registered.
        foreach (KeyValuePair<Uri, ExcelFile> workbookLink in this.GetWorkbook().Links.GetWorkbooks())
        {
            foreach (DefinedName oldDefinedName in workbookLink.Value.DefinedNames)
            {
                var newDefinedName = new DefinedName(oldDefinedName.Name, oldDefinedName.GetScope(), oldDefinedName.Value);
                var reference = new DefinedNameReference(this.GetWorkbook(), newDefinedName);
                reference.SetMarked(true);

                newDefinedName.GetReferences().Add(reference);
                this.context.AddDefinedName(reference);
            }
        }

        this.context.Prepare(this.GetWorkbook());

        // One path per written sheet, in worksheet index order; these paths are passed to the
        // workbook XML writer.
        var worksheetPaths = new string[worksheetCount];
        for (int i = 0; i < worksheetCount; i++)
        {
            worksheetPaths[i] = SheetXmlWriter2.WriteSheetXml(this.context, this.GetWorkbook().Worksheets[i]);
        }

        var sheetName = WorkbookXmlWriter.Write(this.context, this.GetWorkbook(), worksheetPaths, this.GetOptions());
        // A non-null sheet name returned by the workbook writer is recorded as a warning entry.
        if (sheetName != null)
        {
            target.AddEntry(null, FunctionDescriptors.WarningEntry.GetKind(), FieldNameResolver.Format(StringTable.GetLabel(-535622774), sheetName), false);
        }
    }

    private void WriteSharedStrings()
    {
        SharedStringTableWriter.Write(this.context, this.GetWorkbook());
    }

    private void WriteVbaProject()
    {
        // The VBA project is written only when the workbook and target file format pass
        // IsValidXlsxType.
        if (!ExcelFileExtensions.IsValidXlsxType(this.GetWorkbook(), this.GetOptions().GetFileFormat()))
        {
            return;
        }

        string vbaProjectPath = FunctionDescriptors.FunctionEntry24.GetPath();

        // Registers VbaProjectWriter.WriteProject as the writer for the new part and records the
        // part's content type in the context.
        this.GetDocument().GetNodeTree().CreatePart(vbaProjectPath, FunctionDescriptors.FunctionEntry24.GetContentType(), true, false, false).SetWriter(new VbaProjectWriter(this.GetWorkbook().VbaProject).WriteProject);
        this.context.AddPart(vbaProjectPath, this.GetWorkbook().VbaProjectInfo.GetContentType());
    }

    private void WriteDrawingParts()
    {
        WorkbookPictureWriter.Render(this.context);
        CommentPartWriter.Write(this.context);
        TablePartWriter.Write(this.context);
        PartSerializer2.Serialize(this.context);
    }
}

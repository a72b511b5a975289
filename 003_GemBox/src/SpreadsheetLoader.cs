/*
 * Loads a spreadsheet package into an ExcelFile by running its import steps in a fixed order from
 * the overridden entry method. Most steps first get a part path from the workbook part (bdze),
 * fall back to a default path (bpbm) when that returns null, and do nothing if the package's node
 * tree lacks the path. The steps share the ckee context, where earlier steps leave state for later
 * ones. For example, the theme part set as the current part is read by LoadCellStyles.
 * LoadCellStyles in turn sets the parent context whose AddMissingStyles runs last.
 */
using GemBox.Spreadsheet;

internal sealed class SpreadsheetLoader : WorkbookLoaderBase
{
    public SpreadsheetLoader(ReportSourceBase source, ExcelFile excelFile, bool flag, LoadStreamingMode streamingMode, int value)
        : base(source, excelFile, flag, streamingMode, value)
    {
    }

    protected override System.Collections.Generic.IEnumerable<string> GetContentTypes()
    {
        yield return StringTable.GetLabel(-535064956);
        yield return StringTable.GetLabel(-535064843);
        yield return StringTable.GetLabel(-535064999);
        yield return StringTable.GetLabel(-535064988);
    }

    public override void __n0901b397232aadef4b66a7a3()
    {
        AddFilteredEntries();
        ImportWorkbookStyles();
        ApplyDocumentParts();
        ApplyDefinedNames();
        // The theme part must become current here, before LoadCellStyles reads the current part.
        ckee.SetCurrentPart(ReadThemePart());
        LoadCellStyles();
        LoadWorksheets();
        LoadVbaProject();
        LoadRelatedParts();
        LoadTables();
        ApplyWorkbookSettings();
        PopulatePartStreams();
        FinishSheetModel();
        // Relies on the parent context set during LoadCellStyles.
        ckee.GetParentContext().AddMissingStyles();
    }

    private void ImportWorkbookStyles()
    {
        string text = GetWorkbookPart().bdze(FunctionDescriptors.FunctionEntry13.bpbe(), FunctionDescriptors2.Descriptor11.bpbe()) ?? FunctionDescriptors.FunctionEntry13.bpbm();
        // When the resolved path is not in the package, a second fixed path is tried before styles
        // are skipped.
        if (!bcax().GetNodeTree().Contains(text))
        {
            text = StringTable.GetLabel(-535064158);
        }
        if (bcax().GetNodeTree().Contains(text))
        {
            WorkbookStyleReader.Import(text, ckee, GetDocument());
        }
    }

    private void LoadCellStyles()
    {
        CellStyleCollection styles = GetDocument().Styles;
        styles.conf().amou(ckee.GetCurrentPart().aqqg());
        string text = GetWorkbookPart().bdze(FunctionDescriptors.FunctionEntry14.bpbe(), FunctionDescriptors2.Descriptor12.bpbe()) ?? FunctionDescriptors.FunctionEntry14.bpbm();
        if (bcax().GetNodeTree().Contains(text))
        {
            // Without the styles part, a fresh context over the existing styles collection is
            // used, so later steps always find a parent context.
            ckee.SetParentContext(CellStyleReader.bnyp(text, ckee, styles));
        }
        else
        {
            ckee.SetParentContext(new dje_z27C2D43S7UJKTM2763W4EGGVPCPBD7GX57593NEHAS6D545PCQYPW_ejd(styles));
        }
    }

    private void LoadWorksheets()
    {
        int index;
        ExcelWorksheetCollection excelWorksheetCollection = GetDocument().Worksheets;
        string[] array = WorkbookReader2.ReadSheetNames(GetWorkbookPath(), ckee, GetDocument(), out var activeIndex);
        // Sheet paths are paired with worksheets by position, so the collection must already hold
        // a worksheet at each index returned.
        for (index = 0; index < array.Length; index++)
        {
            string sheetPath = array[index];
            ExcelWorksheet worksheet = excelWorksheetCollection[index];
            WorksheetReader.LoadWorksheet(sheetPath, ckee, worksheet);
        }
        // The active worksheet index comes from ReadSheetNames, so it is set only after every
        // sheet is loaded.
        excelWorksheetCollection.ActiveWorksheet = excelWorksheetCollection[activeIndex];
        // Sheet indexes gathered while loading are copied into the model only when the document's
        // model is a SheetModel.
        if (ckee.GetSheetIndexes() != null)
        {
            SheetModel sheetModel = GetDocument().deqx as SheetModel;
            if (sheetModel != null)
            {
                sheetModel.SetIndices(ckee.GetSheetIndexes());
            }
        }
    }

    private void LoadVbaProject()
    {
        string text = GetWorkbookPart().bdze(FunctionDescriptors.FunctionEntry24.bpbe()) ?? FunctionDescriptors.FunctionEntry24.bpbm();
        if (!bcax().GetNodeTree().Contains(text))
        {
            return;
        }
        // The VBA path is added to the context's processed list before its stream is opened and
        // copied into the document.
        ckee.GetProcessedPictures().Add(text);
        using System.IO.Stream stream = ckee.OpenEntryStream(text, true);
        WorkbookSheets.SetVbaProject(GetDocument(), stream);
        GetDocument().crjg.ctvk(ckee.GetPackagePart(text));
    }

    protected override WorkbookContext CreateDocumentModel()
    {
        return new SheetModel();
    }

    protected override PackageLoadContext CreateReader(bool flag, LoadStreamingMode streamingMode, int value)
    {
        return new PackageLoadContext(bcax(), flag, streamingMode, value);
    }

    private void ApplyDocumentParts()
    {
        string text = GetWorkbookPart().bdze(FunctionDescriptors.FunctionEntry26.bpbe()) ?? FunctionDescriptors.FunctionEntry26.bpbm();
        if (bcax().GetNodeTree().Contains(text))
        {
            CustomPropsApplier.bqmd(text, ckee);
        }
        string text2 = GetWorkbookPart().bdze(FunctionDescriptors.alqr.bpbe()) ?? FunctionDescriptors.alqr.bpbm();
        if (bcax().GetNodeTree().Contains(text2))
        {
            HeaderFooterApplier.Run(text2, ckee);
        }
        string text3 = GetWorkbookPart().bdze(FunctionDescriptors.FunctionEntry28.bpbe()) ?? FunctionDescriptors.FunctionEntry28.bpbm();
        if (bcax().GetNodeTree().Contains(text3))
        {
            PrintOptionsApplier.bfzv(text3, ckee);
        }
        string text4 = GetWorkbookPart().bdze(FunctionDescriptors.FunctionEntry29.bpbe()) ?? FunctionDescriptors.FunctionEntry29.bpbm();
        if (bcax().GetNodeTree().Contains(text4))
        {
            SheetImporter.Run(text4, ckee);
        }
    }

    private void ApplyDefinedNames()
    {
        string text = GetWorkbookPart().bdze(FunctionDescriptors.FunctionEntry25.bpbe());
        if (text == null)
        {
            text = FunctionDescriptors.FunctionEntry25.bpbm();
        }
        if (bcax().GetNodeTree().Contains(text))
        {
            DefinedNameApplier.awkv(text, ckee, GetDocument());
        }
    }

    private void LoadTables()
    {
        string text = GetWorkbookPart().bdze(FunctionDescriptors.ElementNames.bpbe());
        if (text == null)
        {
            text = FunctionDescriptors.ElementNames.bpbm();
        }
        if (bcax().GetNodeTree().Contains(text))
        {
            WorkbookTableWriter.Write(text, ckee, GetDocument());
        }
    }

    private void FinishSheetModel()
    {
        // Copies options, cell index and settings from the context into the model only when the
        // document's model is a SheetModel.
        if (GetDocument().deqx is SheetModel sheetModel)
        {
            sheetModel.SetOptions(ckee.GetSheetContext().azhx());
            sheetModel.SetCellIndex(ckee.GetSheetContext().azhw());
            sheetModel.SetSettings(ckee.GetDrawingContext().cilf());
        }
        // The sheet context's final step is skipped in LoadStreamingMode.Read.
        if (ckee.GetStreamingMode() != LoadStreamingMode.Read)
        {
            ckee.GetSheetContext().azib();
        }
    }
}

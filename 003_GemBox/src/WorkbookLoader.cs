/*
 * Loads a workbook package into the document in a fixed order. The theme part is read first
 * because its settings feed style loading. Styles then set the parent context that the last call
 * uses to add missing styles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;

internal sealed class WorkbookLoader : WorkbookLoaderBase
{
    public WorkbookLoader(ReportSourceBase a, ExcelFile b, bool c, LoadStreamingMode d)
        : base(a, b, c, d, -1) { }

    protected override IEnumerable<string> GetContentTypes()
    {
        yield return StringTable.GetLabel(-535152444);
    }

    public override void __n0901b397232aadef4b66a7a3()
    {
        AddFilteredEntries();

        FilterSettings a = ReadThemePart();

        LoadStyles(a);
        LoadRichText();
        LoadWorksheets();

        LoadRelatedParts();
        ApplyWorkbookSettings();
        PopulatePartStreams();

        ckee.GetParentContext().AddMissingStyles();
    }

    private void LoadRichText()
    {
        // Tries the content-type part name first, then a fallback name, and skips rich-text import
        // when neither part is in the package tree.
        string a = ContentTypeNames2.cavk.bzky();

        if (!bcax().GetNodeTree().Contains(a))
            a = StringTable.GetLabel(-535152638);

        if (!bcax().GetNodeTree().Contains(a))
            return;

        ExcelRichTextLoader.Import(a, ckee, GetDocument());
    }

    private void LoadStyles(FilterSettings a)
    {
        CellStyleCollection b = GetDocument().Styles;

        b.conf().amou(a.GetItems());

        string c = ContentTypeNames2.cavl.bzky();

        // Without a styles part, a context built directly on the style collection is used.
        if (bcax().GetNodeTree().Contains(c))
            ckee.SetParentContext(CellStyleImporter.ImportStyles(c, ckee, b, a.GetConfig()));
        else
            ckee.SetParentContext(new dje_z27C2D43S7UJKTM2763W4EGGVPCPBD7GX57593NEHAS6D545PCQYPW_ejd(b));
    }

    private void LoadWorksheets()
    {
        ExcelWorksheetCollection b = GetDocument().Worksheets;

        string[] c = WorkbookReader3.ReadSheetNames(GetWorkbookPath(), ckee, GetDocument(), out int d);

        // The i-th name is loaded into the i-th worksheet already in the collection, and the
        // active worksheet comes from the index returned with the names.
        for (int a = 0; a < c.Length; a++) {
            string e = c[a];
            var f = b[a];

            WorksheetLoader.Load(e, ckee, f);
        }

        b.ActiveWorksheet = b[d];
    }

    protected override WorkbookContext CreateDocumentModel() => new ResultBuilder();

    /// <summary>
    /// The int argument is not passed on to the reader.
    /// </summary>
    protected override PackageLoadContext CreateReader(bool a, LoadStreamingMode b, int c)
        => new StreamingSheetReader(bcax(), GetDocument(), a, b);
}

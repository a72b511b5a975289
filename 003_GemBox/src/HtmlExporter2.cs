/*
 * Exports a workbook to HTML or MHTML through an XmlWriter wrapped in XmlWriter2. The constructor
 * picks the concrete writer from HtmlType. Export then runs in a fixed order: document header,
 * hyperlink resolution, either every visible sheet or the active sheet's range, resources, and two
 * closing calls. ResolveHyperlinks runs before any sheet content is written and registers anchors
 * on target cells and addresses on links. Dispose releases only the wrapped XmlWriter2.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using GemBox.Spreadsheet;

internal sealed class HtmlExporter2 : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private HtmlExporter writer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly XmlWriter2 xmlWriter;

    public HtmlExporter2(XmlWriter output, ExcelFile file, HtmlSaveOptions options, string path)
    {
        this.xmlWriter = new XmlWriter2(output);
        this.CreateWriter(file, options, path);
    }

    public void Export()
    {
        this.writer.WriteDocumentHeader();
        this.ResolveHyperlinks();
        if (this.writer.bwzd().SelectionType == SelectionType.EntireFile)
            this.WriteEntireFile();
        else
            this.writer.WriteRange(HtmlExporter2.GetActiveRange(this.writer.bwze().Worksheets.ActiveWorksheet));
        this.writer.WriteResources();
        this.writer.__n17608cffea3cbc89c53d69a7();
        this.xmlWriter.bnmz();
    }

    private void ResolveHyperlinks()
    {
        // Both maps are keyed by hyperlink: targets holds the parsed range reference, and
        // sourceSheets holds the sheet whose cell owns the link.
        Dictionary<SpreadsheetHyperlink, CellRangeReference> targets = new Dictionary<SpreadsheetHyperlink, CellRangeReference>();
        Dictionary<SpreadsheetHyperlink, ExcelWorksheet> sourceSheets = new Dictionary<SpreadsheetHyperlink, ExcelWorksheet>();
        foreach (ExcelWorksheet worksheet in this.writer.bwze().Worksheets)
        {
            foreach (ExcelRow row in worksheet.Rows)
            {
                foreach (ExcelCell cell in row.AllocatedCells)
                {
                    if (cell.cqxv())
                    {
                        SpreadsheetHyperlink spreadsheetHyperlink = cell.Hyperlink;
                        // External links are skipped, and only locations that parse to a range
                        // reference (NameKind.AbstractRange) are collected.
                        if (!spreadsheetHyperlink.IsExternal)
                        {
                            FormulaReference reference = FormulaReference.Create(this.writer.bwze(), spreadsheetHyperlink.Location, null, null, null, false, false);
                            if (reference.Target() == NameKind.AbstractRange)
                            {
                                targets[spreadsheetHyperlink] = (CellRangeReference)reference;
                                sourceSheets[spreadsheetHyperlink] = worksheet;
                            }
                        }
                    }
                }
            }
        }
        foreach (KeyValuePair<SpreadsheetHyperlink, CellRangeReference> keyValuePair in targets)
        {
            string text;
            ExcelCell targetCell;
            // A target that is neither a range nor a cell comes back with a null cell and is
            // skipped by the check below.
            string anchor = HtmlExporter2.GetTarget(keyValuePair.Value, out text, out targetCell);
            // When the whole file is exported, every resolved link is kept; a range export keeps
            // only links whose target is on the same sheet.
            if (targetCell != null && (this.writer.bwzd().SelectionType == SelectionType.EntireFile || targetCell.Worksheet == sourceSheets[keyValuePair.Key]))
            {
                this.writer.bwzf(targetCell, anchor);
                // The link address is the label plus the anchor, prefixed with the target sheet's
                // text only when the target lies on another sheet.
                this.writer.bwzg(keyValuePair.Key, ((targetCell.Worksheet != sourceSheets[keyValuePair.Key] ? text : string.Empty) + StringTable.GetLabel(-535671930)) + anchor);
            }
        }
    }

    private void CreateWriter(ExcelFile file, HtmlSaveOptions options, string path)
    {
        switch (options.HtmlType)
        {
            case HtmlType.Html5:
            case HtmlType.Html4:
                this.writer = new HtmlWorksheetWriter(options, this.xmlWriter, path, file);
                break;
            case HtmlType.Mhtml:
                this.writer = new MhtmlSaver(options, this.xmlWriter, path, file);
                break;
            default:
                // Any HtmlType other than Html4, Html5 or Mhtml throws InvalidOperationException.
                throw new InvalidOperationException(StringTable.GetLabel(-535503504));
        }
    }

    private void WriteEntireFile()
    {
        bool flag = false;
        foreach (ExcelWorksheet worksheet in this.writer.bwze().Worksheets)
        {
            if (worksheet.Visibility == WorksheetVisibility.Visible)
            {
                flag = true;
                break;
            }
        }
        // When no worksheet is visible, this fails with SpreadsheetException before any document
        // output.
        if (!flag)
            throw new SpreadsheetException(StringTable.GetLabel(-535503713));
        this.writer.WriteNamedDocument();
        this.writer.WriteDocument();
        this.WriteWorksheets();
    }

    private void WriteWorksheets()
    {
        for (int index = 0; index < this.writer.bwze().Worksheets.Count; ++index)
        {
            if (this.writer.bwze().Worksheets[index].Visibility == WorksheetVisibility.Visible)
                this.writer.WriteWorksheet(index, string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503665), index + 1));
        }
    }

    private static CellRange GetActiveRange(ExcelWorksheet worksheet)
    {
        if (worksheet == null)
            throw new SpreadsheetException(StringTable.GetLabel(-535516114));
        // A hidden active sheet is treated like a missing range and throws the same error as a
        // workbook with no visible sheets.
        CellRange cellRange = worksheet.Visibility == WorksheetVisibility.Visible ? worksheet.csdr() : null;
        if (cellRange == null)
            throw new SpreadsheetException(StringTable.GetLabel(-535503713));
        return cellRange;
    }

    public void Dispose()
    {
        this.xmlWriter.Dispose();
    }

    private static string GetTarget(CellRangeReference reference, out string sheetName, out ExcelCell cell)
    {
        CellRange cellRange = reference.Value() as CellRange;
        if (cellRange != null)
        {
            sheetName = string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503665), cellRange.Parent.Index + 1);
            // For a multi-cell range, the anchor goes on its top-left cell.
            cell = cellRange[0, 0];
            return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503625), cellRange.__ne2945e2a014772cf3d8aa24a(false, false, false, false, false));
        }
        ExcelCell excelCell = reference.Value() as ExcelCell;
        if (excelCell != null)
        {
            sheetName = string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503665), excelCell.Parent.Index + 1);
            cell = excelCell;
            return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503625), excelCell.__ne2945e2a014772cf3d8aa24a(false, false, false));
        }
        sheetName = null;
        cell = null;
        return null;
    }
}

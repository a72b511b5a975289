using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Contracts.DocManagement;
using GemBox.Spreadsheet;

// Fills an invoice template the way the program does (010's ExcelDocManagerHelper), prints the filled sheet and saves it.
// Usage: SpreadsheetExample [template.xlsx] [output.xlsx]   (a missing template is first made through the API)
internal static class Program
{
    private static int Main(string[] args)
    {
        SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");

        var templatePath = args.Length > 0 ? args[0] : "invoice-template.xlsx";
        var output = args.Length > 1 ? args[1] : "invoice.xlsx";
        if (!File.Exists(templatePath))
            MakeTemplate(templatePath);

        var workbook = ExcelFile.Load(templatePath, LoadOptions.XlsxDefault);
        var sheet = workbook.Worksheets[0];
        Console.WriteLine("Loaded " + templatePath);

        var values = new Dictionary<string, string> { ["number"] = "INV-0042", ["client"] = "ACME Pty Ltd", ["terms"] = "30 days" };
        Check(ExcelDocManagerHelper.SubstitutePlainTextPlaceholders(workbook, values, out var error, false), error);

        var table = new DocTable();
        foreach (var line in new[] { new[] { "Item", "Qty", "Price" }, new[] { "Bolt M8", "40", "0.35" }, new[] { "Nut M8", "40", "0.12" } })
            table.Rows.Add(new DocTableRow { Cells = line.Select(v => new DocTableCell { CellItems = { new DocTableCellItem { Type = "text/plain", Content = v } } }).ToList() });
        Check(ExcelDocManagerHelper.SubstitutePlaceholderAsTables(workbook, "lines", new List<DocTable> { table }, out error, null), error);

        var files = new Dictionary<string, List<DocTableCellItem>>
        {
            ["attachment"] = new List<DocTableCellItem> { new DocTableCellItem { Type = "application/x-msdownload", Content = "http://127.0.0.1/files/terms.pdf", FileName = "terms.pdf" } },
        };
        Check(ExcelDocManagerHelper.SubstitutePlaceholdersAsFiles(workbook, files, out error, null), error);

        Console.WriteLine("Header: " + sheet.HeadersFooters.DefaultPage.Header.CenterSection.Content);
        foreach (var row in sheet.Rows)
            Console.WriteLine("{0,2}: {1}", row.Index + 1, string.Join(" | ", row.AllocatedCells.Where(c => c.Value != null).Select(c =>
                c.Name + "=" + c.GetFormattedValue() + (c.Hyperlink.Exists ? " -> " + c.Hyperlink.Location : ""))));

        workbook.Save(output);
        Console.WriteLine("Saved " + Path.GetFullPath(output));
        return 0;
    }

    // The template: placeholders in cells, a table tag, a file tag and a header placeholder.
    private static void MakeTemplate(string path)
    {
        var workbook = new ExcelFile();
        var sheet = workbook.Worksheets.Add("Invoice");
        sheet.Cells["A1"].Value = "Invoice [number] for [client]";
        sheet.Cells["A1"].Style.Font.Weight = ExcelFont.BoldWeight;
        sheet.Cells["A3"].Value = "[lines]";
        sheet.Cells["A4"].Value = "Terms: [terms]";
        sheet.Cells["A5"].Value = "Attachment: ";
        sheet.Cells["B5"].Value = "[attachment]";
        sheet.HeadersFooters.DefaultPage.Header.CenterSection.Content = "[client]";
        workbook.Save(path);
        Console.WriteLine("Made template " + path);
    }

    private static void Check(bool ok, string error)
    {
        if (!ok)
            throw new InvalidOperationException(error);
    }
}

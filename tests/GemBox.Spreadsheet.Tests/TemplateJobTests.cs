using System.Collections.Generic;
using System.IO;
using System.Linq;
using Contracts;
using Contracts.DocManagement;
using Contracts.Data.WebForms;
using GemBox.Spreadsheet;
using Xunit;

namespace GemBox.Spreadsheet.Tests
{
    // The program's Excel template jobs, run through 010's ExcelDocManagerHelper / HelperMethods.
    public class TemplateJobTests
    {
        public TemplateJobTests() => Free.Use();

        private static ExcelWorksheet Sheet(out ExcelFile wb)
        {
            wb = new ExcelFile();
            return wb.Worksheets.Add("T");
        }

        /// <summary>Saves the template as XLSX and loads it back, so the jobs run on a loaded template as in the program.</summary>
        private static ExcelWorksheet Reload(ref ExcelFile wb)
        {
            var stream = new MemoryStream();
            wb.Save(stream, SaveOptions.XlsxDefault);
            stream.Position = 0;
            wb = ExcelFile.Load(stream, LoadOptions.XlsxDefault);
            return wb.Worksheets[0];
        }

        private static DocTableCellItem Item(string type, string content, string fileName = null) =>
            new DocTableCellItem { Type = type, Content = content, FileName = fileName };

        [Fact]
        public void Plain_text_placeholders_old_and_new_replace()
        {
            var ws = Sheet(out var wb);
            ws.Cells["A1"].Value = "Job [job] for [client]";
            ws.Cells["A2"].Value = "[unknown]";
            var values = new Dictionary<string, string> { ["job"] = "J-7", ["client"] = "ACME" };
            ws = Reload(ref wb);

            Assert.True(ExcelDocManagerHelper.SubstitutePlainTextPlaceholders(wb, values, out var err, false), err);
            Assert.Equal("Job J-7 for ACME", ws.Cells["A1"].Value);
            Assert.Equal("[unknown]", ws.Cells["A2"].Value);
            Assert.True(ws.Columns[0].Width >= ws.DefaultColumnWidth);

            ws.Cells["B1"].Value = "[job]!";
            Assert.True(ExcelDocManagerHelper.SubstitutePlainTextPlaceholders(wb, values, out err, true), err);
            Assert.Equal("J-7!", ws.Cells["B1"].Value);
        }

        [Fact]
        public void Tables_written_under_the_tag_insert_rows()
        {
            var ws = Sheet(out var wb);
            ws.Cells["B2"].Value = "[items]";
            ws.Cells["B3"].Value = "Total";
            var table = new DocTable();
            foreach (var r in new[] { new[] { "Item", "Qty" }, new[] { "Bolt", "4" }, new[] { "Nut", "9" } })
                table.Rows.Add(new DocTableRow { Cells = r.Select(v => new DocTableCell { CellItems = { Item("text/plain", v) } }).ToList() });
            ws = Reload(ref wb);

            Assert.True(ExcelDocManagerHelper.SubstitutePlaceholderAsTables(wb, "items", new List<DocTable> { table }, out var err, null), err);

            Assert.Equal(new object[] { "Item", "Qty", "Bolt", "4", "Nut", "9" },
                new[] { "B2", "C2", "B3", "C3", "B4", "C4" }.Select(n => ws.Cells[n].Value));
            Assert.Equal("Total", ws.Cells["B5"].Value);   // two rows inserted above it
        }

        [Fact]
        public void Table_that_would_overwrite_data_is_refused()
        {
            var ws = Sheet(out var wb);
            ws.Cells["A1"].Value = "[t]";
            ws.Cells["B1"].Value = "keep";
            var table = new DocTable { Rows = { new DocTableRow { Cells = { new DocTableCell { CellItems = { Item("text/plain", "x") } }, new DocTableCell { CellItems = { Item("text/plain", "y") } } } } } };

            Assert.False(ExcelDocManagerHelper.SubstitutePlaceholderAsTables(wb, "t", new List<DocTable> { table }, out var err, null));
            Assert.Contains("overwrite existing data in cell B1", err);
            Assert.Equal("keep", ws.Cells["B1"].Value);
        }

        [Fact]
        public void Pictures_and_file_links_replace_their_tags()
        {
            var ws = Sheet(out var wb);
            ws.Cells["A1"].Value = "[photo]";
            ws.Cells["A3"].Value = "[doc]";
            var png = Free.Png(400, 200);
            var data = new SubstitutionData(null, default, default, false, null, "5cm", null, null);
            var placeholders = new Dictionary<string, List<DocTableCellItem>>
            {
                ["photo"] = new List<DocTableCellItem> { Item("image/png", png) },
                ["doc"] = new List<DocTableCellItem> { Item("application/x-msdownload", "http://127.0.0.1/files/a.pdf", "a.pdf") },
            };
            ws = Reload(ref wb);

            Assert.True(ExcelDocManagerHelper.SubstitutePlaceholdersAsFiles(wb, placeholders, out var err, data), err);

            var picture = ws.Pictures.Single();
            Assert.Equal("A1", CellRange.RowColumnToPosition(picture.Position.From.Row.Index, picture.Position.From.Column.Index));
            Assert.Equal(189, picture.Position.Width, 3);   // 5 cm = 189 px, aspect kept
            Assert.Equal(94, picture.Position.Height, 3);
            Assert.Equal("", ws.Cells["A1"].Value);
            Assert.Equal("a.pdf", ws.Cells["A3"].Value);
            Assert.Equal("http://127.0.0.1/files/a.pdf", ws.Cells["A3"].Hyperlink.Location);
            Assert.Equal(UnderlineStyle.Single, ws.Cells["A3"].Style.Font.UnderlineStyle);
        }

        [Fact]
        public void Header_footer_and_multi_cell_conditionals()
        {
            var ws = Sheet(out var wb);
            ws.HeadersFooters.DefaultPage.Header.CenterSection.Content = "Report [job]";
            ws.HeadersFooters.DefaultPage.Footer.LeftSection.Content = "Page &P";
            ws = Reload(ref wb);
            HelperMethods.ReplaceHeaderFooterCellValue(ws, new Dictionary<string, string> { ["job"] = "J-7" });
            Assert.Equal("Report J-7", ws.HeadersFooters.DefaultPage.Header.CenterSection.Content);
            Assert.Equal("Page &P", ws.HeadersFooters.DefaultPage.Footer.LeftSection.Content);

            ws.Cells["A1"].Value = "[if $paid = \"yes\"]";
            ws.Cells["B1"].Value = "Thanks";
            ws.Cells["C1"].Value = "[endif]";
            ws.Cells["A2"].Value = "[if.down $paid = \"no\"]";
            ws.Cells["A3"].Value = "Please pay";
            ws.Cells["A4"].Value = "[endif]";
            var placeholders = new Dictionary<string, List<DocTableCellItem>> { ["paid"] = new List<DocTableCellItem> { Item("text/plain", "yes") } };

            Assert.True(ExcelDocManagerHelper.SubstitutePlaceholdersAsFiles(wb, placeholders, out var err, null), err);
            Assert.Equal(new object[] { "", "Thanks", "" }, new[] { "A1", "B1", "C1" }.Select(n => ws.Cells[n].Value));
            Assert.Equal(new object[] { "", "", "" }, new[] { "A2", "A3", "A4" }.Select(n => ws.Cells[n].Value));
        }

        [Fact]
        public void Another_workbooks_used_range_is_inserted_at_the_tag()
        {
            var dir = Path.Combine(Path.GetTempPath(), "gbt_c7d");
            Directory.CreateDirectory(dir);
            var part = new ExcelFile();
            var pws = part.Worksheets.Add("P");
            pws.Cells["B2"].Value = "x1";
            pws.Cells["C2"].Value = "y1";
            pws.Cells["B3"].Value = "x2";
            pws.Cells["C3"].Value = 5;
            var partPath = Path.Combine(dir, "part.xlsx");
            part.Save(partPath);

            var ws = Sheet(out var wb);
            ws.Cells["A1"].Value = "[doc]";
            ws.Cells["A2"].Value = "after";
            ws = Reload(ref wb);

            Assert.True(ExcelDocManagerHelper.InsertDocumentIntoDocument(wb, "[doc]", new List<string> { partPath }, out var err), err);
            Assert.Equal(new object[] { "x1", "y1", "x2", 5, "after" }, new[] { "A1", "B1", "A2", "B2", "A3" }.Select(n => ws.Cells[n].Value));
        }

        [Fact]
        public void Missing_endif_is_reported_not_thrown()
        {
            var ws = Sheet(out var wb);
            ws.Cells["A1"].Value = "[if $x = \"1\"]";
            var placeholders = new Dictionary<string, List<DocTableCellItem>> { ["x"] = new List<DocTableCellItem> { Item("text/plain", "1") } };

            Assert.False(ExcelDocManagerHelper.SubstitutePlaceholdersAsFiles(wb, placeholders, out var err, null));
            Assert.Contains("could not find [endif] after 150 cells", err);
        }
    }
}

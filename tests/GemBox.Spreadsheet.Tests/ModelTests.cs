using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;
using Xunit;

namespace GemBox.Spreadsheet.Tests
{
    internal static class Free
    {
        // The code's own free mode; LicenseValidator keeps the first key set.
        static Free() => SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");
        public static void Use() { }

        public static string Png(int w, int h)
        {
            var path = Path.Combine(Path.GetTempPath(), "gbt_" + w + "x" + h + ".png");
            using (var bmp = new Bitmap(w, h))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }
    }

    public class ModelTests
    {
        public ModelTests() => Free.Use();

        [Fact]
        public void Workbook_built_through_the_api_keeps_sheets_cells_styles_links_and_pictures()
        {
            var wb = new ExcelFile();
            var ws = wb.Worksheets.Add("Data");
            wb.Worksheets.Add("Other");
            ws.Cells["A1"].Value = "Name";
            ws.Cells[1, 0].Value = 42.5;
            ws.Cells["A1"].Style.Font.Weight = ExcelFont.BoldWeight;
            ws.Cells["B2"].Style = wb.Styles[BuiltInCellStyleName.Hyperlink];
            ws.Cells["B2"].Value = "site";
            ws.Cells["B2"].Hyperlink.Location = "http://127.0.0.1/";
            ws.Cells.GetSubrange("C1", "D1").Merged = true;
            ws.Pictures.Add(Free.Png(40, 20), new AnchorCell(ws.Columns[2], ws.Rows[3], true), 40, 20, LengthUnit.Pixel);

            ws.Rows.InsertEmpty(0);   // everything moves one row down

            Assert.Equal(new[] { "Data", "Other" }, wb.Worksheets.Select(w => w.Name));
            Assert.Equal("Name", ws.Cells["A2"].Value);
            Assert.Equal(42.5, ws.Cells["A3"].Value);
            Assert.Equal(ExcelFont.BoldWeight, ws.Cells["A2"].Style.Font.Weight);
            Assert.Equal(ExcelFont.NormalWeight, ws.Cells["A3"].Style.Font.Weight);
            Assert.Equal(UnderlineStyle.Single, ws.Cells["B3"].Style.Font.UnderlineStyle);
            Assert.Equal("http://127.0.0.1/", ws.Cells["B3"].Hyperlink.Location);
            Assert.Equal("C2:D2", ws.Cells["D2"].MergedRange.Name);
            Assert.Equal(4, ws.Pictures[0].Position.From.Row.Index);
            Assert.Equal(40, ws.Pictures[0].Position.Width, 3);
            Assert.Equal("A2:B3", ws.GetUsedCellRange(true).Name);
        }
    
        [Fact]
        public void Free_mode_limit_acts_before_saving_more_than_five_sheets()
        {
            var wb = new ExcelFile();
            for (int i = 1; i <= 6; i++)
                wb.Worksheets.Add("S" + i).Cells["A1"].Value = i;

            string path = Path.Combine(Path.GetTempPath(), "six-sheets.xlsx");
            File.Delete(path);
            var ex = Assert.Throws<FreeLimitReachedException>(() => wb.Save(path));
            Assert.False(File.Exists(path));
            Assert.Contains("5 worksheets", ex.Message);
        }
    
        [Fact]
        public void Xlsx_save_and_load_keeps_values_formulas_styles_merges_links_pictures_and_header()
        {
            var wb = new ExcelFile();
            var ws = wb.Worksheets.Add("Data");
            ws.Cells["A1"].Value = "Name";
            ws.Cells["A1"].Style.Font.Weight = ExcelFont.BoldWeight;
            ws.Cells["A1"].Style.FillPattern.SetSolid(Color.Yellow);
            ws.Cells["A2"].Value = 42.5;
            ws.Cells["A3"].Value = true;
            ws.Cells["A4"].Value = new System.DateTime(2024, 3, 1);
            ws.Cells["B2"].Formula = "=A2*2";
            ws.Cells["B3"].Value = "site";
            ws.Cells["B3"].Hyperlink.Location = "http://127.0.0.1/";
            ws.Cells["B3"].Hyperlink.IsExternal = true;
            ws.Cells.GetSubrange("C1", "D2").Merged = true;
            ws.Columns[0].Width = 4000;
            ws.Pictures.Add(Free.Png(40, 20), new AnchorCell(ws.Columns[2], ws.Rows[3], true), 40, 20, LengthUnit.Pixel);
            ws.HeadersFooters.DefaultPage.Footer.CenterSection.Content = "Page &P";

            var stream = new MemoryStream();
            wb.Save(stream, SaveOptions.XlsxDefault);
            stream.Position = 0;
            var back = ExcelFile.Load(stream, LoadOptions.XlsxDefault).Worksheets["Data"];

            Assert.Equal("Name", back.Cells["A1"].Value);
            Assert.Equal(ExcelFont.BoldWeight, back.Cells["A1"].Style.Font.Weight);
            Assert.Equal(Color.Yellow.ToArgb(), back.Cells["A1"].Style.FillPattern.PatternForegroundColor.ToArgb());
            Assert.Equal(42.5, back.Cells["A2"].Value);
            Assert.Equal(true, back.Cells["A3"].Value);
            Assert.Equal(new System.DateTime(2024, 3, 1), back.Cells["A4"].Value);
            Assert.Equal("=A2*2", back.Cells["B2"].Formula);
            Assert.Equal("http://127.0.0.1/", back.Cells["B3"].Hyperlink.Location);
            Assert.Equal("C1:D2", back.Cells["D2"].MergedRange.Name);
            Assert.Equal(4000, back.Columns[0].Width);
            Assert.Equal(3, back.Pictures.Single().Position.From.Row.Index);
            Assert.Equal("Page &P", back.HeadersFooters.DefaultPage.Footer.CenterSection.Content);
        }
    }
}

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.WinFormsUtilities;
using Xunit;

// WinForms needs a display: run under xvfb-run (test.sh starts an Xvfb).
public class ConverterTests
{
    static ConverterTests() { SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY"); }

    [Fact]
    public void ExportShowsValuesStylesWidthsMergedRangeAndPicture()
    {
        var ws = new ExcelFile().Worksheets.Add("S");
        ws.Cells["A1"].Value = "Title";
        ws.Cells.GetSubrange("A1:C1").Merged = true;
        ws.Cells["A1"].Style.Font.Weight = ExcelFont.BoldWeight;
        ws.Cells["A2"].Value = true;
        ws.Cells["B2"].Value = 1234.5;
        ws.Cells["B2"].Style.NumberFormat = "#,##0.00";
        ws.Cells["B2"].Style.FillPattern.SetSolid(Color.Red);
        ws.Cells["C2"].Value = "under the picture";
        ws.Columns[0].SetWidth(120, LengthUnit.Pixel);
        var png = new MemoryStream();
        using (var bitmap = new Bitmap(8, 8)) bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
        png.Position = 0;
        // The picture is in the last column: Mono's grid indexer inserts the image cell instead of replacing one.
        var column = ws.Columns[2]; var row = ws.Rows[1];
        ws.Pictures.Add(png, ExcelPictureFormat.Png, new AnchorCell(column, row, 0, 0), new AnchorCell(column, row, 9525 * 8, 9525 * 8));

        var grid = new DataGridView { AllowUserToAddRows = false };
        DataGridViewConverter.ExportToDataGridView(ws, grid, new ExportToDataGridViewOptions());

        Assert.Equal(new[] { 3, 2 }, new[] { grid.Columns.Count, grid.Rows.Count });
        Assert.Equal("Title", grid[0, 0].Value);
        Assert.True(grid[0, 0].Style.Font.Bold);
        Assert.Equal(119, grid.Columns[0].Width);
        Assert.Equal("1,234.50", grid[1, 1].FormattedValue);
        Assert.Equal(Color.Red.ToArgb(), grid[1, 1].Style.BackColor.ToArgb());
        Assert.IsType<DataGridViewCheckBoxCell>(grid[0, 1]);
        Assert.IsAssignableFrom<Image>(grid[2, 1].Value);
    }

    [Fact]
    public void ImportWritesValuesAndStylesThatSurviveXlsx()
    {
        var grid = new DataGridView { AllowUserToAddRows = false };
        grid.Columns.Add("Name", "Name");
        grid.Columns.Add("Amount", "Amount");
        grid.Columns[0].Width = 140;
        grid.Rows.Add("Alpha", 12.5);
        grid[0, 0].Style.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
        grid[0, 0].Style.BackColor = Color.Khaki;
        grid[1, 0].Style.Format = "0.00";

        var file = new ExcelFile();
        DataGridViewConverter.ImportFromDataGridView(file.Worksheets.Add("S"), grid, new ImportFromDataGridViewOptions { ColumnHeaders = true });
        var stream = new MemoryStream();
        file.Save(stream, SaveOptions.XlsxDefault);
        stream.Position = 0;
        var ws = ExcelFile.Load(stream, LoadOptions.XlsxDefault).Worksheets[0];

        Assert.Equal("Name", ws.Cells["A1"].Value);
        Assert.Equal("Alpha", ws.Cells["A2"].Value);
        Assert.Equal(12.5, ws.Cells["B2"].Value);
        Assert.Equal(ExcelFont.BoldWeight, ws.Cells["A2"].Style.Font.Weight);
        Assert.Equal(Color.Khaki.ToArgb(), ws.Cells["A2"].Style.FillPattern.PatternForegroundColor.ToArgb());
        Assert.Equal("0.00", ws.Cells["B2"].Style.NumberFormat);
        Assert.Equal(140, (int)Math.Round(ws.Columns[0].GetWidth(LengthUnit.Pixel)));
    }

    [Theory] // The header predicate picks the first matching row from the top or from the bottom.
    [InlineData(SearchingDirection.TopToBottom, "h1", 3)]
    [InlineData(SearchingDirection.BottomToTop, "h2", 1)]
    public void HeaderPredicateFindsHeaderRow(SearchingDirection direction, string header, int rows)
    {
        var ws = new ExcelFile().Worksheets.Add("S");
        string[] values = { "h1", "a", "h2", "b" };
        for (int i = 0; i < values.Length; i++)
            ws.Cells[i, 0].Value = values[i];

        var grid = new DataGridView { AllowUserToAddRows = false };
        DataGridViewConverter.ExportToDataGridView(ws, grid, new ExportToDataGridViewOptions
        {
            HeaderCellPredicate = c => ((string)c.Value).StartsWith("h"),
            HeaderRowSearchingDirection = direction,
        });

        Assert.Equal(header, grid.Columns[0].HeaderText);
        Assert.Equal(rows, grid.Rows.Count);
        Assert.Equal(values.Length, ws.Rows.Count);
    }

    [Fact] // Harmless mistake: a missing worksheet.
    public void MissingWorksheetIsRefused()
    {
        var e = Assert.Throws<ArgumentNullException>(() => DataGridViewConverter.ExportToDataGridView(null, new DataGridView(), new ExportToDataGridViewOptions()));
        Assert.Equal("worksheet", e.ParamName);
    }
}

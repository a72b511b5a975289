using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.WinFormsUtilities;

// A form whose DataGridView is filled from a workbook made here, and a grid read back into a worksheet
// and saved as XLSX. Usage: GridExample.exe [output folder]
static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        var outDir = args.Length > 0 ? args[0] : ".";
        Directory.CreateDirectory(outDir);
        SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");

        var grid = new DataGridView { Dock = DockStyle.Fill };
        var form = new Form { Text = "GridExample", ClientSize = new Size(620, 260) };
        form.Controls.Add(grid);
        int result = 1;
        form.Shown += (s, e) =>
        {
            try
            {
                // Worksheet to grid.
                var sheet = MakeWorkbook().Worksheets[0];
                DataGridViewConverter.ExportToDataGridView(sheet, grid, new ExportToDataGridViewOptions());
                Console.WriteLine("W1 grid: {0} columns, {1} rows", grid.Columns.Count, grid.Rows.Count);
                foreach (DataGridViewRow row in grid.Rows)
                {
                    Console.Write("  row {0}:", row.HeaderCell.Value);
                    foreach (DataGridViewCell cell in row.Cells)
                        Console.Write(" [{0}]", cell.Value is Image ? "picture" : cell.FormattedValue);
                    Console.WriteLine();
                }
                Console.WriteLine("  column widths: {0}, {1}, {2}; A3 font: {3}; C3 back colour: {4}",
                    grid.Columns[0].Width, grid.Columns[1].Width, grid.Columns[2].Width, grid[0, 2].Style.Font.Name + " " + grid[0, 2].Style.Font.Style, grid[2, 2].Style.BackColor.Name);
                grid.ClearSelection();
                form.Refresh();
                // The grid draws itself (Mono's form DrawToBitmap paints only the form's own background).
                using (var bitmap = new Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
                    bitmap.Save(Path.Combine(outDir, "grid.png"), System.Drawing.Imaging.ImageFormat.Png);
                }
                Console.WriteLine("  screenshot: " + Path.Combine(outDir, "grid.png"));

                // Grid to worksheet, saved as XLSX and read back.
                var input = MakeGrid();
                form.Controls.Add(input);
                var file = new ExcelFile();
                var imported = file.Worksheets.Add("Imported");
                DataGridViewConverter.ImportFromDataGridView(imported, input, new ImportFromDataGridViewOptions { ColumnHeaders = true });
                var path = Path.Combine(outDir, "imported.xlsx");
                file.Save(path);
                var back = ExcelFile.Load(path).Worksheets[0];
                Console.WriteLine("W2 saved {0}; read back:", path);
                foreach (var cell in back.GetUsedCellRange(true))
                    Console.WriteLine("  {0} = {1} ({2}; bold {3}; fill {4}; font colour {5}; format '{6}'; align {7})", cell.Name, cell.Value, cell.Value?.GetType().Name,
                        cell.Style.Font.Weight >= 700, cell.Style.FillPattern.PatternStyle == FillPatternStyle.Solid ? cell.Style.FillPattern.PatternForegroundColor.Name : "none",
                        cell.Style.Font.Color.Name, cell.Style.NumberFormat, cell.Style.HorizontalAlignment);
                Console.WriteLine("  column A width {0} px", (int)back.Columns[0].GetWidth(LengthUnit.Pixel));
                result = 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            form.Close();
        };
        Application.Run(form);
        return result;
    }

    // A small price list: a merged, styled title, number formats, a hatched cell, column widths and a picture.
    static ExcelFile MakeWorkbook()
    {
        var file = new ExcelFile();
        var ws = file.Worksheets.Add("Prices");
        ws.Cells["A1"].Value = "Price list";
        ws.Cells.GetSubrange("A1:D1").Merged = true;
        var title = ws.Cells["A1"].Style;
        title.Font.Weight = ExcelFont.BoldWeight;
        title.Font.Size = 14 * 20;
        title.HorizontalAlignment = HorizontalAlignmentStyle.Center;
        title.FillPattern.SetSolid(Color.LightSteelBlue);

        string[] header = { "Item", "Price", "In stock", "Photo" };
        for (int c = 0; c < header.Length; c++)
        {
            ws.Cells[1, c].Value = header[c];
            ws.Cells[1, c].Style.Font.Italic = true;
        }
        object[,] data = { { "Apples", 1.5, true }, { "Pears", 2.25, false }, { "Plums", 1234.5, true } };
        for (int r = 0; r < 3; r++)
            for (int c = 0; c < 3; c++)
            {
                ws.Cells[2 + r, c].Value = data[r, c];
                if (c == 1)
                    ws.Cells[2 + r, c].Style.NumberFormat = "#,##0.00";
            }
        ws.Cells["A3"].Style.Font.Color = Color.DarkRed;
        ws.Cells["A3"].Style.Font.Weight = ExcelFont.BoldWeight;
        ws.Cells["B3"].Style.FillPattern.SetPattern(FillPatternStyle.DiagonalStripe, Color.Orange, Color.LightYellow);
        ws.Cells["C3"].Style.FillPattern.SetSolid(Color.PaleGreen);
        ws.Columns[0].SetWidth(120, LengthUnit.Pixel);
        ws.Columns[1].SetWidth(90, LengthUnit.Pixel);
        ws.Columns[3].SetWidth(80, LengthUnit.Pixel);
        ws.Rows[0].SetHeight(28, LengthUnit.Pixel);
        ws.Rows[2].SetHeight(40, LengthUnit.Pixel);

        // The picture sits inside D3 (both anchors in that cell), so the grid can show it in that cell.
        var png = new MemoryStream();
        using (var bitmap = new Bitmap(48, 32))
        using (var g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);
            g.FillEllipse(Brushes.Crimson, 4, 4, 24, 24);
            g.FillRectangle(Brushes.SeaGreen, 26, 8, 18, 18);
            bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
        }
        png.Position = 0;
        var col = ws.Columns[3];
        var row = ws.Rows[2];
        ws.Pictures.Add(png, ExcelPictureFormat.Png, new AnchorCell(col, row, 9525 * 4, 9525 * 2), new AnchorCell(col, row, col.ExtentEmuVisible - 9525 * 4, row.ExtentEmuVisible - 9525 * 2));
        return file;
    }

    // A grid built by hand, as a user would see it: values of several types and cell styles.
    static DataGridView MakeGrid()
    {
        var grid = new DataGridView { Visible = false, AllowUserToAddRows = false };
        grid.Columns.Add("Name", "Name");
        grid.Columns.Add("Amount", "Amount");
        grid.Columns.Add("Done", "Done");
        grid.Columns[0].Width = 140;
        grid.Rows.Add("Alpha", 12.5, true);
        grid.Rows.Add("Beta", 7, false);
        var name = grid[0, 0].Style;
        name.Font = new Font("DejaVu Sans", 10, FontStyle.Bold);
        name.ForeColor = Color.Navy;
        name.BackColor = Color.Khaki;
        var amount = grid[1, 0].Style;
        amount.Format = "0.00";
        amount.Alignment = DataGridViewContentAlignment.MiddleRight;
        return grid;
    }
}

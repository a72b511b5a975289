using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Spreadsheet
{
    /// <summary>A cell corner plus offsets (EMU) into that cell; drawings are anchored with it.</summary>
    public sealed class AnchorCell
    {
        public AnchorCell(ExcelColumn column, ExcelRow row, bool keepPositionAndSize) : this(column, row, 0, 0) { }

        public AnchorCell(ExcelColumn column, ExcelRow row, long columnOffset, long rowOffset)
        {
            Column = column ?? throw new ArgumentNullException(nameof(column));
            Row = row ?? throw new ArgumentNullException(nameof(row));
            ColumnOffset = columnOffset;
            RowOffset = rowOffset;
        }

        public ExcelColumn Column { get; set; }
        public ExcelRow Row { get; set; }
        /// <summary>Offset from the cell's left edge, in EMU.</summary>
        public long ColumnOffset { get; set; }
        /// <summary>Offset from the cell's top edge, in EMU.</summary>
        public long RowOffset { get; set; }

        /// <summary>The anchor reached by moving <paramref name="widthEmu"/> right and <paramref name="heightEmu"/> down over the sheet's column widths and row heights.</summary>
        internal AnchorCell Offset(long widthEmu, long heightEmu)
        {
            var ws = Column.Worksheet;
            int c = Column.Index; long x = ColumnOffset + widthEmu;
            while (x > ws.Columns[c].ExtentEmuVisible && ws.Columns[c].ExtentEmuVisible > 0 || ws.Columns[c].Hidden)
            {
                x -= ws.Columns[c].ExtentEmuVisible;
                c++;
            }
            int r = Row.Index; long y = RowOffset + heightEmu;
            while (y > ws.Rows[r].ExtentEmuVisible && ws.Rows[r].ExtentEmuVisible > 0 || ws.Rows[r].Hidden)
            {
                y -= ws.Rows[r].ExtentEmuVisible;
                r++;
            }
            return new AnchorCell(ws.Columns[c], ws.Rows[r], x, y);
        }
    }

    /// <summary>Where a drawing stands: its top-left anchor and its size (two-cell anchors keep the bottom-right one).</summary>
    public sealed class ExcelDrawingPosition
    {
        private readonly AnchorCell to;

        internal ExcelDrawingPosition(AnchorCell from, long widthEmu, long heightEmu) { From = from; WidthEmu = widthEmu; HeightEmu = heightEmu; }

        internal ExcelDrawingPosition(AnchorCell from, AnchorCell to) { From = from; this.to = to; }

        public AnchorCell From { get; }

        public AnchorCell To => to ?? From.Offset(WidthEmu, HeightEmu);

        internal long WidthEmu { get; }
        internal long HeightEmu { get; }

        internal bool IsTwoCell => to != null;

        /// <summary>How the drawing follows the cells under it (two-cell anchors move and size with them).</summary>
        public PositioningMode Mode { get; set; } = PositioningMode.MoveAndSize;

        public double Width => to == null ? LengthUnitConverter.Convert(WidthEmu, LengthUnit.Emu, LengthUnit.Pixel) : double.NaN;
        public double Height => to == null ? LengthUnitConverter.Convert(HeightEmu, LengthUnit.Emu, LengthUnit.Pixel) : double.NaN;
    }

    public sealed class ExcelPicture
    {
        internal ExcelPicture(string name, MemoryStream stream, ExcelPictureFormat format, ExcelDrawingPosition position)
        {
            Name = name;
            PictureStream = stream;
            PictureFormat = format;
            Position = position;
        }

        public string Name { get; set; }
        public MemoryStream PictureStream { get; }
        public ExcelPictureFormat PictureFormat { get; }
        public ExcelDrawingPosition Position { get; private set; }

        internal MemoryStream ImageStream => PictureStream;

        internal PositioningMode Positioning => Position.Mode;

        internal AnchorCell TopLeftCell => Position.From;

        internal AnchorCell BottomRightCell => Position.IsTwoCell ? Position.To : null;

        /// <summary>Fixes the bottom-right anchor from the picture's size, making it a two-cell anchor.</summary>
        internal void SetAnchorFromRectangle()
        {
            var mode = Position.Mode;
            Position = new ExcelDrawingPosition(Position.From, Position.To) { Mode = mode };
        }

        internal static ExcelPictureFormat GetExcelPictureFormatFromFileName(string fileName) => ExcelPictureCollection.FormatFromPath(fileName);

        /// <summary>
        /// Walks rows or columns from <paramref name="startIndex"/> (at <paramref name="startOffset"/> EMU into it) over
        /// <paramref name="extent"/> EMU; gives the item where it ends and the offset there. Item sizes are in their own
        /// units (twips, 1/256 character) times <paramref name="emuPerUnit"/>.
        /// </summary>
        internal static void GetAnchorPart(ExcelRowColumnCollectionBase items, int startIndex, long startOffset, long extent, double emuPerUnit, out int index, out double offset)
        {
            index = startIndex;
            offset = startOffset + extent;
            while (true)
            {
                var item = items.GetItem(index);
                double size = item.Hidden ? 0 : (item is ExcelRow row ? row.Height : ((ExcelColumn)item).Width) * emuPerUnit;
                if (offset <= size || index >= (item is ExcelRow ? ExcelRowCollection.MaxCount : ExcelColumnCollection.MaxCount) - 1)
                    return;
                offset -= size;
                index++;
            }
        }

        public System.Drawing.Image ToImage() => System.Drawing.Image.FromStream(new MemoryStream(PictureStream.ToArray()));
    }

    public sealed class ExcelPictureCollection : IEnumerable<ExcelPicture>
    {
        private readonly List<ExcelPicture> pictures = new List<ExcelPicture>();
        private readonly ExcelWorksheet worksheet;

        internal ExcelPictureCollection(ExcelWorksheet worksheet) { this.worksheet = worksheet; }

        public int Count => pictures.Count;

        public ExcelPicture this[int index] => pictures[index];

        /// <summary>Adds a picture file at the anchor with the given size.</summary>
        public ExcelPicture Add(string imagePath, AnchorCell topLeftCell, double width, double height, LengthUnit unit)
        {
            using (var file = File.OpenRead(imagePath))
                return Add(file, FormatFromPath(imagePath), topLeftCell, width, height, unit);
        }

        public ExcelPicture Add(Stream imageStream, ExcelPictureFormat imageFormat, AnchorCell topLeftCell, double width, double height, LengthUnit unit) =>
            Add(imageStream, imageFormat, new ExcelDrawingPosition(topLeftCell,
                (long)LengthUnitConverter.Convert(width, unit, LengthUnit.Emu), (long)LengthUnitConverter.Convert(height, unit, LengthUnit.Emu)));

        /// <summary>Adds a picture stretched between two anchors.</summary>
        public ExcelPicture Add(Stream imageStream, ExcelPictureFormat imageFormat, AnchorCell topLeftCell, AnchorCell bottomRightCell) =>
            Add(imageStream, imageFormat, new ExcelDrawingPosition(topLeftCell, bottomRightCell));

        /// <summary>The readers' form: a picture between two anchors with its positioning mode.</summary>
        internal ExcelPicture Add(Stream imageStream, PositioningMode positioning, AnchorCell topLeftCell, AnchorCell bottomRightCell, ExcelPictureFormat imageFormat) =>
            Add(imageStream, imageFormat, new ExcelDrawingPosition(topLeftCell, bottomRightCell) { Mode = positioning });

        internal ExcelPicture Add(Stream imageStream, ExcelPictureFormat imageFormat, ExcelDrawingPosition position)
        {
            var data = new MemoryStream();
            if (imageStream.CanSeek)
                imageStream.Seek(0, SeekOrigin.Begin);
            imageStream.CopyTo(data);
            var picture = new ExcelPicture("Picture " + (pictures.Count + 1), data, imageFormat, position);
            pictures.Add(picture);
            return picture;
        }

        internal static ExcelPictureFormat FormatFromPath(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return ExcelPictureFormat.Png;
                case ".jpg": case ".jpeg": return ExcelPictureFormat.Jpeg;
                case ".gif": return ExcelPictureFormat.Gif;
                case ".bmp": return ExcelPictureFormat.Bmp;
                case ".tif": case ".tiff": return ExcelPictureFormat.Tiff;
                case ".emf": return ExcelPictureFormat.Emf;
                case ".wmf": return ExcelPictureFormat.Wmf;
                case ".ico": return ExcelPictureFormat.Ico;
                case ".svg": return ExcelPictureFormat.Svg;
                default: throw new ArgumentException("Unsupported picture format: " + path, nameof(path));
            }
        }

        public IEnumerator<ExcelPicture> GetEnumerator() => pictures.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class SpreadsheetHyperlink
    {
        /// <summary>Target: a URL or path when external, else a cell reference in the workbook.</summary>
        public string Location { get; set; }
        public bool IsExternal { get; set; }
        public string ToolTip { get; set; } = string.Empty;
        public bool Exists => !string.IsNullOrEmpty(Location);

        /// <summary>The cell the writer found the link in.</summary>
        internal int Row, Column;

        internal SpreadsheetHyperlink Clone() => (SpreadsheetHyperlink)MemberwiseClone();
    }

    public sealed class ExcelComment
    {
        /// <summary>The note box that holds the comment's text, author and visibility.</summary>
        internal CommentShape Shape { get; private set; } = new CommentShape();

        internal ExcelWorksheet Ws { get; set; }

        public string Text { get => Shape.Text; set => Shape.Text = value; }
        public string Author { get => Shape.Author; set => Shape.Author = value ?? string.Empty; }
        public bool IsVisible { get => Shape.IsVisible; set => Shape.IsVisible = value; }
        public bool Exists => !string.IsNullOrEmpty(Text);

        internal ExcelComment Clone()
        {
            var copy = (ExcelComment)MemberwiseClone();
            copy.Shape = new CommentShape { Text = Text, Author = Author, IsVisible = IsVisible };
            return copy;
        }
    }

    public sealed class HeaderFooterSection
    {
        /// <summary>Section text with Excel's header/footer codes (&amp;P, &amp;D, ...).</summary>
        public string Content { get; set; }
    }

    public sealed class HeaderFooterPage
    {
        public HeaderFooterSection LeftSection { get; } = new HeaderFooterSection();
        public HeaderFooterSection CenterSection { get; } = new HeaderFooterSection();
        public HeaderFooterSection RightSection { get; } = new HeaderFooterSection();

        internal bool HasContent => !string.IsNullOrEmpty(LeftSection.Content) || !string.IsNullOrEmpty(CenterSection.Content) || !string.IsNullOrEmpty(RightSection.Content);

        /// <summary>The OOXML form "&amp;L...&amp;C...&amp;R...".</summary>
        internal string ToCode() => !HasContent ? null :
            (string.IsNullOrEmpty(LeftSection.Content) ? "" : "&L" + LeftSection.Content) +
            (string.IsNullOrEmpty(CenterSection.Content) ? "" : "&C" + CenterSection.Content) +
            (string.IsNullOrEmpty(RightSection.Content) ? "" : "&R" + RightSection.Content);

        internal void FromCode(string code)
        {
            LeftSection.Content = CenterSection.Content = RightSection.Content = null;
            HeaderFooterSection current = CenterSection;
            var text = new System.Text.StringBuilder();
            void Flush() { if (text.Length > 0) current.Content = (current.Content ?? "") + text; text.Clear(); }
            for (int i = 0; i < (code ?? "").Length; i++)
            {
                if (code[i] == '&' && i + 1 < code.Length && "LCR".IndexOf(code[i + 1]) >= 0)
                {
                    Flush();
                    current = code[i + 1] == 'L' ? LeftSection : code[i + 1] == 'C' ? CenterSection : RightSection;
                    i++;
                }
                else
                    text.Append(code[i]);
            }
            Flush();
        }
    }

    public sealed class HeaderFooterPageContent
    {
        public HeaderFooterPage Header { get; } = new HeaderFooterPage();
        public HeaderFooterPage Footer { get; } = new HeaderFooterPage();
        internal bool HasContent => Header.HasContent || Footer.HasContent;
    }

    public sealed class SheetHeaderFooter
    {
        public HeaderFooterPageContent DefaultPage { get; } = new HeaderFooterPageContent();
        public HeaderFooterPageContent FirstPage { get; } = new HeaderFooterPageContent();
        public HeaderFooterPageContent EvenPage { get; } = new HeaderFooterPageContent();
        public bool DifferentFirst { get; set; }
        public bool DifferentOddEven { get; set; }
        public bool AlignWithMargins { get; set; } = true;
        public bool ScaleWithDoc { get; set; } = true;
        internal bool HasContent => DefaultPage.HasContent || FirstPage.HasContent || EvenPage.HasContent;

        // The OOXML header/footer texts ("&L..&C..&R.."), null when empty.
        internal string Header { get => DefaultPage.Header.ToCode(); set => DefaultPage.Header.FromCode(value); }
        internal string Footer { get => DefaultPage.Footer.ToCode(); set => DefaultPage.Footer.FromCode(value); }
        internal string FirstHeader { get => FirstPage.Header.ToCode(); set => FirstPage.Header.FromCode(value); }
        internal string FirstFooter { get => FirstPage.Footer.ToCode(); set => FirstPage.Footer.FromCode(value); }
        internal string EvenHeader { get => EvenPage.Header.ToCode(); set => EvenPage.Header.FromCode(value); }
        internal string EvenFooter { get => EvenPage.Footer.ToCode(); set => EvenPage.Footer.FromCode(value); }
    }
}

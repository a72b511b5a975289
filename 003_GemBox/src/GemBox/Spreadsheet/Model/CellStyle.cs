using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace GemBox.Spreadsheet
{
    public enum HorizontalAlignmentStyle { General, Left, Center, Right, Fill, Justify, CenterAcross, Distributed }

    public enum LineStyle { None, Thin, Medium, Dashed, Dotted, Thick, Double, Hair, MediumDashed, DashDot, MediumDashDot, DashDotDot, MediumDashDotDot, SlantDashDot }

    /// <summary>
    /// Formatting of a cell: font, fill, borders, alignment, number format and protection. The values live
    /// in its <see cref="Element"/> (CellStyleData), which the XLSX reader and writer work on.
    /// </summary>
    public sealed class CellStyle
    {
        public CellStyle() : this(new CellStyleData(null, false, "Calibri", 220)) { }

        internal CellStyle(ExcelFile file) : this(new CellStyleData(file.CellStyleCache, false, file.DefaultFontName, file.DefaultFontSize)) { }

        private CellStyle(CellStyleData element)
        {
            Element = element;
            Font = new ExcelFont(this);
            FillPattern = new ExcelFillPattern(this);
        }

        internal CellStyleData Element { get; }

        /// <summary>Which groups of values a read style set explicitly.</summary>
        internal CellStyleData.Properties UseFlags { get; set; }

        /// <summary>Name of a named (workbook) style; null for a cell's own style.</summary>
        public string Name { get; internal set; }

        public ExcelFont Font { get; }
        public ExcelFillPattern FillPattern { get; }

        public HorizontalAlignmentStyle HorizontalAlignment { get => Element.HorizontalAlignment; set => Element.HorizontalAlignment = value; }
        public VerticalAlignmentStyle VerticalAlignment { get => Element.VerticalAlignment; set => Element.VerticalAlignment = value; }
        public bool WrapText { get => Element.WrapText; set => Element.WrapText = value; }
        public bool ShrinkToFit { get => Element.ShrinkToFit; set => Element.ShrinkToFit = value; }
        public int Indent { get => Element.Indent; set => Element.Indent = value; }
        /// <summary>Text rotation in degrees; 255 stacks the characters vertically.</summary>
        public int Rotation { get => Element.Rotation; set => Element.Rotation = value; }
        public bool IsTextVertical { get => Rotation == 255; set => Rotation = value ? 255 : 0; }
        public bool Locked { get => Element.Locked; set => Element.Locked = value; }
        public bool FormulaHidden { get => Element.FormulaHidden; set => Element.FormulaHidden = value; }

        /// <summary>Excel number format code; "General" when empty.</summary>
        public string NumberFormat { get => Element.NumberFormat; set => Element.NumberFormat = value ?? string.Empty; }

        /// <summary>The number format as written for the current culture.</summary>
        public string CurrentCultureNumberFormat => string.IsNullOrEmpty(NumberFormat) || NumberFormat == "General" ? string.Empty : NumberFormat;

        public bool IsDefault => Element.Equals(new CellStyleData(null, false, Element.FontData.Name, Element.FontData.Size)) && Element.FontData.Name == "Calibri" && Element.FontData.Size == 220;

        internal CellStyle Clone() => new CellStyle(Element.Clone()) { UseFlags = UseFlags };

        /// <summary>
        /// The style a cell is written with: its own, else its column's, else its row's; a date without a
        /// number format gets a date format so that it reads back as a date.
        /// </summary>
        internal static CellStyle CalculateFinalCellStyle(ExcelWorksheet ws, int row, int column, MergedCellRange mergedCell, object value, CellStyle cellStyle)
        {
            if (cellStyle == null)
            {
                var col = ws.Columns.TryGet(column);
                var r = ws.Rows.TryGet(row);
                if (col != null && !col.IsStyleDefault)
                    cellStyle = col.Style;
                else if (r != null && !r.IsStyleDefault)
                    cellStyle = r.Style;
            }
            if (value is DateTime date && (cellStyle == null || cellStyle.NumberFormat.Length == 0))
            {
                cellStyle = cellStyle?.Clone() ?? new CellStyle(ws.Parent);
                cellStyle.NumberFormat = date.TimeOfDay == TimeSpan.Zero ? "yyyy-mm-dd" : "yyyy-mm-dd hh:mm:ss";
            }
            return cellStyle;
        }

        /// <summary>A number read from a cell becomes a DateTime when the cell's number format shows a date or time.</summary>
        internal static object DetectConvertDateTime(object value, CellStyle cellStyle, bool use1904DateSystem)
        {
            if (!(value is double || value is int) || cellStyle == null || !IsDateTimeFormat(cellStyle.NumberFormat))
                return value;
            var number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (number < 0 || number > 2958465)
                return value;
            return DateTime.FromOADate(number + (use1904DateSystem ? 1462 : 0));
        }

        private static bool IsDateTimeFormat(string format)
        {
            if (string.IsNullOrEmpty(format))
                return false;
            var plain = System.Text.RegularExpressions.Regex.Replace(format, "\"[^\"]*\"|\\[[^\\]]*\\]|\\\\.", "");
            return plain.IndexOfAny(new[] { 'y', 'Y', 'd', 'D', 'h', 'H', 's', 'S' }) >= 0;
        }

        /// <summary>Turns an Excel number format into a .NET custom format (sections and literals carry over; color tags are dropped).</summary>
        internal static string ToNetFormat(string format)
        {
            var f = System.Text.RegularExpressions.Regex.Replace(format, @"\[[^\]]*\]", "");
            return f.Replace("AM/PM", "tt").Replace("\\", "");
        }
    }

    public sealed class ExcelFont
    {
        public const int NormalWeight = 400;
        public const int BoldWeight = 700;

        private readonly CellStyle style;

        internal ExcelFont(CellStyle style) { this.style = style; }

        private ExcelFontData Data => style.Element.FontData;

        public string Name { get => Data.Name; set => Data.Name = value; }
        /// <summary>Size in twips (1/20 point).</summary>
        public int Size { get => Data.Size; set => Data.Size = value; }
        public int Weight { get => Data.Weight; set => Data.Weight = value; }
        public bool Italic { get => Data.Italic; set => Data.Italic = value; }
        public bool Strikeout { get => Data.Strikeout; set => Data.Strikeout = value; }
        public UnderlineStyle UnderlineStyle { get => Data.UnderlineStyle; set => Data.UnderlineStyle = value; }
        public ScriptPosition ScriptPosition { get => Data.ScriptPosition; set => Data.ScriptPosition = value; }
        public Color Color { get => Data.Color; set => Data.Color = value; }
    }

    public sealed class ExcelFillPattern
    {
        private readonly CellStyle style;

        internal ExcelFillPattern(CellStyle style) { this.style = style; }

        public FillPatternStyle PatternStyle { get => style.Element.PatternStyle; set => style.Element.PatternStyle = value; }
        public Color PatternForegroundColor { get => style.Element.PatternForegroundColor; set => style.Element.PatternForegroundColor = value; }
        public Color PatternBackgroundColor { get => style.Element.PatternBackgroundColor; set => style.Element.PatternBackgroundColor = value; }

        public void SetSolid(Color color) => SetPattern(FillPatternStyle.Solid, color, Color.White);

        public void SetPattern(FillPatternStyle patternStyle, Color foregroundColor, Color backgroundColor)
        {
            PatternStyle = patternStyle;
            PatternForegroundColor = foregroundColor;
            PatternBackgroundColor = backgroundColor;
        }
    }

    /// <summary>The flag of one border in CellStyleData.BordersUsed, as the XLSX reader and writer set and test it.</summary>
    internal static class CellBorder
    {
        internal static MultipleBorders MultipleFromIndividualBorder(IndividualBorder border) => (MultipleBorders)(1 << (int)border);
    }

    /// <summary>Named workbook styles; Normal and Hyperlink are always present.</summary>
    public sealed class CellStyleCollection : IEnumerable<CellStyle>
    {
        private readonly List<CellStyle> styles = new List<CellStyle>();

        internal CellStyleCollection()
        {
            styles.Add(new CellStyle { Name = "Normal" });
            var hyperlink = new CellStyle { Name = "Hyperlink" };
            hyperlink.Font.Color = Color.FromArgb(0x05, 0x63, 0xC1);
            hyperlink.Font.UnderlineStyle = UnderlineStyle.Single;
            styles.Add(hyperlink);
        }

        public CellStyle Normal => this["Normal"];

        public CellStyle this[BuiltInCellStyleName name] => this[GetName(name)] ?? Add(GetName(name));

        public CellStyle this[string name] => styles.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        public int Count => styles.Count;

        public CellStyle Add(string name)
        {
            var style = Normal.Clone();
            style.Name = name;
            styles.Add(style);
            return style;
        }

        private static string GetName(BuiltInCellStyleName name)
        {
            var field = typeof(BuiltInCellStyleName).GetField(name.ToString());
            var description = (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
            return description?.Description ?? name.ToString();
        }

        public IEnumerator<CellStyle> GetEnumerator() => styles.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

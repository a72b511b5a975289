using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GemBox.Spreadsheet
{
    /// <summary>The values of a cell style, as the XLSX reader and writer exchange them.</summary>
    internal sealed class CellStyleData
    {
        [Flags]
        internal enum Properties
        {
            None = 0,
            NumberFormat = 1,
            FontRelated = 2,
            PatternRelated = 4,
            BordersRelated = 8,
            AlignmentRelated = 16,
            ProtectionRelated = 32,
        }

        public ExcelFontData FontData;
        public FillPatternStyle PatternStyle;
        public Color PatternForegroundColor = Color.Black;
        public Color PatternBackgroundColor = Color.White;
        public Color[] BorderColor = { Color.Black, Color.Black, Color.Black, Color.Black, Color.Black };
        public LineStyle[] BorderStyle = new LineStyle[5];
        public MultipleBorders BordersUsed;
        public string NumberFormat = string.Empty;
        public HorizontalAlignmentStyle HorizontalAlignment;
        public VerticalAlignmentStyle VerticalAlignment = VerticalAlignmentStyle.Bottom;
        public int Indent;
        public int Rotation;
        public bool WrapText;
        public bool ShrinkToFit;
        public bool Locked = true;
        public bool FormulaHidden;

        /// <summary>Table indexes of this style while a reader or writer works on it; null otherwise.</summary>
        public CellStyleDataIndexes Indexes;

        public CellStyleData(CellStyleCache cache, bool isNamed, string fontName, int fontSize)
        {
            FontData = new ExcelFontData(fontName, fontSize);
        }

        public CellStyleData Clone()
        {
            var copy = (CellStyleData)MemberwiseClone();
            copy.FontData = FontData.Clone();
            copy.BorderColor = (Color[])BorderColor.Clone();
            copy.BorderStyle = (LineStyle[])BorderStyle.Clone();
            copy.Indexes = null;
            return copy;
        }

        public static int GetBordersHashCode(Color[] borderColor, LineStyle[] borderStyle, MultipleBorders bordersUsed)
        {
            int hash = (int)bordersUsed;
            for (int i = 0; i < borderStyle.Length; i++)
                hash = hash * 31 + (int)borderStyle[i] * 7 + borderColor[i].ToArgb();
            return hash;
        }

        public static bool AreBordersEqual(Color[] color1, LineStyle[] style1, MultipleBorders used1, Color[] color2, LineStyle[] style2, MultipleBorders used2) =>
            used1 == used2 && style1.SequenceEqual(style2) && color1.Select(c => c.ToArgb()).SequenceEqual(color2.Select(c => c.ToArgb()));

        public override bool Equals(object obj) =>
            obj is CellStyleData o && FontData.Equals(o.FontData) && PatternStyle == o.PatternStyle &&
            PatternForegroundColor.ToArgb() == o.PatternForegroundColor.ToArgb() && PatternBackgroundColor.ToArgb() == o.PatternBackgroundColor.ToArgb() &&
            AreBordersEqual(BorderColor, BorderStyle, BordersUsed, o.BorderColor, o.BorderStyle, o.BordersUsed) && NumberFormat == o.NumberFormat &&
            HorizontalAlignment == o.HorizontalAlignment && VerticalAlignment == o.VerticalAlignment && Indent == o.Indent && Rotation == o.Rotation &&
            WrapText == o.WrapText && ShrinkToFit == o.ShrinkToFit && Locked == o.Locked && FormulaHidden == o.FormulaHidden;

        public override int GetHashCode() => FontData.GetHashCode() ^ (int)PatternStyle ^ NumberFormat.GetHashCode() ^ GetBordersHashCode(BorderColor, BorderStyle, BordersUsed);
    }

    internal sealed class CellStyleDataIndexes
    {
        public int CellStyleIndex = -1;
        public int NumberFormatIndex = -1;
        public int FontIndex = -1;
        public int FillPatternIndex = -1;
        public int BordersIndex = -1;
    }

    /// <summary>
    /// Shared-style queue of a workbook. Each cell of this model owns its style, so nothing waits in the
    /// queue; readers and writers still empty it when they finish.
    /// </summary>
    internal sealed class CellStyleCache
    {
        private readonly List<CellStyleData> addQueue = new List<CellStyleData>();

        public void EmptyAddQueue() => addQueue.Clear();
    }

    internal sealed class ExcelFontData
    {
        public string Name;
        public int Size;
        public int Weight = ExcelFont.NormalWeight;
        public bool Italic;
        public bool Strikeout;
        public UnderlineStyle UnderlineStyle;
        public ScriptPosition ScriptPosition;
        public Color Color = Color.Black;
        public int ColorIndex = -1;

        public ExcelFontData(string name, int size)
        {
            Name = name;
            Size = size;
        }

        public ExcelFontData Clone() => (ExcelFontData)MemberwiseClone();

        public override bool Equals(object obj) =>
            obj is ExcelFontData o && Name == o.Name && Size == o.Size && Weight == o.Weight && Italic == o.Italic && Strikeout == o.Strikeout &&
            UnderlineStyle == o.UnderlineStyle && ScriptPosition == o.ScriptPosition && Color.ToArgb() == o.Color.ToArgb();

        public override int GetHashCode() => (Name ?? "").GetHashCode() ^ Size ^ Weight ^ Color.ToArgb();
    }

    internal sealed class FillPatternData
    {
        public FillPatternStyle PatternStyle;
        public Color PatternForegroundColor = Color.Black;
        public int PatternForegroundColorIndex = -1;
        public Color PatternBackgroundColor = Color.White;
        public int PatternBackgroundColorIndex = -1;

        public FillPatternData() { }

        public FillPatternData(FillPatternStyle patternStyle, Color foregroundColor, Color backgroundColor)
        {
            PatternStyle = patternStyle;
            PatternForegroundColor = foregroundColor;
            PatternBackgroundColor = backgroundColor;
        }

        public override bool Equals(object obj) =>
            obj is FillPatternData o && PatternStyle == o.PatternStyle &&
            (PatternStyle == FillPatternStyle.None || PatternForegroundColor.ToArgb() == o.PatternForegroundColor.ToArgb() && PatternBackgroundColor.ToArgb() == o.PatternBackgroundColor.ToArgb());

        public override int GetHashCode() => (int)PatternStyle;
    }

    /// <summary>A list whose Add gives back the index of an equal item already in it (style and string tables).</summary>
    internal class IndexedHashCollection : IEnumerable
    {
        private readonly ArrayList items = new ArrayList();
        private readonly Hashtable indexes = new Hashtable();

        public int Count => items.Count;

        public object this[int index]
        {
            get => items[index];
            set
            {
                if (items[index] != null && indexes[items[index]] is int old && old == index)
                    indexes.Remove(items[index]);
                items[index] = value;
                if (value != null && !indexes.ContainsKey(value))
                    indexes[value] = index;
            }
        }

        public int Add(object item)
        {
            if (indexes[item] is int index)
                return index;
            return AddInternal(item);
        }

        protected int AddInternal(object item)
        {
            int index = items.Add(item);
            if (!indexes.ContainsKey(item))
                indexes[item] = index;
            return index;
        }

        /// <summary>Adds an item that Add never matches (a placeholder slot).</summary>
        protected int AddArrayOnly(object item) => items.Add(item);

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>OOXML patternType names, in <see cref="FillPatternStyle"/> order.</summary>
    internal enum XlsxFillStyle
    {
        none = 0, solid = 1, mediumGray = 2, darkGray = 3, lightGray = 4, darkHorizontal = 5, darkVertical = 6, darkDown = 7, darkUp = 8,
        darkGrid = 9, darkTrellis = 10, lightHorizontal = 11, lightVertical = 12, lightDown = 13, lightUp = 14, lightGrid = 15, lightTrellis = 16,
        gray125 = 17, gray0625 = 18,
    }

    /// <summary>Palette and date helpers shared with the binary (XLS) format.</summary>
    internal static class XLSFileReader
    {
        /// <summary>The 64 entries of the default indexed-colour palette (8 base colours, 56 palette colours).</summary>
        public static void LoadDefaultPalette(ref Color[] colors)
        {
            int[] rgb =
            {
                0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
                0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
                0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
                0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
                0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
                0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
                0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
                0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
            };
            colors = rgb.Select(c => Color.FromArgb(255, (c >> 16) & 0xFF, (c >> 8) & 0xFF, c & 0xFF)).ToArray();
        }
    }

    internal static class XLSFileWriter
    {
        /// <summary>The serial number Excel stores for a date (days since 1899-12-30, or since 1904-01-01).</summary>
        public static double GetEncodedDateTime(DateTime dateTime, bool use1904DateSystem) =>
            dateTime.ToOADate() - (use1904DateSystem ? 1462 : 0);
    }

    public class SpreadsheetException : Exception
    {
        public SpreadsheetException(string message) : base(message) { }
        public SpreadsheetException(string message, Exception innerException) : base(message, innerException) { }
    }
}

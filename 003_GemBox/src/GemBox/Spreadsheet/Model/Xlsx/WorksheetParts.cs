using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelPrintOptions
    {
        public bool HorizontalCentered { get; set; }
        public bool VerticalCentered { get; set; }
        public bool PrintGridlines { get; set; }
        public bool PrintHeadings { get; set; }
        public bool PrintBlackWhite { get; set; }
        public bool DraftQuality { get; set; }
        public bool UseStartPageNumber { get; set; }
        public bool Portrait { get; set; } = true;
        public bool PrintCellNotes { get; set; }
        public bool PrintNotesSheetEnd { get; set; }
        public bool PrintPagesInRows { get; set; }
        public bool FitToPage { get; set; }
        public int AutomaticPageBreakScalingFactor { get; set; } = 100;
        public int PaperSize { get; set; } = 1;
        public int StartPageNumber { get; set; } = 1;
        public int PrintResolution { get; set; } = 600;
        public int VerticalPrintResolution { get; set; } = 600;
        public int NumberOfCopies { get; set; } = 1;
        internal ushort fitWorksheetWidthToPages = 1;
        internal ushort fitWorksheetHeightToPages = 1;
        public int FitWorksheetWidthToPages { get => fitWorksheetWidthToPages; set => fitWorksheetWidthToPages = (ushort)value; }
        public int FitWorksheetHeightToPages { get => fitWorksheetHeightToPages; set => fitWorksheetHeightToPages = (ushort)value; }
        /// <summary>Margins in inches.</summary>
        public double LeftMargin { get; set; } = 0.7;
        public double RightMargin { get; set; } = 0.7;
        public double TopMargin { get; set; } = 0.75;
        public double BottomMargin { get; set; } = 0.75;
        public double HeaderMargin { get; set; } = 0.3;
        public double FooterMargin { get; set; } = 0.3;
    }

    public sealed class ExcelViewOptions
    {
        private readonly ExcelWorksheet worksheet;

        internal ExcelViewOptions(ExcelWorksheet worksheet) { this.worksheet = worksheet; }

        public int Zoom { get; set; } = 100;
        public int PageBreakViewZoom { get; set; } = 100;
        public bool ShowFormulas { get; set; }
        public bool ShowGridLines { get; set; } = true;
        public bool ShowSheetHeaders { get; set; } = true;
        public bool ShowZeroValues { get; set; } = true;
        public bool ShowColumnsFromRightToLeft { get; set; }
        public bool ShowOutlineSymbols { get; set; } = true;
        public bool ShowInPageBreakPreview { get; set; }
        public bool OutlineRowButtonsBelow { get; set; } = true;
        public bool OutlineColumnButtonsRight { get; set; } = true;
        public int FirstVisibleRow { get; set; }
        public int FirstVisibleColumn { get; set; }

        public CellRange SelectedCells { get => worksheet.selectedCells; set => worksheet.selectedCells = value; }
    }

    public sealed class WorksheetPanes
    {
        public WorksheetPanes(PanesState state, double xSplit, double ySplit, string topLeftCell, PanePosition activePane)
        {
            State = state;
            XSplit = xSplit;
            YSplit = ySplit;
            TopLeftCell = topLeftCell;
            ActivePane = activePane;
        }

        public PanesState State { get; set; }
        /// <summary>Frozen: columns left of the split; split: the split position in 1/20 point.</summary>
        public double XSplit { get; set; }
        public double YSplit { get; set; }
        public string TopLeftCell { get; set; }
        public PanePosition ActivePane { get; set; }
    }

    public sealed class WorksheetProtection
    {
        public int PasswordHash { get; set; }
        public bool AllowEditingObjects { get; set; }
        public bool AllowEditingScenarios { get; set; }
        public bool AllowFormattingCells { get; set; }
        public bool AllowFormattingColumns { get; set; }
        public bool AllowFormattingRows { get; set; }
        public bool AllowInsertingColumns { get; set; }
        public bool AllowInsertingRows { get; set; }
        public bool AllowInsertingHyperlinks { get; set; }
        public bool AllowDeletingColumns { get; set; }
        public bool AllowDeletingRows { get; set; }
        public bool AllowSelectingLockedCells { get; set; } = true;
        public bool AllowSorting { get; set; }
        public bool AllowUsingAutoFilter { get; set; }
        public bool AllowUsingPivotTableReports { get; set; }
        public bool AllowSelectingUnlockedCells { get; set; } = true;
    }

    /// <summary>A manual page break before row (or column) <c>breakIndex</c>, spanning firstLimit..lastLimit of the other direction.</summary>
    public sealed class PageBreak
    {
        internal int breakIndex;
        internal int firstLimit;
        internal int lastLimit;

        internal PageBreak(int breakIndex, int firstLimit, int lastLimit)
        {
            this.breakIndex = breakIndex;
            this.firstLimit = firstLimit;
            this.lastLimit = lastLimit;
        }
    }

    public sealed class PageBreakCollection : IEnumerable<PageBreak>
    {
        private readonly List<PageBreak> breaks = new List<PageBreak>();
        private readonly int maxLimit;

        internal PageBreakCollection(int maxLimit) { this.maxLimit = maxLimit; }

        public int Count => breaks.Count;

        public PageBreak this[int index] => breaks[index];

        public void Add(int breakIndex) => Add(breakIndex, 0, maxLimit);

        public void Add(int breakIndex, int firstLimit, int lastLimit) => breaks.Add(new PageBreak(breakIndex, firstLimit, lastLimit));

        public IEnumerator<PageBreak> GetEnumerator() => breaks.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Data validation rules of a sheet, kept as their OOXML element and written back unchanged.</summary>
    public sealed class DataValidationCollection
    {
        private string outerXml;

        public int Count { get; private set; }

        internal static class OpenXmlSerializer
        {
            /// <summary>Reads the dataValidations element the reader is on (and moves past it).</summary>
            public static DataValidationCollection ReadXml(XmlReader reader, ExcelWorksheet worksheet, bool use1904DateSystem)
            {
                var count = Utilities.GetOptAttrInt32(reader, "count", 0);
                return new DataValidationCollection { Count = count, outerXml = reader.ReadOuterXml() };
            }

            public static void WriteXml(XmlWriter writer, DataValidationCollection validations, bool use1904DateSystem)
            {
                writer.WriteRaw(validations.outerXml);
            }
        }
    }

    public sealed class SpreadsheetHyperlinkCollection : IEnumerable<SpreadsheetHyperlink>
    {
        private readonly List<SpreadsheetHyperlink> links;

        internal SpreadsheetHyperlinkCollection(IEnumerable<SpreadsheetHyperlink> links) { this.links = links.ToList(); }

        public int Count => links.Count;

        public IEnumerator<SpreadsheetHyperlink> GetEnumerator() => links.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class NamedRange
    {
        internal NamedRange(string name, CellRange range, bool globalName) { Name = name; Range = range; GlobalName = globalName; }

        public string Name { get; }
        public CellRange Range { get; }
        /// <summary>True when the name is visible in the whole workbook, false when only on its sheet.</summary>
        public bool GlobalName { get; }
    }

    public sealed class NamedRangeCollection : IEnumerable<NamedRange>
    {
        private readonly List<NamedRange> names = new List<NamedRange>();

        public int Count => names.Count;

        public NamedRange this[string name] => names.FirstOrDefault(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));

        public NamedRange Add(string name, CellRange range, bool globalName)
        {
            var named = new NamedRange(name, range, globalName);
            names.Add(named);
            return named;
        }

        /// <summary>The readers' form; the first argument is not used here.</summary>
        internal NamedRange Add(object source, string name, CellRange range, bool globalName) => Add(name, range, globalName);

        public IEnumerator<NamedRange> GetEnumerator() => names.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A workbook name that is not a plain cell range (a formula, constant, or several areas).</summary>
    public sealed class DefinedName
    {
        internal DefinedName(string name, string value, int localSheetIndex) { Name = name; Value = value; LocalSheetIndex = localSheetIndex; }

        public string Name { get; }
        public string Value { get; }
        /// <summary>Index of the sheet the name belongs to, -1 for a workbook name.</summary>
        public int LocalSheetIndex { get; }
    }

    public sealed class DefinedNameCollection : IEnumerable<DefinedName>
    {
        private readonly List<DefinedName> names = new List<DefinedName>();

        public int Count => names.Count;

        public void AddDefinedName(string name, string value, int localSheetIndex) => names.Add(new DefinedName(name, value, localSheetIndex));

        public IEnumerator<DefinedName> GetEnumerator() => names.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class DocumentProperties
    {
        public IDictionary<BuiltInDocumentProperties, string> BuiltIn { get; } = new Dictionary<BuiltInDocumentProperties, string>();
        public IDictionary<string, object> Custom { get; } = new Dictionary<string, object>();
    }

    internal sealed class BuiltInPropertyMetadata
    {
        public BuiltInPropertyMetadata(BuiltInDocumentProperties property, string localName, string namespaceURI, bool isCore)
        {
            Property = property;
            LocalName = localName;
            NamespaceURI = namespaceURI;
            IsCore = isCore;
        }

        public BuiltInDocumentProperties Property { get; }
        public string LocalName { get; }
        public string NamespaceURI { get; }
        /// <summary>True for docProps/core.xml, false for docProps/app.xml.</summary>
        public bool IsCore { get; }
    }

    /// <summary>Where each built-in document property is stored in docProps/core.xml or docProps/app.xml.</summary>
    internal static class BuiltInPropertyMetadataSet
    {
        private const string Dc = "http://purl.org/dc/elements/1.1/";
        private const string DcTerms = "http://purl.org/dc/terms/";
        private const string Cp = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
        private const string App = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

        private static readonly BuiltInPropertyMetadata[] set =
        {
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Title, "title", Dc, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Author, "creator", Dc, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Subject, "subject", Dc, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Comments, "description", Dc, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Category, "category", Cp, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Status, "contentStatus", Cp, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Keywords, "keywords", Cp, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.LastSavedBy, "lastModifiedBy", Cp, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.DateLastPrinted, "lastPrinted", Cp, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.DateContentCreated, "created", DcTerms, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.DateLastSaved, "modified", DcTerms, true),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Manager, "Manager", App, false),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Company, "Company", App, false),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.HyperlinkBase, "HyperlinkBase", App, false),
            new BuiltInPropertyMetadata(BuiltInDocumentProperties.Application, "Application", App, false),
        };

        public static BuiltInPropertyMetadata GetBuiltInPropertyMetadata(string localName, string namespaceURI, bool isCore) =>
            set.FirstOrDefault(m => m.LocalName == localName && m.NamespaceURI == namespaceURI && m.IsCore == isCore);

        public static BuiltInPropertyMetadata GetBuiltInPropertyMetadata(BuiltInDocumentProperties property) =>
            set.First(m => m.Property == property);
    }

    /// <summary>Drawing objects that the sheet's VML part holds (cell comment boxes).</summary>
    public abstract class ExcelShape
    {
        internal ExcelShape() { }
    }

    /// <summary>The note box of a cell comment: text, author, visibility, and its VML anchor (columns/rows with offsets).</summary>
    public sealed class CommentShape : ExcelShape
    {
        public string Text { get; set; }
        public string Author { get; set; } = string.Empty;
        public bool IsVisible { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public int Left { get; set; }
        public int LeftOffset { get; set; }
        public int Top { get; set; }
        public int TopOffset { get; set; }
        public int Right { get; set; }
        public int RightOffset { get; set; }
        public int Bottom { get; set; }
        public int BottomOffset { get; set; }
        /// <summary>False while the box stands at the default place next to its cell.</summary>
        internal bool anchorSet;
    }
}

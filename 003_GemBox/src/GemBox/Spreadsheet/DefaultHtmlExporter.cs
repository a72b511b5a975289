using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Xml;
 
namespace GemBox.Spreadsheet
{
    /// <summary>
    /// This class defines the default HTML export options implementation.
    /// </summary>
    public sealed class DefaultHtmlExporter
    {
        #region Private constructor
 
        /// <summary>
        /// Private so the class cannot be instantiated; all members are static defaults that are
        /// plugged into HtmlExporterOptions.
        /// </summary>
        DefaultHtmlExporter()
        {
        }

        #endregion
 
        #region DefaultCellValueToHtml
 
        /// <summary>
        /// Returns string cell value for the given <paramref name="cell"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodCellValueToHtml"/>.
        /// </summary>
        /// <param name="cell">Cell from which the value will be exported.</param>
        /// <param name="position">Html export cell position information.</param>
        public static string DefaultCellValueToHtml(ExcelCell cell, HtmlExportPosition position)
        {
            // A null cell or a cell with no value exports as an empty string, so AppendCellValue
            // still gets a string to split.
            if(cell != null && cell.Value != null)
                return cell.Value.ToString();

            return string.Empty;
        }
 
        #endregion

        #region DefaultCellStyleToHtml

        private static readonly string[] borderNames = { "top", "bottom", "left", "right"};

        private static readonly int excelToHtmlFontSizeScale = 15;
        private static readonly int excelToHtmlWidthScale = 32;
        private static readonly int excelToHtmlHeightScale = 15;

        /// <summary>
        /// Returns string containing HTML cell style for given <paramref name="cell"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodCellStyleToHtml"/>.
        /// </summary>
        /// <param name="cell">Cell from which the style will be exported.</param>
        /// <param name="position">Html export cell position information.</param>
        public static string DefaultCellStyleToHtml(ExcelCell cell, HtmlExportPosition position)
        {
            //Created as HTML properties separated with semicolon as stated in:
            //"http://www.w3.org/TR/CSS21/"

            string styleString = string.Empty;

            //Check if the given HTML node already has HTML style attribute
            //or if there is style set in Excel cell
            if(cell != null && cell.Style != null)
            {//If this cell is not equal to default style then we will read all values
                // Numeric values are styled even with the default style, because General alignment
                // makes them right-aligned. That alignment has to appear in the cell style to show
                // in HTML.
                if(!cell.Style.IsDefault || (cell.Value != null && Utilities.IsNumericType(cell.Value.GetType())))
                {//If cell row, column indices are out of range, style combining
                    //returns only cell.Style.Element for given index
                    CellStyle cellCombinedStyle = CellStyle.StyleCombining(
                        position.Range.Parent.Parent.Parent.RowColumnResolutionMethod,
                        position.SheetRow,
                        position.SheetColumn,
                        null, //No row style,
                        cell.Style
                    );
                    // compareWithDefault is true, so only properties that differ from the workbook
                    // default are written. The table element already carries the default ones, so
                    // each cell inherits them.
                    styleString = GetStyleString(cellCombinedStyle.Element, true, cell.Value);
                }
            }
            return styleString;
        }

        /// <summary>
        /// When compareWithDefault is false, every flag stays true and all font and alignment
        /// properties are written. The table-level style uses this to carry the workbook default.
        /// </summary>
        internal static string GetStyleString(CellStyleData styleData, bool compareWithDefault, object value)
        {
            StringBuilder style = new StringBuilder();

            //Bool values for does FormatCell different than DefaultCellStyle 
            bool fontColor = true;
            bool fontName = true;
            bool fontSize = true;
            bool fontWeight = true;
            bool underlineOrStrikeStyle = true;
            bool alignment = true;
            bool italic = true;
            bool horizontalAlignment = true;
            
            //Initialize with values of the given style
            Color patternColor = styleData.PatternForegroundColor;

            ExcelFontData fontData = styleData.FontData;

            Color fontDataColor = fontData.Color;
            string fontDataName = fontData.Name;            
            int fontDataSize = fontData.Size;
            int fontDataWeight = fontData.Weight;
            bool fontDataItalic = fontData.Italic;
            bool fontStrikeout = fontData.Strikeout;
            UnderlineStyle fontDataUnderline = fontData.UnderlineStyle;
 
            // Each flag becomes true only where this style differs from the collection's default
            // element. Properties equal to the default are left to inherit from the table style.
            if(compareWithDefault)
            {
                //Sets values for comparison
                var defaultCellStyle = (CellStyleData)styleData.ParentCollection.DefaultElement;
                var defaultFont = defaultCellStyle.FontData;

                fontColor                   = fontDataColor != defaultFont.Color;
                fontName                    = fontDataName != defaultFont.Name;
                fontSize                    = (fontDataSize != defaultFont.Size);
                fontWeight                  = (fontDataWeight != defaultFont.Weight);
                alignment                   = (styleData.VerticalAlignment != defaultCellStyle.VerticalAlignment);
                // General alignment is always emitted, even when it matches the default. Its HTML
                // result depends on the value type, numeric right and others left, so it cannot be
                // inherited from the table.
                horizontalAlignment         = (styleData.HorizontalAlignment != defaultCellStyle.HorizontalAlignment ||
                                              styleData.HorizontalAlignment == HorizontalAlignmentStyle.General);
                italic                      = (fontDataItalic != defaultFont.Italic);
                // Underline and strikeout are compared as a pair, so a change in either one
                // re-emits the text-decoration.
                underlineOrStrikeStyle      = !(fontDataUnderline == defaultFont.UnderlineStyle && fontStrikeout == defaultFont.Strikeout);
            }

            //Add partious string to style string
            if(styleData.PatternStyle != CellFillPatternStyle.None)
                style.Append("background-color:#" + Utilities.ColorToRgbString(patternColor) + ";");

            if(fontColor)
                style.Append("color:#" + Utilities.ColorToRgbString(fontDataColor) + ";");
            if(fontName)
                style.Append("font-family:" + fontDataName + ";");
            if(fontSize)
                style.Append("font-size:" + (fontDataSize / excelToHtmlFontSizeScale).ToString(CultureInfo.InvariantCulture) + "px;");
            if(fontWeight)
                style.Append("font-weight:" + fontDataWeight + ";");
            if(italic)
            {//If font is italic
                if(fontDataItalic)
                    style.Append("font-style:italic;");
                else
                    style.Append("font-style:normal;");
            }
            if(underlineOrStrikeStyle)
            {//If font have underline or strikeout or both
                // CSS text-decoration holds one value here, so strikeout wins. A cell with both
                // underline and strikeout exports only line-through.
                if(fontStrikeout)
                {
                    style.Append("text-decoration:line-through;");
                }
                else
                {
                    if (fontDataUnderline != UnderlineStyle.None)
                        style.Append("text-decoration:underline;"); 
                    
                }
            }
            if(horizontalAlignment)
                style.Append("text-align:" + HorizontalAlignmentToStyleString(styleData.HorizontalAlignment, value) + ";");
            if(alignment)
                style.Append("vertical-align:" + VerticalAlignmentToStyleString(styleData.VerticalAlignment) + ";");
            // A rotation of 255 is the one value mapped to vertical text. Other rotations are not
            // exported.
            if(styleData.Rotation == 255)
            {
                //make text vertical
                style.Append("writing-mode:tb-rl;");
            }
            // GetBordersString returns null when no borders are used. StringBuilder.Append(string)
            // ignores null, so nothing is added.
            style.Append(GetBordersString(styleData));

            return style.ToString();
        }

        static string GetBordersString(CellStyleData cellStyleData)
        {
            MultipleBorders bordersUsed = cellStyleData.BordersUsed;
            
            //If there are any borders used
            if(bordersUsed != 0)
            {//Create string for every border used
                StringBuilder stringBuilder = new StringBuilder();

                // The four iterations cover the IndividualBorder values 0 to 3. The same index
                // selects borderNames, BorderStyle and BorderColor, so the order of borderNames
                // must follow those enum values.
                for (int i = 0; i < 4; i++)
                {
                    IndividualBorder individualBorder = (IndividualBorder)i;

                    // Only sides flagged in BordersUsed are written. Other sides fall back to the
                    // table or grid style.
                    if((bordersUsed & CellBorder.MultipleFromIndividualBorder(individualBorder)) != 0)
                    {
                        stringBuilder.Append("border-" + borderNames[i] + ":");

                        // Excel line styles that CSS cannot draw are mapped to the nearest width
                        // and pattern. Hair and DashDotDot become dotted, and the slanted and
                        // dash-dot kinds become dashed.
                        switch(cellStyleData.BorderStyle[i])
                        {
                            case LineStyle.Thin:                                
                                stringBuilder.Append("thin solid");
                                break;
                            case LineStyle.Medium:                               
                                stringBuilder.Append("medium solid");
                                break;
                            case LineStyle.Dashed:                          
                            case LineStyle.DashDot:                                
                                stringBuilder.Append("thin dashed");
                                break;
                            case LineStyle.Dotted:                                
                            case LineStyle.Hair:
                            case LineStyle.DashDotDot:                                
                                stringBuilder.Append("thin dotted");
                                break;
                            case LineStyle.Thick:                                
                                stringBuilder.Append("thick solid");
                                break;
                            case LineStyle.DoubleLine:                                
                                stringBuilder.Append("medium double");
                                break;
                            case LineStyle.MediumDashed:
                            case LineStyle.MediumDashDot:
                            case LineStyle.SlantedDashDot:                                
                                stringBuilder.Append("medium dashed");
                                break;
                            case LineStyle.MediumDashDotDot:
                                stringBuilder.Append("medium dotted");
                                break;
                        }

                        // The colour is appended after the width and pattern, giving one shorthand
                        // such as "border-top:thin solid #RRGGBB;".
                        stringBuilder.Append(" #" + Utilities.ColorToRgbString(cellStyleData.BorderColor[i]) + ";");
                    }
                }

                return stringBuilder.ToString();
            }
            else
                return null;          
        }

        private static string VerticalAlignmentToStyleString(VerticalAlignmentStyle verticalAlignment)
        {
            switch(verticalAlignment)
            {
                case VerticalAlignmentStyle.Center:
                    return "middle";
                case VerticalAlignmentStyle.Top:
                    return "top";
                // Any style other than Center or Top, including Bottom, maps to "bottom".
                default:
                    return "bottom";
            }
        }

        private static string HorizontalAlignmentToStyleString(HorizontalAlignmentStyle cellHorizontalAlignment, object value)
        {
            switch(cellHorizontalAlignment)
            {
                case HorizontalAlignmentStyle.Left:
                    return "left";
                case HorizontalAlignmentStyle.Right:
                    return "right";
                case HorizontalAlignmentStyle.Justify:                
                    return "justify";  
                case HorizontalAlignmentStyle.General:                  
                     // General alignment follows Excel's rule: numbers are right-aligned, and
                     // text, booleans and empty cells are left-aligned.
                     if(value != null && Utilities.IsNumericType(value.GetType()))
                        return "right";
                    else
                        return "left";         
                // Center and any alignment not listed above map to "center".
                default:
                    return "center";
            }
        }

        #endregion

        #region DefaultCellToHtml
 
        /// <summary>
        /// Returns XML element for the given <paramref name="cell"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodCellToHtml"/>.
        /// </summary>
        /// <param name="options">Html export options.</param>
        /// <param name="cell">Cell which will be exported.</param>
        /// <param name="position">Html export cell position information.</param>
        public static XmlNode DefaultCellToHtml(HtmlExporterOptions options, ExcelCell cell, HtmlExportPosition position)
        {           
            int rowSpan = 0;
            int colSpan = 0;

            // Only the top-left visible cell of a merged range produces a td, carrying rowspan and
            // colspan. Every other cell of the range returns null, and AppendChildNodeIfExists
            // skips it so the row is not widened.
            if ((cell == null || cell.MergedRange == null) 
                || IsCellFirstInMergedRange(cell, position.SheetRow.Index, position.SheetColumn.Index, position.Range, out rowSpan, out colSpan, options))
            {//Cell is null, is not part of merged range or is first in merged range
                var doc = options.ExportingXmlDocument;

                var mainNode = doc.CreateNode(XmlNodeType.Element, "td", null);

                // The style and value go through the option delegates, so a caller's custom
                // handlers are also used when cells are built here.
                string cellStyleString = options.MethodCellStyleToHtml(cell, position);
                string cellValueString = options.MethodCellValueToHtml(cell, position);

                //If style does not consist of any properties then do not export empty style    
                if(cellStyleString != null && cellStyleString.Length > 0)
                    Utilities.AddAttributeAndValueToXmlNode(mainNode, options.ExportingXmlDocument, "style", cellStyleString);
                
                //If cell is first in merged range insert two more attributes
                if(rowSpan > 1)
                    Utilities.AddAttributeAndValueToXmlNode(mainNode, options.ExportingXmlDocument, "rowspan", rowSpan.ToString());
                if(colSpan > 1)
                    Utilities.AddAttributeAndValueToXmlNode(mainNode, options.ExportingXmlDocument, "colspan", colSpan.ToString());

                //Build hyperlink
                if (cell != null && cell.HasHyperlink && cell.Hyperlink.IsExternal && IsSupportedLinkLocation(cell.Hyperlink.Location))
                {
                    var anchorNode = doc.CreateNode(System.Xml.XmlNodeType.Element, "a", null);
                    Utilities.AddAttributeAndValueToXmlNode(anchorNode, doc, "href", cell.Hyperlink.Location);

                    AppendCellValue(doc, cellValueString, anchorNode);
                    mainNode.AppendChild(anchorNode);
                }
                else
                {
                    AppendCellValue(doc, cellValueString, mainNode);
                }
                
                return mainNode;
            }

            return null;
        }

        private static bool IsSupportedLinkLocation(string location)
        {
            // An empty location is accepted and yields an empty href.
            if (string.IsNullOrEmpty(location))
                return true;

            Uri uri;
            // Absolute URIs are kept only if .NET knows their scheme, such as http, https, ftp,
            // mailto or file. Any other scheme is dropped.
            if (Uri.TryCreate(location, UriKind.Absolute, out uri))
                return UriParser.IsKnownScheme(uri.Scheme);

            // A relative location is rejected if a colon appears before the first '/', '\\', '?'
            // or '#'. A browser would read that prefix as a scheme. For example, "a:b/c" is
            // rejected, while "dir/a:b" is kept.
            int end = location.IndexOfAny(new[] { '/', '\\', '?', '#' });
            string firstSegment = end < 0 ? location : location.Substring(0, end);
            return firstSegment.IndexOf(':') < 0;
        }

        private static void AppendCellValue(System.Xml.XmlDocument doc, string cellValueString, System.Xml.XmlNode mainNode)
        {
            bool first = true;

            // Excel line breaks become br elements between text nodes. Text nodes escape markup
            // characters, so a value cannot inject tags. For example, "a\nb" gives a, br, b.
            foreach (var value in cellValueString.Split('\n'))
            {
                if(!first)
                    mainNode.AppendChild(doc.CreateNode(System.Xml.XmlNodeType.Element, "br", ""));
                else
                    first = false;

                mainNode.AppendChild(doc.CreateTextNode(value));
            }
        }
        
        #endregion

        #region DefaultRowNumberToHtml
 
        /// <summary>
        /// Returns XML element for row number of the given <paramref name="row"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodRowNumberToHtml"/>.
        /// </summary>
        /// <param name="options">Html export options.</param>
        /// <param name="row">Row for which XmlNode for row number will be exported.</param>
        /// <param name="range">Cell range in which user specified to export rows.</param>
        /// <param name="htmlRowIndex">Index of row being exported. Seeded with 1.</param>
        public static XmlNode DefaultRowNumberToHtml(HtmlExporterOptions options, ExcelRow row, CellRange range, int htmlRowIndex)
        {
            // The label is the 1-based position within the exported range, not the sheet row
            // index. An export starting at sheet row 10 shows 1.
            return Utilities.CreateXmlElementNodeWithInnerText(options.ExportingXmlDocument, "td", htmlRowIndex.ToString());            
        }
 
        #endregion

        #region DefaultRowToHtml
        
        /// <summary>
        /// Returns XML element for the given <paramref name="row"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodRowToHtml"/>.
        /// </summary>
        /// <param name="options">Html export options.</param>
        /// <param name="row">Row which will be exported.</param>
        /// <param name="range">Cell range in which user specified to export.</param>
        /// <param name="htmlRowIndex">Index of row being exported. Seeded with 1.</param>
        public static XmlNode DefaultRowToHtml(HtmlExporterOptions options, ExcelRow row, CellRange range, int htmlRowIndex)
        {
            // Hidden rows return null and are skipped by the table, unless ExportHiddenRows is
            // set.
            if(!row.Hidden || options.ExportHiddenRows)
            {
                int count;
                // AllocatedCells may be shorter than the column range. Columns beyond its count
                // get a null cell and still produce an empty td.
                int rowCount = row.AllocatedCells.Count;
                ExcelColumnCollection columns = range.Parent.Columns;

                var doc = options.ExportingXmlDocument;
                var mainNode = doc.CreateNode(System.Xml.XmlNodeType.Element, "tr", null);
                
                // HtmlExportPosition carries row and column offsets relative to the range. The
                // column is updated in the loop below, and the column offset starts at 0.
                HtmlExportPosition position = new HtmlExportPosition(range, row, columns[range.FirstColumnIndex],
                    row.Index - range.FirstRowIndex, 0);

                ExcelWorksheet sheet = ((ExcelRowCollection)row.Parent).Parent;

                // A height is written only when it differs from the sheet default. It is divided
                // by 15 with truncation, so 300 becomes 20px.
                if(row.Height != sheet.DefaultRowHeight)
                {                  
                    Utilities.AddAttributeAndValueToXmlNode(mainNode, options.ExportingXmlDocument, "style", "height:" + (row.Height / excelToHtmlHeightScale).ToString() + "px;");
                }

                if(options.ShowRowNumbers)
                {//Insert automaticaly row's number if user set that option
                    // The row-number cell must come before the data cells, matching the extra
                    // leading col and header cell added for row numbers.
                    Utilities.AppendChildNodeIfExists(mainNode, options.MethodRowNumberToHtml(options, row, range, htmlRowIndex));
                }
                
                for(count = range.FirstColumnIndex; count <= range.LastColumnIndex; count++)
                {
                    ExcelColumn column = columns[count];                    

                    if(ExportColumn(column, options))
                    {//Add only if column is visible
                        ExcelCell cell = null;

                        // The shared position object is updated in place for each cell. A handler
                        // that keeps the position sees its later values.
                        position.sheetColumn = column;

                        if(count < rowCount)
                        {//If there is any cell value
                            cell = row.AllocatedCells[count];
                        }

                        XmlNode child = options.MethodCellToHtml(options, cell, position);

                        Utilities.AppendChildNodeIfExists(mainNode, child);                        
                    }
                    // The HTML column offset advances for hidden columns too, so it tracks the
                    // sheet offset rather than the count of emitted cells.
                    position.htmlColumnIndex++;
                }
                return mainNode;
            }

            return null;
        }
        #endregion

        #region IsCellFirstInMergedRange

        /// <summary>
        /// The merged range is clipped to the export range first. Leading hidden rows or columns
        /// then move the start forward, and inner hidden ones only shrink the span. Example: merged
        /// rows 2 to 5 with row 2 hidden gives start 3 and rowSpan 3. Hidden row 4 instead gives
        /// start 2 and rowSpan 3.
        /// </summary>
        private static bool IsCellFirstInMergedRange(ExcelCell cell, int cellRowIndex, int cellColumnIndex, CellRange range, out int rowSpan, out int colSpan, HtmlExporterOptions options)
        {//Used for checking is the cell first in merged range. If it is then export it with colspan and rowspan.
            //We will calculate colspan and rowspan based on export from/to parameters.
            //That is where "range" variable came from. Original merged range will be stored in "mergedRange".
            
            int startRow, startColumn, endRow, endColumn;
            int hiddenRowsCount = 0;
            int hiddenColumnsCount = 0;

            CellRange mergedRange = cell.MergedRange;
            ExcelRowCollection rows = range.Parent.Rows;
            ExcelColumnCollection columns = range.Parent.Columns;

            rowSpan = 0;
            colSpan = 0;

            if(mergedRange.FirstRowIndex < range.FirstRowIndex)
                startRow = range.FirstRowIndex;
            else
                startRow = mergedRange.FirstRowIndex;

            if(mergedRange.FirstColumnIndex < range.FirstColumnIndex)
                startColumn = range.FirstColumnIndex;
            else
                startColumn = mergedRange.FirstColumnIndex;

            if(mergedRange.LastRowIndex > range.LastRowIndex)
                endRow = range.LastRowIndex;
            else
                endRow = mergedRange.LastRowIndex;

            if(mergedRange.LastColumnIndex > range.LastColumnIndex)
                endColumn = range.LastColumnIndex;
            else
                endColumn = mergedRange.LastColumnIndex;

            //Calculate number of hidden rows
            int row, col;

            if(!options.ExportHiddenRows)
            {
                for(row = startRow; row <= endRow; row++)
                {
                    if(rows[row].Hidden)
                    {
                        // When the start moves, the loop's next index equals the new start.
                        // Consecutive hidden leading rows therefore keep moving it.
                        if(row == startRow)
                            startRow++;
                        else
                            hiddenRowsCount++;
                    }
                }
            }

            //Calculate number of hidden columns
            if(!options.ExportHiddenColumns)
            {
                for(col = startColumn; col <= endColumn; col++)
                {
                    if(columns[col].Hidden)
                    {
                        if(col == startColumn)
                            startColumn++;
                        else
                            hiddenColumnsCount++;
                    }
                }
            }

            // Any cell other than the computed visible top-left cell is covered by that cell's
            // span and reports false, with spans of 0.
            if(cellRowIndex != startRow || cellColumnIndex != startColumn)
            {
                return false;
            }
            else
            {
                rowSpan = endRow - startRow + 1 - hiddenRowsCount;
                colSpan = endColumn - startColumn + 1 - hiddenColumnsCount;
                return true;
            }
        }
        #endregion

        #region DefaultColumnLetterToHtml
 
        /// <summary>
        /// Returns XML element for the given <paramref name="column"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodColumnLetterToHtml"/>.
        /// </summary>
        /// <param name="options">Html export options.</param>
        /// <param name="column">Row which for which XmlNode for row number will be exported.</param>
        /// <param name="htmlColumnIndex">Index of column being exported. Seeded with 0.</param>
        public static XmlNode DefaultColumnLetterToHtml(HtmlExporterOptions options, ExcelColumn column, int htmlColumnIndex)
        {           
            if(ExportColumn(column, options))
            {
                // The letter comes from the relative index, so the first exported column is
                // labelled as the first letter whatever its sheet position.
                return Utilities.CreateXmlElementNodeWithInnerText(options.ExportingXmlDocument,"td", ExcelColumnCollection.ColumnIndexToName(htmlColumnIndex));
            }

            return null;
        }

        #endregion

        #region DefaultColumnLettersToHtml
 
        /// <summary>
        /// Returns XML element for the <paramref name="startColumn"/> and <paramref name="endColumn"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodColumnLettersToHtml"/>.
        /// </summary>
        /// <param name="options">Html export options.</param>
        /// <param name="startColumn">Start column of cell range in which user specified to export cells.</param>
        /// <param name="endColumn">End column of cell range in which user specified to export cells.</param>
        public static XmlNode DefaultColumnLettersToHtml(HtmlExporterOptions options, ExcelColumn startColumn, ExcelColumn endColumn)
        {
            int row;

            var doc = options.ExportingXmlDocument;
            var tableNode = doc.CreateNode(System.Xml.XmlNodeType.Element, "tr", null);
            // The same collection is indexed by absolute sheet index. The letter handler receives
            // the offset from the start column.
            ExcelColumnCollection columns = startColumn.Parent as ExcelColumnCollection;

            //Add some basic style for displaying table with no navigation bar
            Utilities.AddAttributeAndValueToXmlNode(tableNode, doc, "style", "background-color:#E7E7E7;text-align:center;border: 1px solid black;font-family:helvetica,arial;font-size:10pt;");
            
            if(options.ShowRowNumbers)
            {//If it is supposed to show rows insert first column
                // An empty corner cell sits above the row-number column so the letters line up
                // with the data columns.
                tableNode.AppendChild(doc.CreateNode(System.Xml.XmlNodeType.Element, "td", null));
            }
      
            for(row = startColumn.Index; row <= endColumn.Index; row++)
            {//Add all columns defined
                Utilities.AppendChildNodeIfExists(tableNode, options.MethodColumnLetterToHtml(options, columns[row], row - startColumn.Index));
            }
            
            return tableNode;
        }

        #endregion

        #region DefaultTableToHtml
 
        /// <summary>
        /// Returns XML element for the <paramref name="range"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodTableToHtml"/>.
        /// </summary>
        /// <param name="options">Html export options.</param>
        /// <param name="range">Cell range to export. If null is passed an empty table is returned.</param>
        public static XmlNode DefaultTableToHtml(HtmlExporterOptions options, CellRange range)
        {
            var doc = options.ExportingXmlDocument;
            var tableNode = doc.CreateNode(System.Xml.XmlNodeType.Element, "table", null);

            if(range == null)//If no cells to export create node with empty string
                tableNode.InnerText = string.Empty;
            else
            {
                //Counters
                int row;
                int colCount;
 
                //Storage variables
                int width = 0;
                int tempColWidth = -1;
                int colsWithSameWidthCounter = 0;

                ExcelFile ownerCollection = range.Parent.Parent.Parent;

                // The table carries the full default style with all properties, which cells
                // inherit. border-collapse makes adjacent cell borders share one line.
                string tableStyle = "border-collapse:collapse;" + GetStyleString((CellStyleData)ownerCollection.CellStyleCache.DefaultElement, false, null);

                //Cells to export
                int startCol = range.FirstColumnIndex;
                int endCol = range.LastColumnIndex;
                
                ExcelWorksheet sheet = range.Parent;
                ExcelColumnCollection columns = sheet.Columns;
                ExcelRowCollection rows = sheet.Rows;
                
                if(options.ShowGridLines)
                {//Add grid lines if set by user
                    Utilities.AddAttributeAndValueToXmlNode(tableNode, doc, "border", "1");
                    tableStyle += "border:1px solid silver;";
                }

                if(options.ShowRowNumbers)
                {//add first column if row numbers needs to be displayed
                    var tableCol = doc.CreateNode(System.Xml.XmlNodeType.Element, "col", null);
                    Utilities.AddAttributeAndValueToXmlNode(tableCol, doc, "style", "background-color:#E7E7E7;border: 1px solid black;");
                    tableNode.AppendChild(tableCol);

                    // Row-number width is the digit count of the row count times 256 width units.
                    // For example, 150 rows gives floor(log10(150) + 1) = 3 digits, which is 768.
                    width = (int)(Math.Log10(range.LastRowIndex - range.FirstRowIndex + 1) + 1)*256;
                }
                
                for(colCount = startCol; colCount <= endCol; colCount++)
                {//Because every column can have different dimensions we need to enter every
                    //column individually

                    ExcelColumn column = columns[colCount];
                    int columnWidth = column.Width;

                    if(ExportColumn(column, options))
                    {//Add to new XmlNode only if column is visible
                        width += columnWidth;
                        //No need to write for every column node element
                        //Html supports that you after the specified element you define attribute
                        //that will define specified number of elements
                        if(columnWidth != tempColWidth)
                        {
                            // The first call has a counter of 0 and writes nothing. After that, a
                            // col is flushed each time the width changes. For example, widths
                            // 2048, 2048 and 3000 give col 64px span 2, then col 93px.
                            InsertColumnEntryToXmlNode(doc, tableNode, tempColWidth / excelToHtmlWidthScale, colsWithSameWidthCounter);
                            colsWithSameWidthCounter = 1;
                        }
                        else
                            colsWithSameWidthCounter++;
                        
                        tempColWidth = columnWidth;
                    }
                }

                // Flushes the last run of equal widths. It writes nothing when no column is
                // visible.
                InsertColumnEntryToXmlNode(doc, tableNode, tempColWidth / excelToHtmlWidthScale, colsWithSameWidthCounter);

                if(!options.CalculateTableWidth)
                {
                    // The table width is the sum of visible column widths plus the row-number
                    // width, divided by 32 with truncation.
                    tableStyle += "width:" + (width / excelToHtmlWidthScale).ToString() + "px;";
                }

                Utilities.AddAttributeAndValueToXmlNode(tableNode, doc, "style", tableStyle);

                if(options.ShowColumnLetters)
                {                   
                    // Column letters are appended before any data row, so they form the first tr
                    // of the table.
                    Utilities.AppendChildNodeIfExists(tableNode, options.MethodColumnLettersToHtml(options, columns[startCol], columns[endCol]));
                }

                // Row numbers start at 1 and count hidden rows too, so numbering follows the
                // position within the range.
                int rowCount = 1;//Seeded value is 1
                for(row = range.FirstRowIndex; row <= range.LastRowIndex; row++)
                {//Insert values from row. call method to do that.

                    Utilities.AppendChildNodeIfExists(tableNode, options.MethodRowToHtml(options, rows[row], range, rowCount));

                    rowCount++;
                }             
            }            

            return tableNode;
        }


        private static bool ExportColumn(ExcelColumn column, HtmlExporterOptions options)
        {
            if(!column.Hidden || options.ExportHiddenColumns)
                return true;

            return false;
        }

        /// <summary>
        /// A span attribute is added only for runs of two or more columns. A single column gets a
        /// plain col.
        /// </summary>
        private static void InsertColumnEntryToXmlNode(System.Xml.XmlDocument doc, XmlNode tableNode, int lastColumnWidth, int columnsWithSameWidthCounter)
        {
            if(columnsWithSameWidthCounter > 0)
            {
                var node = doc.CreateNode(System.Xml.XmlNodeType.Element, "col", null);
                Utilities.AddAttributeAndValueToXmlNode(node, doc, "style", "width:" + lastColumnWidth.ToString() + "px");
                if(columnsWithSameWidthCounter > 1)
                    Utilities.AddAttributeAndValueToXmlNode(node, doc, "span", columnsWithSameWidthCounter.ToString());

                tableNode.AppendChild(node);
            }
        }
        #endregion

        #region DefaultPageToHtml
 
        /// <summary>
        /// Returns XmlDocument for the given <paramref name="range"/>.
        /// This method is default implementation for <see cref="HtmlExporterOptions.MethodPageToHtml"/>.
        /// </summary>
        /// <param name="options">Html export options.</param>
        /// <param name="range">Cell range which will be exported. This method can to skip some cell values using predefined
        /// Html exporter options.</param>
        public static XmlDocument DefaultPageToHtml(HtmlExporterOptions options, CellRange range)
        {
            var doc = options.ExportingXmlDocument;

            var html = doc.CreateNode(System.Xml.XmlNodeType.Element, "html", null);
            var head = doc.CreateNode(System.Xml.XmlNodeType.Element, "head", null);
            var title = doc.CreateNode(System.Xml.XmlNodeType.Element, "title", null);
            var body = doc.CreateNode(System.Xml.XmlNodeType.Element, "body", null);
            var meta = doc.CreateNode(System.Xml.XmlNodeType.Element, "meta", null);

            Utilities.AddAttributeAndValueToXmlNode(meta, doc, "http-equiv", "Content-Type");
            Utilities.AddAttributeAndValueToXmlNode(meta, doc, "content", "text/html; charset=UTF-8");
            
            // The XML declaration and the doctype must be added before the root html element.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", "yes"));
            // With no resolver, the XHTML DTD URL is recorded in the doctype but never fetched.
            doc.XmlResolver = null;
            doc.AppendChild(doc.CreateDocumentType("html", "-//W3C//DTD XHTML 1.0 Strict//EN", "http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd", null));
            
            // Fixes W3C HTML validator error "Attribute xmlns really belongs to elements in the http://www.w3.org/2000/svg namespace"
            // Since we do not export SVG images anyow, we have to add the namespace declaration here.
            Utilities.AddAttributeAndValueToXmlNode(html, doc, "xmlns", "http://www.w3.org/1999/xhtml");

            // With a null range, the result is an html element with no head or body children.
            if(range != null)
            {
                //Create HTML Table
                title.InnerText = range.Parent.Name;

                head.AppendChild(title);
                head.AppendChild(meta);

                body.AppendChild(options.MethodTableToHtml(options, range));

                if (options.ExportPictures)
                {
                    List<ExcelPicture> picturesList = ExcelPicturesToHtmlExporter.GetSupportedPictures(range, range.Parent.Pictures);

                    if (picturesList.Count > 0)
                    {
                        ExcelPicturesToHtmlExporter picturesExporter =
                            new ExcelPicturesToHtmlExporter(picturesList, options, range);

                        // Picture files are extracted before the markup that refers to them is
                        // generated. The script and noscript blocks come after the table.
                        picturesExporter.ExtractPicturesToFiles(null);

                        body.AppendChild(picturesExporter.ExportPicturesToScript());
                        body.AppendChild(picturesExporter.ExportPicturesToNoScript());
                    }
                }

                html.AppendChild(head);
                html.AppendChild(body);
            }

            doc.AppendChild(html);

            return doc;
        }
        #endregion
    }
}

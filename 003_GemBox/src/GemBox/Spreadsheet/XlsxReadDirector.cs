/*
 * Loads a SpreadsheetML package from the builder's parts into an ExcelFile. Construct reads the
 * shared-string table, then the style sheet, then workbook.xml and each worksheet part it lists,
 * then document properties, and finally chart media. The style stage fills position-ordered lists
 * of fonts, fills, borders, number formats and cell styles, then resolves palette indexes into
 * colors. Worksheets pick styles by their "s" attribute and text by shared-string position, so the
 * stages must run in this order. When preserveTemplate is set, raw XML fragments and part paths
 * the reader does not model are kept in preservation objects on the workbook's and sheets' Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using GemBox.Spreadsheet.OpenXml.Metadata;

namespace GemBox.Spreadsheet
{
    using SharedParsedFormula = List<object>;
    #region XlsxReadDirector

    /// <summary>
    /// Reads a whole workbook in one Construct call. The lists filled while reading styles are
    /// indexed by position to match the ids used in the file, so items must be added in document
    /// order.
    /// </summary>
    internal class XlsxReadDirector : XlsxDirector
    {
        #region Nested classes

        /// <summary>
        /// Master cell of a shared formula: its zero-based position plus the formula as split by
        /// ParseFormula. Dependent cells rebuild their own text from it by shifting relative
        /// references by their distance from this position.
        /// </summary>
        private class SharedFormulaTriplet
        {
            public int RowIndex { get; set; }
            public int ColumnIndex { get; set; }
            /// <summary>
            /// Alternates literal text at even positions with int[] { row, column } reference
            /// templates at odd positions; a -1 slot marks an absolute part that is already kept in
            /// the neighbouring text.
            /// </summary>
            public List<object> ParsedFormula { get; set; }
        }

        /// <summary>
        /// Holds one definedName from workbook.xml until all sheets exist. The constructor parses
        /// the range text and decides whether it can become a named range or must be kept only as
        /// raw text.
        /// </summary>
        private class SavedDefinedName
        {
            /// <summary>
            /// True when no localSheetId was given (-1), so the name has workbook scope.
            /// </summary>
            public bool globalName;
            /// <summary>
            /// Zero-based sheet position the name is scoped to, or -1 for workbook scope.
            /// </summary>
            public int localSheetId;
            public string name;
            /// <summary>
            /// Sheet name taken from before the last '!', with surrounding quotes removed and
            /// doubled quotes unescaped; stays null when the range was rejected before parsing.
            /// </summary>
            public string parentSheet;
            /// <summary>
            /// Cell names with '$' removed; a bare column gets row 1 here, or row 1048576 for
            /// lastCell, so A:C becomes A1:C1048576.
            /// </summary>
            public string firstCell;
            public string lastCell;
            /// <summary>
            /// Original range text, used unchanged when the name cannot be turned into a named
            /// range.
            /// </summary>
            public string definedNameString;
            public bool definedNameIsValid;

            /// <summary>
            /// Parses rangeString only when it looks like a single sheet-qualified area; otherwise
            /// only the raw text, the scope and the name are kept, and definedNameIsValid stays
            /// false.
            /// </summary>
            public SavedDefinedName(int localSheetId,
                                     string name,
                                     string rangeString)
            {
                definedNameString = rangeString;

                // Only single-area, sheet-qualified references without #REF! are parsed. For
                // example Sheet1!$A$1:$B$5 passes, while Sheet1!$A$1,Sheet1!$C$3 or a bare
                // constant such as 0.5 goes to the else branch and is later stored as a raw
                // defined name.
                if (rangeString.IndexOf("#REF!") == -1 &&
                    rangeString.IndexOf("!") != -1 &&
                    rangeString.IndexOf(",") == -1)
                {
                    // ParseRangeString also sets parentSheet, firstCell and lastCell; its result
                    // is true only when the first cell carried at least one '$'.
                    bool valid = ParseRangeString(GetFirstRangeString(rangeString));

                    // Pads whole-column references. With Sheet1!$A:$C the parsed cells are A and
                    // C, which become A1 and C1048576.
                    GetCellString(ref firstCell, 1);
                    GetCellString(ref lastCell, 1048576);
                    // All three tests must pass: an absolute first cell, a range that
                    // CellRange.IsSubrangeValid accepts, and no leading bracket marking another
                    // workbook.
                    definedNameIsValid = valid && CellRange.IsSubrangeValid(firstCell, lastCell) && !IsExternalReference(rangeString);
                }
                else
                {
                    // If the range is completely defined we have no way of telling
                    // what part of it was referenced by REF after it had been discarded.
                    // We should then consider it invalid.
                    definedNameIsValid = false;
                }

                // Scope is recorded in both branches because invalid names are still added to
                // DefinedNames with this sheet id.
                this.localSheetId = localSheetId;
                globalName = (localSheetId == -1);
                this.name = name;
            }

            /// <summary>
            /// True for text that begins with '[', with an apostrophe then '[', or with a double
            /// quote, an apostrophe and '['; these are the forms treated here as references into
            /// another workbook.
            /// </summary>
            private static bool IsExternalReference(string rangeString)
            {
                return (rangeString.StartsWith("\"'[") || rangeString.StartsWith("'[") || rangeString.StartsWith("["));
            }

            /// <summary>
            /// Appends defaultRow when the last character of cellStr is not numeric. cellStr must
            /// be non-empty, since Substring takes its final character.
            /// </summary>
            private void GetCellString(ref string cellStr, int defaultRow)
            {
                if (!Utilities.IsStringNumeric(cellStr.Substring(cellStr.Length - 1, 1)))
                {
                    cellStr += defaultRow.ToString();
                }
            }

            /// <summary>
            /// Returns the text before the first comma that lies outside a quoted sheet name. At
            /// each comma it checks whether the prefix holds an even number of apostrophes. For
            /// 'a,b'!A1,C1 the first cut leaves one apostrophe, so the next comma is tried and
            /// 'a,b'!A1 is returned. With no such comma, the whole string is returned.
            /// </summary>
            private string GetFirstRangeString(string rangeString)
            {
                string workString;
                int indexOfComma = -1;
                do
                {
                    indexOfComma = rangeString.IndexOf(",", indexOfComma + 1);
                    if (indexOfComma == -1)
                    {
                        workString = rangeString;
                        break;
                    }
                    else
                    {
                        workString = rangeString.Substring(0, indexOfComma);
                    }
                }
                while (Utilities.CountCharOccurenceInString(workString, '\'') % 2 != 0);

                return workString;
            }

            /// <summary>
            /// Splits at the last '!' so a '!' inside a quoted sheet name stays in the name. A
            /// quoted name drops its first character and the one before '!': for 'My Sheet'!$A$1
            /// the '!' is at 10, and Substring(1, 8) yields My Sheet.
            /// </summary>
            private bool ParseRangeString(string rangeString)
            {
                string[] oneRangeArr = new string[2];

                int lastIndexOfExclam = rangeString.LastIndexOf('!');
                parentSheet = rangeString.StartsWith("'") ?
                              rangeString.Substring(1, lastIndexOfExclam - 2) :
                              rangeString.Substring(0, lastIndexOfExclam);

                // Apostrophes inside quoted sheet names are written doubled, so 'It''s' yields
                // It's.
                if (parentSheet.Contains("''"))
                {
                    parentSheet = parentSheet.Replace("''", "'");
                }

                // The part after '!' is split on ':'. A single cell gives one element, and
                // lastCell then equals firstCell.
                oneRangeArr = rangeString.Substring(lastIndexOfExclam + 1).Split(new char[] { ':' });

                firstCell = oneRangeArr[0].Replace("$", "");
                lastCell = oneRangeArr.Length > 1 ? oneRangeArr[1].Replace("$", "") : firstCell;

                // The '$' characters were removed above, so a shorter result means the first cell
                // had an absolute marker. A1 returns false, while $A$1 or $A1 returns true.
                return firstCell.Length < oneRangeArr[0].Length;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Indexed color palette. ReadStyles loads it with defaults, any &lt;colors&gt; entries
        /// overwrite it from index 0, and ConvertIndexes reads it.
        /// </summary>
        private Color[] colors;
        private bool preserveTemplate;
        /// <summary>
        /// Image bytes keyed by media part path, created on first use, so anchors that embed the
        /// same picture share one stream.
        /// </summary>
        private Dictionary<string, MemoryStream> picturePaths;

        /// <summary>
        /// Shared strings in file order; a cell of type "s" stores its position in this list.
        /// </summary>
        private List<string> strings = new List<string>();
        /// <summary>
        /// Number format codes keyed by numFmtId; ReadNumberFormats sets each &lt;numFmt&gt; entry
        /// of styles.xml into it.
        /// </summary>
        private NumberFormatCollection numberFormats = new NumberFormatCollection(true);
        /// <summary>
        /// Fonts, fills and borders in file order; an xf's fontId, fillId and borderId are
        /// positions in these three lists.
        /// </summary>
        private List<ExcelFontData> fonts = new List<ExcelFontData>();
        private List<FillPatternData> fillPatterns = new List<FillPatternData>();
        private List<BordersData> borders = new List<BordersData>();
        /// <summary>
        /// One CellStyle per cellXfs &lt;xf&gt;, in file order, so a cell's or row's s attribute
        /// indexes it directly.
        /// </summary>
        private List<CellStyle> cellStyles = new List<CellStyle>();
        /// <summary>
        /// Defined names collected from workbook.xml. ReadWorksheets resolves them, and
        /// shared-formula parsing also checks them so that names are not taken for cell references.
        /// </summary>
        private List<SavedDefinedName> savedDefinedNames = new List<SavedDefinedName>();

        #endregion

        #region Constructors

        /// <summary>
        /// With preserveTemplate, a preservation object holding the workbook part's content type is
        /// attached to excelFile.Tag. Later template steps cast Tag to this type, so it must exist
        /// before Construct runs.
        /// </summary>
        public XlsxReadDirector(PackageBuilderBase builder, ExcelFile excelFile, bool preserveTemplate)
            : base(builder, excelFile)
        {
            this.preserveTemplate = preserveTemplate;
            if (preserveTemplate)
            {
                XlsxExcelFilePreservationData preservationData =
                    new XlsxExcelFilePreservationData { WorkbookContentType = (string)builder.Parts[workbookXmlPath] };
                excelFile.Tag = preservationData;
            }
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Runs the read stages in dependency order. Cell values index into strings and cellStyles,
        /// so both must be filled before any worksheet is read.
        /// </summary>
        public override void Construct()
        {
            ReadSharedStrings();
            ReadStyles();
            ReadWorksheets();
            ReadDocumentProperties();
            // Only records chart media paths in the preservation data and reads no cell content,
            // so it can run after the worksheets.
            PreserveChartImages();
            // Clean indexes that have been used in shared styles because they are going to
            // be used by using system. They are not needed anymore.
            CleanAllIndexes();
            // Empty the CellStyleCache add queue to prevent possible changes
            // of ExcelFile if it is being reused and to free the memory.
            excelFile.CellStyleCache.EmptyAddQueue();
        }

        /// <summary>
        /// For template preservation, records each image that a chart part references, mapping its
        /// package path to the content type listed for that path in builder.Parts.
        /// </summary>
        private void PreserveChartImages()
        {
            if (!preserveTemplate)
                return;

            // Check if there are any media folders in xml path that can be used from charts.
            // We should also track its reference.
            Dictionary<string, string> chartMediaRelsDic = null;
            // builder.Parts maps part paths to content types, so comparing the value finds chart
            // parts and the key gives the path whose relationships are loaded.
            foreach (DictionaryEntry entry in builder.Parts)
            {
                if (entry.Value.Equals(chartsContentType))
                {
                    // Check if the file in question references some shared media.
                    var rels = new SpreadsheetRelationshipCollection();
                    rels.LoadRels((string)entry.Key, builder);
                    foreach (SpreadsheetRelationship rel in rels)
                    {
                        // Targets are relative to the chart folder: ../media/image1.png becomes
                        // /xl/media/image1.png after the '..' replacement. A repeated path just
                        // overwrites the same entry.
                        if (rel.Type == imageRelationshipSchema)
                        {
                            // The dictionary is created at the first image found, so
                            // ChartMediaRels stays unset when no chart references an image.
                            if (chartMediaRelsDic == null)
                            {
                                XlsxExcelFilePreservationData preservationData = (XlsxExcelFilePreservationData)excelFile.Tag;
                                chartMediaRelsDic = preservationData.ChartMediaRels = new Dictionary<string, string>();
                            }

                            // Replace .. with xl to get right paths.
                            string path = rel.Target.Replace("..", "/xl");
                            // Indicate that it must be there.
                            chartMediaRelsDic[path] = (string)builder.Parts[path];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds strings with one entry per &lt;si&gt;: the text of its &lt;t&gt; children
        /// concatenated across rich-text runs, with text inside phonetic &lt;rPh&gt; runs left out.
        /// The part is optional; when it is absent the list stays empty.
        /// </summary>
        private void ReadSharedStrings()
        {
            if (!builder.Parts.Contains(sharedStringsXmlPath))
                return;

            using (Stream stream = builder.GetPart(sharedStringsXmlPath))
                using (XmlTextReader reader = new XmlTextReader(stream))
                {
                    reader.XmlResolver = null;
                    string str = null;
                    bool phoneticText = false;

                    // Walks nodes flat instead of recursing. End tags close an <si> (store and
                    // reset) or an <rPh> (phonetic mode off), and start tags set state or read
                    // text.
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            if (reader.NodeType != XmlNodeType.EndElement)
                                continue;

                            switch (reader.LocalName)
                            {
                                // Stores the accumulated text. If the <si> held no <t> outside
                                // phonetic runs, str is still null and null is stored.
                                case "si":
                                    strings.Add(str);
                                    str = null;
                                    continue;
                                case "rPh":
                                    phoneticText = false;
                                    continue;
                                default:
                                    continue;
                            }
                        }

                        switch (reader.LocalName)
                        {
                            case "si":
                                phoneticText = false;
                                // A non-empty <si> is stored at its end tag. An empty <si/> has no
                                // end tag, so it is stored here as an empty string to keep
                                // positions aligned with the indexes cells use.
                                if (!reader.IsEmptyElement)
                                    continue;

                                strings.Add(string.Empty);
                                continue;
                            case "rPh":
                                // An empty <rPh/> has no end tag to clear the flag, so phonetic
                                // mode is entered only for a non-empty one.
                                if (reader.IsEmptyElement)
                                    continue;

                                phoneticText = true;
                                continue;
                            case "t":
                                // Text inside a phonetic run is reading guidance, not part of the
                                // cell text.
                                if (phoneticText)
                                    continue;

                                // The first run starts the string, and later runs fall through to
                                // the append after the switch. ReadOpenXMLString decodes escape
                                // sequences in each run separately.
                                if (str == null)
                                {
                                    str = ReadOpenXMLString(reader.ReadString());
                                    continue;
                                }

                                break;
                            default:
                                continue;
                        }

                        str += ReadOpenXMLString(reader.ReadString());
                    }
                }
        }

        /// <summary>
        /// Reads styles.xml section by section into the lists, then ConvertIndexes resolves palette
        /// colors and links each xf to its parts. The conversion waits until the end because
        /// &lt;colors&gt;, which can replace palette entries, comes after fonts, fills, borders and
        /// cellXfs in the style sheet.
        /// </summary>
        private void ReadStyles()
        {
            Stream stream = builder.GetPart(stylesXmlPath);

            // Fills colors with the default palette before any section is read, so a later
            // <colors> section can overwrite entries.
            XLSFileReader.LoadDefaultPalette(ref colors);

            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.XmlResolver = null;
                reader.MoveToContent();
                // callReader is false when the previous step (ReadOuterXml or Skip) already moved
                // the reader to the next node; calling Read again would pass over that node
                // unseen.
                bool callReader = true;
                while (!callReader || reader.Read())
                {
                    callReader = true;
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case "numFmts":
                                ReadNumberFormats(reader);
                                break;
                            case "fonts":
                                ReadFonts(reader);
                                break;
                            case "fills":
                                ReadFills(reader);
                                break;
                            case "borders":
                                ReadBorders(reader);
                                break;
                            case "cellXfs":
                                ReadCellXfs(reader);
                                break;
                            case "colors":
                                ReadColors(reader);
                                break;
                            // Without preservation there is no Skip, so the loop steps into dxfs
                            // or extLst, and their children are skipped one by one by the default
                            // case.
                            case "dxfs":
                                if (preserveTemplate)
                                {
                                    ((XlsxExcelFilePreservationData)excelFile.Tag).DxfsStyleOuterString = reader.ReadOuterXml();
                                    callReader = false;
                                }
                                break;
                            case "extLst":
                                if (preserveTemplate)
                                {
                                    ((XlsxExcelFilePreservationData)excelFile.Tag).ExtLstOuterString = reader.ReadOuterXml();
                                    callReader = false;
                                }
                                break;
                            default:
                                // Unhandled sections such as cellStyleXfs or cellStyles are
                                // skipped whole, leaving the reader on the following node.
                                reader.Skip();
                                callReader = false;
                                break;
                        }
                    }
                }
            }

            ConvertIndexes();
        }

        /// <summary>
        /// Reads each &lt;numFmt&gt; id and code until &lt;/numFmts&gt;. An empty &lt;numFmts/&gt;
        /// has no end tag, so the method returns at once rather than read on through the following
        /// sections.
        /// </summary>
        private void ReadNumberFormats(XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return;

            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "numFmts"))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "numFmt")
                {
                    int id = Utilities.GetReqAttrInt32(reader, "numFmtId");
                    string formatCode = Utilities.GetReqAttrString(reader, "formatCode");
                    numberFormats.SetNumberFormat(id, formatCode);
                }
            }
        }

        /// <summary>
        /// Builds one ExcelFontData per &lt;font&gt; from its child elements, adding it at
        /// &lt;/font&gt; or at an empty &lt;font/&gt;, and stops at &lt;/fonts&gt;. Size -1 and a
        /// null name mark values not given; they are filled from defaults when the font is added.
        /// </summary>
        private void ReadFonts(XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return;

            ExcelFontData fontData = new ExcelFontData(null, -1);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "b":
                            // Bold is stored as weight 700.
                            fontData.Weight = 700;
                            break;
                        case "i":
                            fontData.Italic = true;
                            break;
                        case "strike":
                            fontData.Strikeout = true;
                            break;
                        case "u":
                            // An <u> without val means single underline. val is matched
                            // case-insensitively against UnderlineStyle names, so an unknown value
                            // throws.
                            string str = reader.GetAttribute("val");
                            if (str == null)
                                str = "single";
                            fontData.UnderlineStyle = (UnderlineStyle)Enum.Parse(typeof(UnderlineStyle), str, true);
                            break;
                        case "vertAlign":
                            string val = Utilities.GetReqAttrString(reader, "val");
                            fontData.ScriptPosition = (ScriptPosition)Enum.Parse(typeof(ScriptPosition), val, true);
                            break;
                        case "sz":
                            // Sizes are kept in twentieths of a point: sz 11 becomes 220, and 10.5
                            // becomes 210.
                            fontData.Size = (int)(20 * Utilities.GetReqAttrFloat(reader, "val"));
                            break;
                        case "color":
                            // Color and ColorIndex are filled by reference; an indexed color is
                            // resolved to a palette color later in ConvertIndexes.
                            ReadColorElement(reader, ref fontData.Color, ref fontData.ColorIndex);
                            break;
                        case "name":
                            fontData.Name = Utilities.GetReqAttrString(reader, "val");
                            break;
                        case "font":
                            // An empty <font/> has no end tag, so it is added here, holding only
                            // default values.
                            if (reader.IsEmptyElement)
                                AddFontDataCreateNew(ref fontData);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName == "font")
                    {
                        AddFontDataCreateNew(ref fontData);
                    }
                    else
                    {
                        if (reader.LocalName == "fonts")
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Fills a missing size and name from the workbook defaults, makes the first font of the
        /// file the new workbook default, adds the font, and gives the caller a fresh instance so
        /// later elements do not change the stored one. If the first font has name X and size 220,
        /// DefaultFontName and DefaultFontSize become X and 220, and later fonts are defaulted from
        /// those.
        /// </summary>
        private void AddFontDataCreateNew(ref ExcelFontData fontData)
        {
            if (fontData.Size == -1)
                fontData.Size = excelFile.DefaultFontSize;

            if (fontData.Name == null)
                fontData.Name = excelFile.DefaultFontName;

            if (fonts.Count == 0)
            {
                excelFile.DefaultFontName = fontData.Name;
                excelFile.DefaultFontSize = fontData.Size;
            }

            fonts.Add(fontData);
            fontData = new ExcelFontData(null, -1);
        }

        #region retrieving theme colors

        /// <summary>
        /// Maps a theme color index to a fixed color: 1 gives the system window-text color, 2 to 11
        /// give fixed RGB strings, and any other index, including 0, gives the system window color.
        /// </summary>
        private static Color GetRGBStringFromThemeIndex(int themeIndex)
        {
            string str = null;
            switch (themeIndex)
            {
                case 2:
                    str = "EEECE1";
                    break;
                case 1:
                    return SystemColors.WindowText;
                case 3:
                    str = "1F497D";
                    break;
                case 4:
                    str = "4F81BD";
                    break;
                case 5:
                    str = "C0504D";
                    break;
                case 6:
                    str = "9BBB59";
                    break;
                case 7:
                    str = "8064A2";
                    break;
                case 8:
                    str = "4BACC6";
                    break;
                case 9:
                    str = "F79646";
                    break;
                case 10:
                    str = "0000FF";
                    break;
                case 11:
                    str = "800080";
                    break;
                default:
                    return SystemColors.Window;
            }
            return Utilities.RgbStringToColor(str);
        }

        #endregion

        /// <summary>
        /// Applies the first color form present. rgb sets the color directly, indexed sets only the
        /// palette index for ConvertIndexes, and theme sets a theme color, tinted when tint is
        /// nonzero. With none of these attributes both outputs keep their earlier values.
        /// </summary>
        private static void ReadColorElement(XmlReader reader, ref Color color, ref int colorIndex)
        {
            // Look for an RGB attribute.
            string rgb = reader.GetAttribute("rgb");
            if (rgb != null)
            {
                color = Utilities.RgbStringToColor(rgb);
                return;
            }

            // Check for indexed color.
            string indexed = reader.GetAttribute("indexed");
            if (indexed != null)
            {
                colorIndex = Int32.Parse(indexed);
                return;
            }

            // Check for theme color.
            int themeIndex = Utilities.GetOptAttrInt32(reader, "theme", -1);
            if (themeIndex != -1)
            {
                Color c = GetRGBStringFromThemeIndex(themeIndex);
                float tint = Utilities.GetOptAttrFloat(reader, "tint", 0f);
                // A tint of 0 or a missing tint keeps the theme color as is; otherwise each
                // channel is moved toward 255 or toward 0.
                color = tint == 0 ? c : GetTintColor(c, tint);
            }
        }

        /// <summary>
        /// Applies the same tint to red, green and blue independently. Color.FromArgb with three
        /// components gives an opaque color.
        /// </summary>
        private static Color GetTintColor(Color color, float tint)
        {
            int r = TintColorComponent(color.R, tint);
            int g = TintColorComponent(color.G, tint);
            int b = TintColorComponent(color.B, tint);

            return Color.FromArgb(r, g, b);
        }

        // This method computes the tinted lumuniance as specified in OOXML.
        // http://msdn.microsoft.com/en-us/library/documentformat.openxml.spreadsheet.colors.aspx
        // urn:schemas-microsoft-com:office:spreadsheet#TintAndShade
        //
        // The tint value is stored as a value from -1.0 to 1.0, where -1.0 means 100% darken and
        // 1.0 means 100% lighten. Also, 0.0 means no change.
        private static int TintColorComponent(byte lum, float tint)
        {
            // Negative tint darkens by scaling: lum 200 with tint -0.25 gives (int)(200 * 0.75) =
            // 150.
            if (tint < 0)
                return (int)(lum * (1f + tint));

            int issat = 255;

            // Positive tint blends toward 255 as lum*(1-tint) + 255*tint. Lum 100 with tint 0.5
            // gives 50 + 127.5, truncated to 177; tint 0 leaves the value unchanged.
            return (int)(lum * (1f - tint) + (issat - (issat * (1.0 - tint))));
        }

        /// <summary>
        /// Builds one FillPatternData per &lt;fill&gt;, added at &lt;/fill&gt;, until
        /// &lt;/fills&gt;. Only patternFill and its fgColor and bgColor are read, so a fill of
        /// another kind is added with default pattern values.
        /// </summary>
        private void ReadFills(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
                return;

            FillPatternData fillPattern = new FillPatternData();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "patternFill":
                            string patternTypeStr = reader.GetAttribute("patternType");
                            // A patternFill without patternType leaves the pattern style at its
                            // default; continue here just moves on to the next node.
                            if (patternTypeStr == null)
                                continue;
                            fillPattern.PatternStyle = StringToFillPattern(patternTypeStr);
                            break;
                        case "fgColor":
                            ReadColorElement(reader, ref fillPattern.PatternForegroundColor,
                                             ref fillPattern.PatternForegroundColorIndex);
                            break;
                        case "bgColor":
                            ReadColorElement(reader, ref fillPattern.PatternBackgroundColor,
                                             ref fillPattern.PatternBackgroundColorIndex);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName == "fill")
                    {
                        fillPatterns.Add(fillPattern);
                        fillPattern = new FillPatternData();
                    }

                    // If we are finished with reading, break the loop.
                    if (reader.LocalName == "fills")
                        return;
                }
            }
        }

        private static FillPatternStyle StringToFillPattern(string patternTypeStr)
        {
            // Converts by numeric value. The name is parsed case-insensitively as an XlsxFillStyle
            // and its integer is reinterpreted as a FillPatternStyle, so the two enums must keep
            // matching values.
            int index = (int)Enum.Parse(typeof(XlsxFillStyle), patternTypeStr, true);
            return (FillPatternStyle)index;
        }

        /// <summary>
        /// Builds one BordersData per &lt;border&gt;. Each side element sets its style at a fixed
        /// slot (0 top, 1 bottom, 2 left, 3 right, 4 diagonal), and a following &lt;color&gt; goes
        /// into the slot of the side that is currently open. Diagonal directions come from the
        /// border element's diagonalUp and diagonalDown attributes, not from the diagonal element.
        /// </summary>
        private void ReadBorders(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
                return;

            BordersData bordersData = new BordersData();
            int currentBorder = -1;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        // The slot numbers double as IndividualBorder values in ReadBorder, so
                        // they must stay in step with that enum.
                        case "left":
                            currentBorder = 2;
                            ReadBorder(reader, bordersData, currentBorder);
                            break;
                        case "right":
                            currentBorder = 3;
                            ReadBorder(reader, bordersData, currentBorder);
                            break;
                        case "top":
                            currentBorder = 0;
                            ReadBorder(reader, bordersData, currentBorder);
                            break;
                        case "bottom":
                            currentBorder = 1;
                            ReadBorder(reader, bordersData, currentBorder);
                            break;
                        case "diagonal":
                            currentBorder = 4;
                            string diagonalStr = reader.GetAttribute("style");
                            // The diagonal style is stored without touching BordersUsed; the
                            // diagonal direction bits are set from the <border> attributes.
                            if (diagonalStr != null && diagonalStr != "none")
                                bordersData.BorderStyle[currentBorder] = (LineStyle)Enum.Parse(typeof(LineStyle), diagonalStr, true);
                            break;
                        case "color":
                            ReadColorElement(reader, ref bordersData.BorderColor[currentBorder],
                                             ref bordersData.BorderColorIndex[currentBorder]);
                            break;
                        case "border":
                            string diagonalUp = reader.GetAttribute("diagonalUp");
                            if (diagonalUp == "1")
                                bordersData.BordersUsed |= MultipleBorders.DiagonalUp;
                            string diagonalDown = reader.GetAttribute("diagonalDown");
                            if (diagonalDown == "1")
                                bordersData.BordersUsed |= MultipleBorders.DiagonalDown;
                            // An empty <border/> has no end tag, so it is stored here; any other
                            // border is stored at </border>.
                            if (reader.IsEmptyElement)
                                AddBordersDataCreateNew(ref bordersData);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    switch (reader.LocalName)
                    {
                        case "left":
                        case "right":
                        case "top":
                        case "bottom":
                        case "diagonal":
                            // Closing a side clears the slot, so a later <color> is not attached
                            // to that side.
                            currentBorder = -1;
                            break;
                        case "border":
                            AddBordersDataCreateNew(ref bordersData);
                            break;
                        case "borders":
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the finished borders and gives the caller a fresh instance for the next
        /// &lt;border&gt;.
        /// </summary>
        private void AddBordersDataCreateNew(ref BordersData bordersData)
        {
            borders.Add(bordersData);
            bordersData = new BordersData();
        }

        /// <summary>
        /// A side counts as used only when it has a style other than none. Its bit is then set in
        /// BordersUsed, and the style name is parsed case-insensitively into LineStyle, which
        /// throws on an unknown name.
        /// </summary>
        private static void ReadBorder(XmlTextReader reader, BordersData bordersData, int currentBorder)
        {
            string style = reader.GetAttribute("style");
            if (style != null && style != "none")
            {
                bordersData.BordersUsed |= CellBorder.MultipleFromIndividualBorder((IndividualBorder)currentBorder);
                bordersData.BorderStyle[currentBorder] = (LineStyle)Enum.Parse(typeof(LineStyle), style, true);
            }
        }

        /// <summary>
        /// Creates one CellStyle per &lt;xf&gt; in order; &lt;alignment&gt; and &lt;protection&gt;
        /// children change the most recent one. Protection values apply only when that xf had
        /// applyProtection="1".
        /// </summary>
        private void ReadCellXfs(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
                return;

            CellStyle cellStyle = null;
            bool applyProtection = false;
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "cellXfs"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "xf":
                            cellStyle = ReadXfElement(reader, out applyProtection);
                            cellStyles.Add(cellStyle);
                            break;
                        case "alignment":
                            ReadXfAlignment(reader, cellStyle);
                            break;
                        case "protection":
                            if (applyProtection)
                            {
                                // locked defaults to true and hidden to false when the attributes
                                // are missing.
                                cellStyle.Locked = Utilities.GetOptAttrBool01(reader, "locked", true);
                                cellStyle.FormulaHidden = Utilities.GetOptAttrBool01(reader, "hidden", false);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the numFmtId, fontId, fillId and borderId of an xf as indexes that ConvertIndexes
        /// later resolves. An index is kept unless its apply flag is exactly "0", so a missing flag
        /// counts as applied. ConvertIndexes follows only indexes above -1.
        /// </summary>
        private CellStyle ReadXfElement(XmlTextReader reader, out bool applyProtection)
        {
            CellStyle cellStyle = new CellStyle(excelFile);
            CellStyleData element = cellStyle.Element;

            element.Indexes = new CellStyleDataIndexes();

            string numFmtIdStr = reader.GetAttribute("numFmtId");
            string fontIdStr = reader.GetAttribute("fontId");
            string fillIdStr = reader.GetAttribute("fillId");
            string borderIdStr = reader.GetAttribute("borderId");
            string applyNumberFormatStr = reader.GetAttribute("applyNumberFormat");
            string applyFontStr = reader.GetAttribute("applyFont");
            string applyFillStr = reader.GetAttribute("applyFill");
            string applyBorderStr = reader.GetAttribute("applyBorder");

            try
            {
                if (applyNumberFormatStr != "0" && !string.IsNullOrEmpty(numFmtIdStr))
                {
                    element.Indexes.NumberFormatIndex = Int32.Parse(numFmtIdStr);
                }
                if (applyFontStr != "0" && !string.IsNullOrEmpty(fontIdStr))
                {
                    element.Indexes.FontIndex = Int32.Parse(fontIdStr);
                }
                if (applyFillStr != "0" && !string.IsNullOrEmpty(fillIdStr))
                {
                    element.Indexes.FillPatternIndex = Int32.Parse(fillIdStr);
                }
                if (applyBorderStr != "0" && !string.IsNullOrEmpty(borderIdStr))
                {
                    element.Indexes.BordersIndex = Int32.Parse(borderIdStr);
                }
            }
            catch (FormatException ex)
            {
                // A non-numeric id is rethrown as SpreadsheetException, carrying all eight
                // attribute strings so the failing value can be seen.
                throw new SpreadsheetException("Error reading XF element. Variables are: numFmtIdStr=" + numFmtIdStr +
                                               ", fontIdStr=" + fontIdStr + ", fillIdStr=" + fillIdStr + ", borderIdStr=" +
                                               borderIdStr + ", applyNumberFormatStr=" + applyNumberFormatStr +
                                               ", applyFontStr=" + applyFontStr + ", applyFillStr=" + applyFillStr +
                                               ", applyBorderStr=" + applyBorderStr + ", ", ex);
            }

            // Alignment properties are marked as used only through applyAlignment; the values
            // themselves come from a later <alignment> child.
            if (Utilities.GetOptAttrBool01(reader, "applyAlignment", false))
                cellStyle.UseFlags |= CellStyleData.Properties.AlignmentRelated;

            applyProtection = Utilities.GetOptAttrBool01(reader, "applyProtection", false);

            return cellStyle;
        }

        /// <summary>
        /// Applies each alignment attribute only when it is present. Enum names are parsed
        /// case-insensitively, so an unknown name throws.
        /// </summary>
        private void ReadXfAlignment(XmlTextReader reader, CellStyle cellStyle)
        {
            string horizontalStr = reader.GetAttribute("horizontal");
            if (!string.IsNullOrEmpty(horizontalStr))
            {
                // The file's centerContinuous value is named centerAcross in
                // HorizontalAlignmentStyle.
                if (horizontalStr == "centerContinuous")
                    horizontalStr = "centerAcross";

                cellStyle.HorizontalAlignment = (HorizontalAlignmentStyle)Enum.Parse(typeof(HorizontalAlignmentStyle), horizontalStr, true);
            }

            string verticalStr = reader.GetAttribute("vertical");
            if (!string.IsNullOrEmpty(verticalStr))
            {
                cellStyle.VerticalAlignment = (VerticalAlignmentStyle)Enum.Parse(typeof(VerticalAlignmentStyle), verticalStr, true);
            }

            string indentStr = reader.GetAttribute("indent");
            if (!string.IsNullOrEmpty(indentStr))
            {
                cellStyle.Indent = Int32.Parse(indentStr);
            }

            string rotateAngleStr = reader.GetAttribute("textRotation");
            if (!string.IsNullOrEmpty(rotateAngleStr))
            {
                int rotateAngle = Int32.Parse(rotateAngleStr);
                // 255 marks stacked vertical text. Values from 91 to 180 become downward angles,
                // so 135 becomes 90 - 135 = -45; other values, normally 0 to 90, are used as they
                // are.
                if (rotateAngle == 255)
                {
                    cellStyle.IsTextVertical = true;
                }
                else if ((rotateAngle > 90) && (rotateAngle <= 180))
                {
                    cellStyle.Rotation = 90 - rotateAngle;
                }
                else
                {
                    cellStyle.Rotation = rotateAngle;
                }
            }

            string wrapStr = reader.GetAttribute("wrapText");
            // Only the exact value "1" turns wrapping or shrink-to-fit on.
            if (wrapStr == "1")
            {
                cellStyle.WrapText = true;
            }

            string shrinkToFitStr = reader.GetAttribute("shrinkToFit");
            if (shrinkToFitStr == "1")
            {
                cellStyle.ShrinkToFit = true;
            }
        }

        /// <summary>
        /// Overwrites palette entries from index 0 in the order of the &lt;rgbColor&gt; elements.
        /// At the first entry, the palette array itself is handed to the workbook preservation data
        /// when one exists; because it is the same array, later entries also show there.
        /// </summary>
        private void ReadColors(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
                return;

            int colorIndex = 0;
            bool preserveColors = false;
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "colors"))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "rgbColor")
                {
                    string rgb = reader.GetAttribute("rgb");
                    if (rgb != null)
                    {
                        colors[colorIndex] = Utilities.RgbStringToColor(rgb);
                        colorIndex++;
                        if (!preserveColors)
                        {
                            preserveColors = true;
                            XlsxExcelFilePreservationData preservationData = excelFile.Tag as XlsxExcelFilePreservationData;
                            if (preservationData != null)
                                preservationData.IndexedColors = colors;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after all style sections are read. It resolves each palette index left in fonts,
        /// fills and borders into a color. It then copies the referenced number format, font, fill
        /// and border data into each cell style and sets the matching use flags.
        /// </summary>
        private void ConvertIndexes()
        {
            foreach (ExcelFontData fontData in fonts)
                ConvertColorIndexIfNeeded(ref fontData.ColorIndex, ref fontData.Color, Color.Black);

            foreach (FillPatternData fillPatternData in fillPatterns)
            {
                ConvertColorIndexIfNeeded(ref fillPatternData.PatternForegroundColorIndex,
                                          ref fillPatternData.PatternForegroundColor, Color.Black);
                ConvertColorIndexIfNeeded(ref fillPatternData.PatternBackgroundColorIndex,
                                          ref fillPatternData.PatternBackgroundColor, Color.White);
            }

            foreach (BordersData bordersData in borders)
            {
                // Five slots per border set: top, bottom, left, right and diagonal.
                for (int i = 0; i < 5; i++)
                {
                    ConvertColorIndexIfNeeded(ref bordersData.BorderColorIndex[i], ref bordersData.BorderColor[i], Color.Black);
                }
            }

            foreach (CellStyle cellStyle in cellStyles)
            {
                CellStyleData cellStyleData = cellStyle.Element;
                CellStyleDataIndexes indexes = cellStyleData.Indexes;
                if (indexes.NumberFormatIndex > -1)
                {
                    // numberFormats is keyed by numFmtId, so the lookup uses the id rather than a
                    // list position.
                    cellStyleData.NumberFormat = (string)numberFormats[indexes.NumberFormatIndex];
                    cellStyle.UseFlags |= CellStyleData.Properties.NumberFormat;
                }

                if (indexes.FontIndex > -1)
                {
                    cellStyleData.FontData = fonts[indexes.FontIndex];
                    cellStyle.UseFlags |= CellStyleData.Properties.FontRelated;
                }

                if (indexes.FillPatternIndex > -1)
                {
                    FillPatternData fillPatternData = fillPatterns[indexes.FillPatternIndex];
                    cellStyleData.PatternStyle = fillPatternData.PatternStyle;
                    cellStyleData.PatternForegroundColor = fillPatternData.PatternForegroundColor;
                    cellStyleData.PatternBackgroundColor = fillPatternData.PatternBackgroundColor;
                    cellStyle.UseFlags |= CellStyleData.Properties.PatternRelated;
                }

                if (indexes.BordersIndex > -1)
                {
                    // Border styles, colors and the used-sides mask are taken from the entry at
                    // borderId.
                    BordersData bordersData = borders[indexes.BordersIndex];
                    cellStyleData.BorderStyle = bordersData.BorderStyle;
                    cellStyleData.BorderColor = bordersData.BorderColor;
                    cellStyleData.BordersUsed = bordersData.BordersUsed;
                }
            }
        }

        /// <summary>
        /// Drops the file-relative indexes from every style that was read; they only had meaning
        /// against the lists of this read.
        /// </summary>
        private void CleanAllIndexes()
        {
            foreach (CellStyle cellStyle in cellStyles)
            {
                cellStyle.Element.Indexes = null;
            }
        }

        /// <summary>
        /// Replaces color with the palette entry only while color still equals defaultColor, so an
        /// rgb or theme value read for the same item wins. The index is reset to -1 either way to
        /// mark it as handled. For example, a fill background read with only indexed="9" that still
        /// equals White takes the palette entry at 9.
        /// </summary>
        private void ConvertColorIndexIfNeeded(ref int colorIndex, ref Color color, Color defaultColor)
        {
            if (colorIndex != -1)
            {
                // Only if a color by the name of this index was not read earlier.
                if (color.ToArgb() == defaultColor.ToArgb())
                    color = ColorIndexToColor(colorIndex);

                colorIndex = -1;
            }
        }

        /// <summary>
        /// An index past the palette end falls back to entry 0 instead of throwing.
        /// </summary>
        private Color ColorIndexToColor(int colorIndex)
        {
            if (colorIndex > colors.Length - 1)
                colorIndex = 0;

            return colors[colorIndex];
        }

        /// <summary>
        /// Creates the sheets from workbook.xml, reads each worksheet part by position, then turns
        /// the saved defined names into named ranges, and finally selects the active sheet.
        /// </summary>
        private void ReadWorksheets()
        {
            ExcelWorksheetCollection sheets = excelFile.Worksheets;
            SpreadsheetRelationshipCollection workbookRelationships = new SpreadsheetRelationshipCollection();
            workbookRelationships.LoadRels(workbookXmlPath, builder);
            int activeSheet;
            
            // This method also reads defined names titles if there are any.
            string[] relativeWorksheetPathLocations = ReadFromWorkbookXml(sheets, workbookRelationships, out activeSheet);
            
            // Paths come back in the order the sheets were added, so index i pairs sheets[i] with
            // its part.
            for (int index = 0; index < relativeWorksheetPathLocations.Length; index++)
            {
                ReadWorksheet(sheets[index], relativeWorksheetPathLocations[index]);
            }
            
            string[] allSheetNames = sheets.SheetNames;
            // Names are resolved only here, after every sheet exists, because a range can point to
            // a sheet listed later.
            foreach (SavedDefinedName definedName in savedDefinedNames)
            {
                string name = definedName.name;
                string firstCell = definedName.firstCell;
                string lastCell = definedName.lastCell;
                bool globalName = definedName.globalName;
                int localSheetId = definedName.localSheetId;
                // A valid name whose sheet exists becomes a named range over the referenced cells:
                // a workbook-scoped name is stored on the sheet it points to, and a sheet-scoped
                // name on the sheet at localSheetId. Any other name, such as a formula or a
                // multi-area name, is added to DefinedNames as raw text with its scope.
                if (definedName.definedNameIsValid && 
                    Array.Exists(allSheetNames, delegate(string item) { return item == definedName.parentSheet; } ))
                {
                    ExcelWorksheet ws;
                    ws = globalName ?
                         sheets[definedName.parentSheet] : sheets[localSheetId];

                    ws.NamedRanges.Add(null, name, sheets[definedName.parentSheet].Cells.GetSubrange(firstCell, lastCell), globalName);
                }
                else
                {
                    excelFile.DefinedNames.AddDefinedName(name, definedName.definedNameString, localSheetId);
                }
            }
            
            // ReadFromWorkbookXml has already clamped activeSheet to the number of sheets added.
            sheets.ActiveWorksheet = sheets[activeSheet];
        }

        /// <summary>
        /// Scans workbook.xml once. Each &lt;sheet&gt; adds a worksheet and its part path,
        /// workbookView gives the active tab, definedName entries are saved, and workbookPr sets
        /// the 1904 date system before any cell is read. Chart sheets are not added, so positions
        /// count worksheets only.
        /// </summary>
        private string[] ReadFromWorkbookXml(
            ExcelWorksheetCollection sheets,
            SpreadsheetRelationshipCollection relationshipCollection,
            out int activeSheet)
        {
            relationshipCollection.GetTypeCount(worksheetContentType);
            List<string> fileLocations = new List<string>();
            int worksheetIndex = 0;
            activeSheet = 0;
            Stream stream = builder.GetPart(workbookXmlPath);

            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.XmlResolver = null;
                reader.MoveToContent();

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case "sheet":
                                string name = Utilities.GetReqAttrString(reader, "name");

                                // The relationship id links the sheet entry to its part through
                                // the workbook relationships; a sheet with an empty id is not
                                // added.
                                string relId = Utilities.GetReqAttrString(reader, "r:id");

                                if (string.IsNullOrEmpty(relId))
                                    continue;

                                SpreadsheetRelationship relationship = relationshipCollection[relId];

                                // Chart sheets have no cell data to read, so they get no worksheet
                                // and no path.
                                if (relationship.Type == charsheetRelType)
                                    continue;

                                // Only the file name of the target is kept and placed under
                                // /xl/worksheets/, so a target of worksheets/sheet2.xml becomes
                                // /xl/worksheets/sheet2.xml.
                                string sheetPath = "/xl/worksheets/" + Path.GetFileName(relationship.Target);
                                string state = reader.GetAttribute("state");
                                var sheet = sheets.Add(name);
                                // The sheetId is kept so the template can be written back with the
                                // same id.
                                if (preserveTemplate)
                                    sheet.Tag = new XlsxSheetPreservationData { SheetId = Utilities.GetReqAttrInt32(reader, "sheetId") };
                                if (state != null)
                                {
                                    if (state == "hidden")
                                    {
                                        sheet.Visibility = SheetVisibility.Hidden;
                                    }
                                    else if (state == "veryHidden")
                                    {
                                        sheet.Visibility = SheetVisibility.VeryHidden;
                                    }
                                }
                                fileLocations.Add(sheetPath);
                                worksheetIndex++;

                                continue;
                            case "workbookView":
                                string activeTabStr = reader.GetAttribute("activeTab");
                                if (string.IsNullOrEmpty(activeTabStr))
                                    continue;

                                // activeTab is used directly as a position among the added sheets.
                                activeSheet = Int32.Parse(activeTabStr);

                                continue;
                            case "definedName":
                                int localSheetId = Utilities.GetOptAttrInt32(reader, "localSheetId", -1);
                                string definedNameStr = Utilities.GetReqAttrString(reader, "name");

                                // The element text, such as Sheet1!$A$1:$B$4, is the range or
                                // formula that the name stands for.
                                string definedNameRange = reader.ReadString();
                                
                                SavedDefinedName definedName
                                    = new SavedDefinedName(localSheetId, definedNameStr, definedNameRange);
                                
                                savedDefinedNames.Add(definedName);

                                continue;

                            case "workbookPr":
                                excelFile.Use1904DateSystem = Utilities.GetOptAttrBool01(reader, "date1904", false);
                                continue;
                            default:
                                continue;
                        }
                    }
                }
            }

            // An activeTab past the last sheet selects the last one: activeTab 5 with three sheets
            // gives 2.
            if (activeSheet >= fileLocations.Count)
                activeSheet = fileLocations.Count - 1;

            return fileLocations.ToArray();
        }

        /// <summary>
        /// Loads the sheet's relationships, then walks the worksheet XML and hands each top-level
        /// element to its reader. Elements kept only for templates are stored as raw XML, and
        /// anything unhandled is skipped whole.
        /// </summary>
        private void ReadWorksheet(ExcelWorksheet ws, string sheetPath)
        {
            SpreadsheetRelationshipCollection relationshipCollection = new SpreadsheetRelationshipCollection();
            relationshipCollection.LoadRels(sheetPath, builder);
            XlsxSheetPreservationData preservationData;
            if (preserveTemplate)
            {
                // Ws.Tag contains SheetId which should not be overwritten.
                preservationData = (XlsxSheetPreservationData)ws.Tag;
                // Records which part the sheet came from, for template writing.
                preservationData.SourceSheetPath = sheetPath;
            }
            else
                preservationData = null;
            using (Stream stream = builder.GetPart(sheetPath))
            {
                using (XmlTextReader reader = new XmlTextReader(stream))
                {
                    reader.XmlResolver = null;
                    reader.MoveToContent();
                    bool callReader = true;
                    // When callReader is false, the reader already sits on the next node after
                    // ReadOuterXml or Skip. The EOF check ends the loop when that move reached the
                    // end of the document.
                    while ((!callReader && !reader.EOF) || reader.Read())
                    {
                        callReader = true;
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName)
                            {
                                case "sheetPr":
                                    ReadSheetProperties(ws, reader);
                                    break;
                                case "cols":
                                    ReadColumnInfos(ws, reader);
                                    break;
                                case "sheetData":
                                    ReadSheetData(ws, reader);
                                    break;
                                case "mergeCells":
                                    ReadMergedRanges(ws, reader);
                                    break;
                                case "printOptions":
                                    ReadPrintOptions(ws, reader);
                                    break;
                                case "pageSetup":
                                    ReadPageSetupSettings(ws, reader);
                                    break;
                                case "pageMargins":
                                    ReadPageMargins(ws, reader);
                                    break;
                                case "sheetViews":
                                    ReadViewOptions(ws, reader);
                                    break;
                                case "drawing":
                                    // The drawing's r:id is resolved through this sheet's
                                    // relationships to find the drawing part.
                                    ReadDrawings(ws, relationshipCollection[Utilities.GetReqAttrString(reader, "r:id")].Target);
                                    break;
                                case "legacyDrawing":
                                    ReadLegacyDrawing(ws, relationshipCollection, reader);
                                    break;
                                case "legacyDrawingHF":
                                    if (preserveTemplate)
                                    {
                                        // Only the path of the header/footer drawing is recorded;
                                        // the drawing itself is not read.
                                        preservationData.LegacyDrawingHFPath =
                                            Path.Combine(drawingXmlPath, 
                                                Path.GetFileName(relationshipCollection[Utilities.GetReqAttrString(reader, "r:id")].Target));
                                    }
                                    break;
                                case "sheetFormatPr":
                                    ReadDefaultColumnWidth(ws, reader);
                                    break;
                                case "sheetProtection":
                                    ReadSheetProtection(ws, reader);
                                    break;
                                case "autoFilter":
                                    if (preserveTemplate)
                                    {
                                        preservationData.AutoFilterOuterString = reader.ReadOuterXml();
                                        callReader = false;
                                    }
                                    break;
                                case "conditionalFormatting":
                                    if (preserveTemplate)
                                    {
                                        // A sheet can hold several conditionalFormatting blocks,
                                        // so each one is appended in file order.
                                        if (preservationData.ConditionalFormattingOuterString == null)
                                            preservationData.ConditionalFormattingOuterString = new List<string>();
                                        preservationData.ConditionalFormattingOuterString.Add(reader.ReadOuterXml());
                                        callReader = false;
                                    }
                                    break;
                                case "hyperlinks":
                                    ReadHyperlinks(ws, reader, relationshipCollection);
                                    break;
                                case "headerFooter":
                                    SetHeaderFooter(ws, reader);
                                    break;
                                case "dataValidations":
                                    // Dates in validations depend on the 1904 setting, which
                                    // ReadFromWorkbookXml has already set.
                                    ws.DataValidations = DataValidationCollection.OpenXmlSerializer.ReadXml(reader, ws, excelFile.Use1904DateSystem);
                                    break;
                                case "tableParts":
                                    if (preserveTemplate)
                                    {
                                        preservationData.TablePartsOuterString = reader.ReadOuterXml();
                                        callReader = false;
                                    }
                                    break;
                                case "rowBreaks":
                                    ReadPageBreaks(ws, reader, "rowBreaks");
                                    break;
                                case "colBreaks":
                                    ReadPageBreaks(ws, reader, "colBreaks");
                                    break;
                                case "extLst":
                                    if (preserveTemplate)
                                    {
                                        preservationData.ExtLstOuterString = reader.ReadOuterXml();
                                        callReader = false;
                                    }
                                    break;
                                case "AlternateContent":
                                    if (preserveTemplate)
                                    {
                                        preservationData.McAlternateContent = reader.ReadOuterXml();
                                        callReader = false;
                                    }
                                    break;
                                case "controls":
                                    if (preserveTemplate)
                                    {
                                        preservationData.Controls = reader.ReadOuterXml();
                                        callReader = false;
                                    }
                                    break;
                                default:
                                    reader.Skip();
                                    callReader = false;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies settings only when sheet="1". The file's attributes mark actions that are
        /// blocked, so each Allow property is the negation, with the format's defaults. For
        /// example, inserting rows is allowed only when insertRows="0" is written, while selecting
        /// locked cells is allowed unless selectLockedCells="1".
        /// </summary>
        private static void ReadSheetProtection(ExcelWorksheet ws, XmlTextReader reader)
        {
            bool isEnabled = Utilities.GetOptAttrBool01(reader, "sheet", false);
            WorksheetProtection protectionSettings;
            if (isEnabled)
            {
                ws.Protected = true;
                protectionSettings = ws.ProtectionSettings;
                string passwordHash = reader.GetAttribute("password");
                if (passwordHash != null)
                    protectionSettings.PasswordHash = ushort.Parse(passwordHash, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                protectionSettings.AllowEditingObjects = !Utilities.GetOptAttrBool01(reader, "objects", false);
                protectionSettings.AllowEditingScenarios = !Utilities.GetOptAttrBool01(reader, "scenarios", false);
                protectionSettings.AllowFormattingCells = !Utilities.GetOptAttrBool01(reader, "formatCells", true);
                protectionSettings.AllowFormattingColumns = !Utilities.GetOptAttrBool01(reader, "formatColumns", true);
                protectionSettings.AllowFormattingRows = !Utilities.GetOptAttrBool01(reader, "formatRows", true);
                protectionSettings.AllowInsertingColumns = !Utilities.GetOptAttrBool01(reader, "insertColumns", true);
                protectionSettings.AllowInsertingRows = !Utilities.GetOptAttrBool01(reader, "insertRows", true);
                protectionSettings.AllowInsertingHyperlinks = !Utilities.GetOptAttrBool01(reader, "insertHyperlinks", true);
                protectionSettings.AllowDeletingColumns = !Utilities.GetOptAttrBool01(reader, "deleteColumns", true);
                protectionSettings.AllowDeletingRows = !Utilities.GetOptAttrBool01(reader, "deleteRows", true);
                protectionSettings.AllowSelectingLockedCells = !Utilities.GetOptAttrBool01(reader, "selectLockedCells", false);
                protectionSettings.AllowSorting = !Utilities.GetOptAttrBool01(reader, "sort", true);
                protectionSettings.AllowUsingAutoFilter = !Utilities.GetOptAttrBool01(reader, "autoFilter", true);
                protectionSettings.AllowUsingPivotTableReports = !Utilities.GetOptAttrBool01(reader, "pivotTables", true);
                protectionSettings.AllowSelectingUnlockedCells = !Utilities.GetOptAttrBool01(reader, "selectUnlockedCells", false);
            }
        }

        /// <summary>
        /// Adds one break per &lt;brk&gt;, using the id as stored. A break with a nonzero min or
        /// max is added with that span, and one without is added by id alone. rowBreaks feed
        /// HorizontalPageBreaks and colBreaks feed VerticalPageBreaks.
        /// </summary>
        private static void ReadPageBreaks(ExcelWorksheet ws, XmlTextReader reader, string elementName)
        {
            bool isRowBreaks = elementName == "rowBreaks";
            if (reader.IsEmptyElement)
                return;

            while (reader.Read() && ((reader.NodeType != XmlNodeType.EndElement) || (reader.LocalName != elementName)))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "brk")
                {
                    int id = Utilities.GetOptAttrInt32(reader, "id", 0);
                    int min = Utilities.GetOptAttrInt32(reader, "min", 0);
                    int max = Utilities.GetOptAttrInt32(reader, "max", 0);
                    if (min != 0 || max != 0)
                    {
                        if (isRowBreaks)
                        {
                            ws.HorizontalPageBreaks.Add(id, min, max);
                        }
                        else
                        {
                            ws.VerticalPageBreaks.Add(id, min, max);
                        }
                    }
                    else
                    {
                        if (isRowBreaks)
                        {
                            ws.HorizontalPageBreaks.Add(id);
                        }
                        else
                        {
                            ws.VerticalPageBreaks.Add(id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The attribute flags are read before the empty-element check because an empty
        /// &lt;headerFooter/&gt; can still carry them. For each of the six text elements,
        /// ReadElementString leaves the reader on the following node, so callReader is set false to
        /// examine that node before reading on.
        /// </summary>
        private static void SetHeaderFooter(ExcelWorksheet ws, XmlTextReader reader)
        {
            SheetHeaderFooter headerFooter = ws.HeadersFooters;
            headerFooter.AlignWithMargins = Utilities.GetOptAttrBool01(reader, "alignWithMargins", true);
            headerFooter.ScaleWithDoc = Utilities.GetOptAttrBool01(reader, "scaleWithDoc", true);
            headerFooter.DifferentFirst = Utilities.GetOptAttrBool01(reader, "differentFirst", false);
            headerFooter.DifferentOddEven = Utilities.GetOptAttrBool01(reader, "differentOddEven", false);

            if (reader.IsEmptyElement)
                return;

            bool callReader = true;
            while ((!callReader || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "headerFooter"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    callReader = false;
                    switch (reader.LocalName)
                    {
                        case "evenFooter":
                            headerFooter.EvenFooter = reader.ReadElementString();
                            break;
                        case "evenHeader":
                            headerFooter.EvenHeader = reader.ReadElementString();
                            break;
                        case "firstFooter":
                            headerFooter.FirstFooter = reader.ReadElementString();
                            break;
                        case "firstHeader":
                            headerFooter.FirstHeader = reader.ReadElementString();
                            break;
                        case "oddFooter":
                            headerFooter.Footer = reader.ReadElementString();
                            break;
                        case "oddHeader":
                            headerFooter.Header = reader.ReadElementString();
                            break;
                        default:
                            callReader = true;
                            break;
                    }
                }
                else
                    callReader = true;
            }
        }

        /// <summary>
        /// Applies each &lt;col&gt; span to the columns. min and max are one-based and inclusive.
        /// Widths are stored in 1/256 of a character, so width 8.43 becomes (int)2158.08 = 2158,
        /// and the column style is the cell style at the style index.
        /// </summary>
        private void ReadColumnInfos(ExcelWorksheet ws, XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return;

            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "cols"))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "col")
                {
                    int firstIndex = Utilities.GetReqAttrInt32(reader, "min");
                    int lastIndex = Utilities.GetReqAttrInt32(reader, "max");

                    bool customWidth = Utilities.GetOptAttrBool01(reader, "customWidth", false);
                    float attrfloat = Utilities.GetOptAttrFloat(reader, "width", 0);

                    int outlineLevel;
                    bool collapsed;
                    bool hidden;
                    ReadHiddenOutlineCollapsed(reader, out outlineLevel, out collapsed, out hidden);

                    CellStyle columnCellStyle = GetStyleFromAttribute(reader, "style");

                    // Min and max are 1 greater than zero-based indexes.
                    ws.Columns.SetMultipleColumnsRows(firstIndex - 1, lastIndex - 1, 255,
                                                      customWidth, (int)(attrfloat * 256), outlineLevel, collapsed, hidden, columnCellStyle);
                }
            }
        }

        /// <summary>
        /// Reads the outline attributes shared by rows and columns; missing ones give level 0, not
        /// collapsed and not hidden.
        /// </summary>
        private static void ReadHiddenOutlineCollapsed(XmlReader reader, out int outlineLevel, out bool collapsed, out bool hidden)
        {
            outlineLevel = Utilities.GetOptAttrInt32(reader, "outlineLevel", 0);
            collapsed = Utilities.GetOptAttrBool01(reader, "collapsed", false);
            hidden = Utilities.GetOptAttrBool01(reader, "hidden", false);
        }

        /// <summary>
        /// Reads rows and cells until &lt;/sheetData&gt;. Positions come from r attributes when
        /// present and otherwise continue from the previous row or cell. Values, formulas and
        /// inline text go to the current cell, and shared formulas are expanded from their master
        /// cell as they are met.
        /// </summary>
        private void ReadSheetData(ExcelWorksheet ws, XmlTextReader reader)
        {
            ExcelCell cell = null;
            string cellType = null;
            CellStyle cellStyle = null;

            object valueOrRef;
            string formula;
            int stringIndex;
            bool applyStyle = true;

            List<SharedFormulaTriplet> sharedFormulaByIndex = new List<SharedFormulaTriplet>();

            if (reader.IsEmptyElement)
                return;

            int currentRow = -1;
            int currentCol = -1;
            string cellReference = null;

            // The loop advances itself: cases that call ReadElementString already land on the next
            // node and clear callReader, so Read is called only for the other nodes.
            while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "sheetData")
            {
                bool callReader = true;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "row":
                            string rowRef = reader.GetAttribute("r");
                            // Row names are one-based, so RowNameToIndex turns r="5" into index 4.
                            // Without r, the row follows the previous one.
                            if (rowRef != null)
                                currentRow = ExcelRowCollection.RowNameToIndex(rowRef);
                            else
                                currentRow++;
                            // Column position restarts before the first column, so a cell without
                            // r lands in column 0.
                            currentCol = -1;
                            float rowHeightPoints = Utilities.GetOptAttrFloat(reader, "ht", 0f);
                            bool customHeight = Utilities.GetOptAttrBool01(reader, "customHeight", false);
                            bool customFormat = Utilities.GetOptAttrBool01(reader, "customFormat", false);
                            int outlineLevel;
                            bool collapsed, hidden;
                            ReadHiddenOutlineCollapsed(reader, out outlineLevel, out collapsed, out hidden);
                            // A row style applies only when customFormat is set.
                            CellStyle style = customFormat ? GetStyleFromAttribute(reader, "s") : null;
                            // Heights are stored in twentieths of a point: ht 15 becomes 300.
                            ws.Rows[currentRow].SetColumnRowPropertiesIfNeeded(customHeight, (int)(rowHeightPoints * 20),
                                                                               outlineLevel, collapsed, hidden, style);
                            break;
                        case "c":
                            cellStyle = null;
                            cellReference = reader.GetAttribute("r");
                            applyStyle = true;
                            if (cellReference != null)
                            {
                                // Sets both row and column from the reference, so C7 gives row 6
                                // and column 2, and the cell's r overrides the current row.
                                CellRange.PositionToRowColumn(cellReference, out currentRow, out currentCol);
                            }
                            else
                                currentCol++;
                            cell = ws.Rows[currentRow].AllocatedCells[currentCol];
                            cellType = reader.GetAttribute("t");
                            // A cell without s, or with an s past the styles read, keeps its
                            // existing style.
                            cellStyle = GetStyleFromAttribute(reader, "s");
                            if (cellStyle == null)
                                break;

                            cell.Style = cellStyle;

                            break;
                        case "f":
                            string sharedFormulaIndex = null;
                            string sharedFormulaRange = null;
                            string fType = reader.GetAttribute("t");
                            // A shared formula is either the master, with ref covering the range
                            // and the formula text, or a dependent that carries only si.
                            if (fType == "shared")
                            {
                                sharedFormulaRange = reader.GetAttribute("ref");
                                sharedFormulaIndex = reader.GetAttribute("si");
                            }
                            // A dependent's empty <f/> yields empty text, so formula is just "="
                            // there; it is used only for masters and ordinary formulas.
                            formula = "=" + reader.ReadElementString();
                            callReader = false;
                            // Style an be important when we preserve template.
                            if (!preserveTemplate)
                                applyStyle = false;
                            if (fType == "shared")
                            {
                                if (sharedFormulaRange != null)
                                {
                                    cell.Formula = formula;
                                    SharedParsedFormula parsedFormula = ParseFormula(formula);
                                    // Masters are stored by position so that si can index the list
                                    // directly. When the first master carries si="1", a null
                                    // placeholder takes position 0.
                                    if (sharedFormulaByIndex.Count == 0)
                                    {
                                        if (sharedFormulaIndex == "1")
                                        {
                                            // Indexes in files may start from 1.
                                            sharedFormulaByIndex.Add(null);
                                        }
                                    }
                                    sharedFormulaByIndex.Add(new SharedFormulaTriplet { RowIndex = currentRow, ColumnIndex = currentCol, ParsedFormula = parsedFormula });
                                }
                                else if (sharedFormulaIndex != null)
                                {
                                    // The dependent copies the master's references, shifted by its
                                    // own offset: master B2 with =A1+1 gives =A3+1 at B4.
                                    cell.Formula = GetFormulaFromSharedFormula(sharedFormulaByIndex[Convert.ToInt32(sharedFormulaIndex)], currentRow, currentCol);
                                }
                            }
                            else
                            {
                                cell.Formula = formula;
                            }
                            break;
                        case "v":
                            string content = reader.ReadElementString();
                            callReader = false;

                            // A cell without a t attribute holds a number.
                            if (cellType == null)
                                cellType = "n";

                            switch (cellType)
                            {
                                case "s":
                                    // Shared-string cells store a position in strings.
                                    stringIndex = Int32.Parse(content, CultureInfo.InvariantCulture);
                                    valueOrRef = strings[stringIndex];
                                    break;
                                case "b":
                                    stringIndex = Int32.Parse(content, CultureInfo.InvariantCulture);
                                    // Booleans must be 0 or 1; any other number throws.
                                    if (stringIndex == 1)
                                        valueOrRef = true;
                                    else if (stringIndex == 0)
                                        valueOrRef = false;
                                    else
                                        throw new SpreadsheetException("Error: boolean value not in correct format (0/1).");
                                    break;
                                case "n":
                                    // Parsed with invariant culture so 1.5 reads the same under
                                    // any locale, then passed through Utilities.TryCastingToInt
                                    // before it is stored.
                                    valueOrRef = Utilities.TryCastingToInt(Double.Parse(content, NumberStyles.Float, CultureInfo.InvariantCulture));
                                    break;
                                case "e":
                                case "str":
                                    valueOrRef = content;
                                    break;
                                // Inline strings carry their text in a <t> element, handled by the
                                // t case below.
                                case "inlineStr":
                                    valueOrRef = null;
                                    break;
                                default:
                                    valueOrRef = null;
                                    break;
                            }

                            // When a formula set applyStyle to false, that is when no template is
                            // preserved, the cached result in <v> is not stored.
                            if (!applyStyle)
                                continue;

                            // Only plain values are passed to CellStyle.DetectConvertDateTime with
                            // the cell's style and the 1904 setting, which can turn a serial
                            // number into a date value.
                            if (cell.Formula == null)
                            {
                                valueOrRef = CellStyle.DetectConvertDateTime(valueOrRef, cellStyle, excelFile.Use1904DateSystem);
                            }
                            cell.Value = valueOrRef;
                            break;
                        case "t":
                            // Text of an inline string, decoded by ReadOpenXMLString.
                            cell.Value = ReadOpenXMLString(reader.ReadElementString());
                            callReader = false;
                            break;
                    }
                }

                if (callReader)
                    reader.Read();
            }
        }

        /// <summary>
        /// Splits a formula into alternating literal text and reference templates. A small state
        /// machine collects identifiers made of letters, digits, $ and _, copies quoted strings
        /// untouched, and passes each finished identifier not followed by '(' to
        /// AnalizeCellReferenceInSharedFormulas. For =SUM(A1,$B2) the result is "=SUM(", [0,0],
        /// ",$B", [1,-1], ")".
        /// </summary>
        private SharedParsedFormula ParseFormula(string formula)
        {
            var result = new List<object>();
            var ret = new StringBuilder();
            StringBuilder workStr = null;
            int state = 0;

            foreach (char ch in formula)
            {
                switch (state)
                {
                    case 0:
                        if (Char.IsLetterOrDigit(ch) || ch == '$' || ch == '_')
                        {
                            state = 1;
                            workStr = new StringBuilder();
                            workStr.Append(ch);
                        }
                        else if (ch == '\"')
                        {
                            ret.Append(ch);
                            state = 2;
                        }
                        else
                        {
                            ret.Append(ch);
                        }
                        break;
                    case 1:
                        if (Char.IsLetterOrDigit(ch) || ch == '$' || ch == '_')
                        {
                            workStr.Append(ch);
                        }
                        else
                        {
                            string possibleCellReference = workStr.ToString();
                            string thirdPart, secondPart;
                            int[] templateIndexes;
                            // An identifier followed by '(' is a function name, so LOG10( is not
                            // read as column LOG, row 10.
                            if ((ch != '(') &&
                                ((templateIndexes = AnalizeCellReferenceInSharedFormulas(possibleCellReference,
                                                out thirdPart, out secondPart)) != null))
                            {
                                // An absolute column stays in the literal text before the
                                // template, and an absolute row starts the next literal after it,
                                // so the list keeps text at even and templates at odd positions.
                                if (thirdPart != null)
                                {
                                    ret.Append(thirdPart);
                                }
                                result.Add(ret.ToString());
                                result.Add(templateIndexes);

                                ret = new StringBuilder();

                                if (secondPart != null)
                                {
                                    ret.Append(secondPart);
                                }

                                ret.Append(ch);
                                state = 0;
                            }
                            else
                            {
                                ret.Append(possibleCellReference);
                                ret.Append(ch);
                                state = 0;
                            }
                        }
                        break;
                    case 2:
                        ret.Append(ch);
                        if (ch == '\"')
                            state = 0;
                        break;
                }
            }
            // If we end in state == 1 we must also test the last string.
            if (state == 1)
            {
                // An identifier at the very end, as in =A1, is analyzed here because no following
                // character triggered it; a trailing absolute row becomes the final literal.
                string possibleCellReference = workStr.ToString();
                string thirdPart, secondPart;
                int[] templateIndexes;
                if ((templateIndexes = AnalizeCellReferenceInSharedFormulas(possibleCellReference,
                                                out thirdPart, out secondPart)) != null)
                {
                    if (thirdPart != null)
                    {
                        ret.Append(thirdPart);
                    }
                    result.Add(ret.ToString());
                    result.Add(templateIndexes);
                    if (secondPart != null)
                    {
                        result.Add(secondPart);
                    }
                    return result;
                }
                else
                {
                    ret.Append(possibleCellReference);
                }
            }
            result.Add(ret.ToString());
            return result;
        }

        /// <summary>
        /// Checks if possibleCellReference actually references a cell.
        /// If it's a cell reference, we return int[2] { row, column } where hereafter is noted as x.
        /// If the row is absolute ("$"), x[0] = -1 and the row is returned in sufix.
        /// If the column is absolute ("$"), x[1] = -1 and the column is returned in prefix.
        /// If both the row and the column are absolute, it returns null.
        /// If possibleCellReference is a defined name, it returns null.
        /// </summary>
        /// <param name="possibleCellReference">Possible cell reference.</param>
        /// <param name="prefix">Absolute column part that is not adjusted.</param>
        /// <param name="sufix">Absolute row part that is not adjusted.</param>
        /// <returns>Row and column indexes, or null if it's not an adjustable cell reference.</returns>
        private int[] AnalizeCellReferenceInSharedFormulas(string possibleCellReference, out string prefix, out string sufix)
        {
            prefix = null;
            sufix = null;

            // A defined name such as TAX1 looks like column TAX, row 1, so known names are ruled
            // out first.
            if (IsNameInNamedRange(possibleCellReference))
                return null;

            bool dollarForRow = false;
            bool dollarForColumn = false;

            int row = 0;
            int column = 0;

            int state = 0;

            string columnName = "";
            string rowName = "";
            // States: 0 is the optional $ before the column, 1 the column letters, 2 the optional
            // $ before the row, and 3 the row digits. Any non-digit in the row part rejects the
            // text, as in A1B.
            foreach (char ch in possibleCellReference)
            {
                switch (state)
                {
                    case 0:
                        state = 1;
                        if (ch == '$')
                        {
                            dollarForColumn = true;
                        }
                        else
                        {
                            goto case 1;
                        }
                        break;
                    case 1:
                        if (Char.IsLetter(ch))
                        {
                            columnName += ch;
                        }
                        else
                        {
                            try
                            {
                                // Text that starts with a digit, or with '$' followed by a digit,
                                // has no column letters, so it is not a reference.
                                if (columnName == string.Empty)
                                    return null;
                                // Letters that ColumnNameToIndex rejects by throwing make the text
                                // a non-reference.
                                column = ExcelColumnCollection.ColumnNameToIndex(columnName);
                            }
                            catch
                            {
                                return null;
                            }
                            goto case 2;
                        }
                        break;
                    case 2:
                        state = 3;
                        if (ch == '$')
                        {
                            dollarForRow = true;
                        }
                        else
                        {
                            goto case 3;
                        }
                        break;
                    case 3:
                        if (Char.IsDigit(ch))
                        {
                            rowName += ch;
                        }
                        else
                        {
                            return null;
                        }
                        break;
                }
            }

            // Text made only of letters, such as TRUE, ends in state 1 with no row and is
            // rejected.
            if ((state != 3) && (String.IsNullOrEmpty(rowName)))
            {
                return null;
            }

            try
            {
                row = ExcelRowCollection.RowNameToIndex(rowName);
            }
            catch
            {
                return null;
            }

            // With both parts absolute the reference never shifts, so it is left as literal text.
            if ((dollarForRow) && (dollarForColumn))
            {
                return null;
            }

            int[] rowAndColumn = new int[2] { -1, -1 };

            if (dollarForRow)
            {
                sufix = "$" + rowName;
            }
            else
            {
                rowAndColumn[0] = row;
            }

            if (dollarForColumn)
            {
                prefix = "$" + columnName;
            }
            else
            {
                rowAndColumn[1] = column;
            }
            return rowAndColumn;
        }

        /// <summary>
        /// Rebuilds a dependent cell's formula. Literals at even positions are copied, and each
        /// template at an odd position is written with its column and row moved by the distance
        /// between this cell and the master. The -1 parts are skipped because their absolute text
        /// already sits in the neighbouring literals.
        /// </summary>
        private string GetFormulaFromSharedFormula(SharedFormulaTriplet formulaDefinition, int currentCellRow, int currentCellCol)
        {
            int originalRow = formulaDefinition.RowIndex;
            int originalColumn = formulaDefinition.ColumnIndex;
            SharedParsedFormula parsedFormula = formulaDefinition.ParsedFormula;

            var ret = new StringBuilder();

            for (int i = 0; i < parsedFormula.Count; i++)
            {
                if ((i % 2) == 0)
                {
                    ret.Append((string)parsedFormula[i]);
                }
                else
                {
                    int[] rowColArr = (int[])parsedFormula[i];

                    // If the string was a cell reference, first part is a string representing the column.
                    if (rowColArr[1] != -1)
                    {
                        // Template column 0 (A), with the master in column 1 and this cell in
                        // column 3, gives 0 + 3 - 1 = 2, written as C.
                        ret.Append(ExcelColumnCollection.ColumnIndexToName(rowColArr[1] + currentCellCol - originalColumn));
                    }

                    // Second part is a string representing the row.
                    if (rowColArr[0] != -1)
                    {
                        ret.Append(ExcelRowCollection.RowIndexToName(rowColArr[0] + currentCellRow - originalRow));
                    }
                }
            }
            return ret.ToString();
        }

        /// <summary>
        /// Compares case-sensitively against the names saved from workbook.xml and against the
        /// workbook's DefinedNames.
        /// </summary>
        private bool IsNameInNamedRange(string name)
        {
            foreach (SavedDefinedName savedName in savedDefinedNames)
            {
                if (savedName.name == name)
                    return true;
            }
            foreach (DefinedName namedRange in excelFile.DefinedNames)
            {
                if (namedRange.Name == name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the cell style at the index in the given attribute. A missing attribute or an
        /// index beyond the styles read yields null, and a non-numeric value throws.
        /// </summary>
        private CellStyle GetStyleFromAttribute(XmlReader reader, string attributeName)
        {
            string indexStr = reader.GetAttribute(attributeName);

            if (indexStr == null)
                return null;

            int index = Int32.Parse(indexStr, CultureInfo.InvariantCulture);

            if (index >= cellStyles.Count)
                return null;

            return cellStyles[index];
        }

        /// <summary>
        /// Marks each mergeCell ref range as merged; a ref without ':' names a single cell and is
        /// skipped.
        /// </summary>
        private void ReadMergedRanges(ExcelWorksheet ws, XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
                return;

            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "mergeCells"))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "mergeCell")
                {
                    string range = Utilities.GetReqAttrString(reader, "ref");
                    // Splitting into at most two parts turns A1:C3 into A1 and C3.
                    string[] subranges = range.Split(new char[] { ':' }, 2);
                    if (subranges == null || subranges.Length != 2)
                        continue;
                    ws.Cells.GetSubrange(subranges[0], subranges[1]).Merged = true;
                }
            }
        }

        /// <summary>
        /// Reads the code name (template only), fit-to-page and the outline summary positions;
        /// tabColor is kept as raw XML when preserving.
        /// </summary>
        private void ReadSheetProperties(ExcelWorksheet ws, XmlTextReader reader)
        {
            if (preserveTemplate)
            {
                string codeNameStr = reader.GetAttribute("codeName");
                if (codeNameStr != null)
                {
                    XlsxSheetPreservationData preservationData = (XlsxSheetPreservationData)ws.Tag;
                    preservationData.CodeName = codeNameStr;
                }
            }

            if (reader.IsEmptyElement)
                return;

            bool callReader = false;
            while ((callReader || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "sheetPr"))
            {
                callReader = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "pageSetUpPr":
                            ws.PrintOptions.FitToPage = Utilities.GetOptAttrBool01(reader, "fitToPage", false);
                            break;
                        case "outlinePr":
                            // If default is used not to overwrite a default which might have been set earlier.
                            ws.ViewOptions.OutlineRowButtonsBelow =
                                Utilities.GetOptAttrBool01(reader, "summaryBelow", ws.ViewOptions.OutlineRowButtonsBelow);
                            ws.ViewOptions.OutlineColumnButtonsRight =
                                Utilities.GetOptAttrBool01(reader, "summaryRight", ws.ViewOptions.OutlineColumnButtonsRight);
                            break;
                        case "tabColor":
                            if (preserveTemplate)
                            {
                                ((XlsxSheetPreservationData)ws.Tag).TabColor = reader.ReadOuterXml();
                                // Here the flag works the other way round: true means ReadOuterXml
                                // has already moved the reader, so the next pass examines the
                                // current node instead of reading again.
                                callReader = true;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies pageSetup attributes into the print options, each falling back to the format's
        /// default when missing.
        /// </summary>
        private void ReadPageSetupSettings(ExcelWorksheet ws, XmlTextReader reader)
        {
            ExcelPrintOptions po = ws.PrintOptions;

            bool fitToPage = po.FitToPage;
            int scale = Utilities.GetOptAttrInt32(reader, "scale", 100);

            // Excel doesn't allow 'percentScale' value to be bigger than 400 or less than 10,
            // therefore we will ignore this value and use a default which is 100.
            if (scale < 10 || scale > 400)
                scale = 100;

            po.AutomaticPageBreakScalingFactor = scale;
            // If fitToPage then scale will not apply and Automatic page break scaling factor will be overwriten
            // in the set method of FitToPage already. To not disrupt its value we do this:
            if (fitToPage)
                po.FitToPage = fitToPage;

            po.PaperSize = Utilities.GetOptAttrInt32(reader, "paperSize", 1);
            uint pageNumber = Utilities.GetOptAttrUInt32(reader, "firstPageNumber", 1);
            // firstPageNumber is read unsigned; values from Int32.MaxValue up are ignored, and the
            // earlier start page stays.
            if (pageNumber < Int32.MaxValue)
                po.StartPageNumber = (int)pageNumber;
            // Fit-to-page counts default to one page wide and one page tall.
            ws.PrintOptions.fitWorksheetWidthToPages = (ushort)Utilities.GetOptAttrInt32(reader, "fitToWidth", 1);
            ws.PrintOptions.fitWorksheetHeightToPages = (ushort)Utilities.GetOptAttrInt32(reader, "fitToHeight", 1);
            po.PrintBlackWhite = Utilities.GetOptAttrBool01(reader, "blackAndWhite", false);
            po.DraftQuality = Utilities.GetOptAttrBool01(reader, "draft", false);
            po.UseStartPageNumber = Utilities.GetOptAttrBool01(reader, "useFirstPageNumber", false);

            // Horizontal and vertical resolutions default to 600 when absent.
            po.PrintResolution = GetPrintResolutionFromString(reader.GetAttribute("horizontalDpi"), 600);
            po.VerticalPrintResolution = GetPrintResolutionFromString(reader.GetAttribute("verticalDpi"), 600);
#pragma warning disable 612,618
            // Set "Copies" property.
            po.NumberOfCopies = Utilities.GetOptAttrInt32(reader, "copies", 1);
#pragma warning restore 612,618

            po.Portrait = GetPortraitValue(reader.GetAttribute("orientation"), true);
            // cellComments asDisplayed and atEnd both turn note printing on, and only atEnd also
            // moves notes to the end; none or a missing value leaves both false.
            po.PrintCellNotes = GetPrintCellNotesValue(reader.GetAttribute("cellComments"), false);
            po.PrintNotesSheetEnd = GetPrintNotesSheetEndValue(reader.GetAttribute("cellComments"), false);
            po.PrintPagesInRows = GetPrintPagesInRowsValue(reader.GetAttribute("pageOrder"), false);
        }

        /// <summary>
        /// Each print flag is false when its attribute is missing.
        /// </summary>
        private void ReadPrintOptions(ExcelWorksheet ws, XmlTextReader reader)
        {
            ExcelPrintOptions prOpt = ws.PrintOptions;
            prOpt.PrintGridlines = Utilities.GetOptAttrBool01(reader, "gridLines", false);
            prOpt.PrintHeadings = Utilities.GetOptAttrBool01(reader, "headings", false);
            prOpt.HorizontalCentered = Utilities.GetOptAttrBool01(reader, "horizontalCentered", false);
            prOpt.VerticalCentered = Utilities.GetOptAttrBool01(reader, "verticalCentered", false);
        }

        #region print options

        /// <summary>
        /// Parses as unsigned; values above Int32.MaxValue fall back to the default, and negative
        /// or non-numeric text throws.
        /// </summary>
        private int GetPrintResolutionFromString(string str, int defaultResolution)
        {
            if (string.IsNullOrEmpty(str))
                return defaultResolution;

            uint res = uint.Parse(str);
            return (res <= Int32.MaxValue) ? (int)res : defaultResolution;
        }

#pragma warning disable 612, 618
        /// <summary>
        /// Values other than portrait or landscape keep the given default.
        /// </summary>
        private static bool GetPortraitValue(string attrStr, bool defaultValue)
        {
            if (attrStr != null)
            {
                if (attrStr == "portrait")
                    return true;

                if (attrStr == "landscape")
                    return false;
            }

            return defaultValue;
        }

        private static bool GetPrintCellNotesValue(string attrStr, bool defaultValue)
        {
            if (attrStr != null && (attrStr == "asDisplayed" || attrStr == "atEnd"))
                return true;

            return defaultValue;
        }

        private static bool GetPrintNotesSheetEndValue(string attrStr, bool defaultValue)
        {
            if (attrStr != null && attrStr == "atEnd")
                return true;

            return defaultValue;
        }
        
        /// <summary>
        /// overThenDown orders pages across first and gives true; downThenOver gives false, and
        /// other values keep the default.
        /// </summary>
        private static bool GetPrintPagesInRowsValue(string attrStr, bool defaultValue)
        {
            if (attrStr != null)
            {
                if (attrStr == "overThenDown")
                    return true;

                if (attrStr == "downThenOver")
                    return false;
            }

            return defaultValue;
        }
#pragma warning restore 612,618

        /// <summary>
        /// All six margins are read as required float attributes, in inches as the format stores
        /// them.
        /// </summary>
        private void ReadPageMargins(ExcelWorksheet ws, XmlTextReader reader)
        {
            ws.PrintOptions.TopMargin = Utilities.GetReqAttrFloat(reader, "top");
            ws.PrintOptions.BottomMargin = Utilities.GetReqAttrFloat(reader, "bottom");
            ws.PrintOptions.LeftMargin = Utilities.GetReqAttrFloat(reader, "left");
            ws.PrintOptions.RightMargin = Utilities.GetReqAttrFloat(reader, "right");
            ws.PrintOptions.HeaderMargin = Utilities.GetReqAttrFloat(reader, "header");
            ws.PrintOptions.FooterMargin = Utilities.GetReqAttrFloat(reader, "footer");
        }

        #endregion

        /// <summary>
        /// Applies only the sheetView whose workbookViewId is 0. The pane and selection elements
        /// that follow it are applied while sheetViewFirstTag is true, and those of other views are
        /// ignored.
        /// </summary>
        private void ReadViewOptions(ExcelWorksheet ws, XmlTextReader reader)
        {
            bool sheetViewFirstTag = false;
            if (reader.IsEmptyElement)
                return;

            string activePane = null;

            bool callReader = true;
            while ((!callReader || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "sheetViews"))
            {
                callReader = true;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "sheetView")
                    {
                        if (Utilities.GetReqAttrInt32(reader, "workbookViewId") == 0)
                        {
                            #region sheetView

                            GetFirstVisibleCellIndexes(ws, reader);

                            int zoomScale = Utilities.GetOptAttrInt32(reader, "zoomScaleNormal", -1);
                            // zoomScaleNormal takes priority over zoomScale when present; with
                            // neither, zoom is 100.
                            ws.ViewOptions.Zoom = (zoomScale == -1) ? Utilities.GetOptAttrInt32(reader, "zoomScale", 100) : zoomScale;
                            ws.ViewOptions.PageBreakViewZoom = Utilities.GetOptAttrInt32(reader, "zoomScaleSheetLayoutView", 100);

                            ws.ViewOptions.ShowFormulas = Utilities.GetOptAttrBool01(reader, "showFormulas", false);
                            ws.ViewOptions.ShowGridLines = Utilities.GetOptAttrBool01(reader, "showGridLines", true);
                            ws.ViewOptions.ShowSheetHeaders = Utilities.GetOptAttrBool01(reader, "showRowColHeaders", true);
                            ws.ViewOptions.ShowZeroValues = Utilities.GetOptAttrBool01(reader, "showZeros", true);
                            ws.ViewOptions.ShowColumnsFromRightToLeft = Utilities.GetOptAttrBool01(reader, "rightToLeft", false);
                            ws.ViewOptions.ShowOutlineSymbols = Utilities.GetOptAttrBool01(reader, "showOutlineSymbols", true);

                            ws.ViewOptions.ShowInPageBreakPreview = GetShowInPageBreakPreviewValue(reader.GetAttribute("view"), false);

                            #endregion

                            sheetViewFirstTag = true;
                        }
                        else
                            sheetViewFirstTag = false;
                    }
                    else if (reader.LocalName == "pane")
                    {
                        #region possible pane

                        // A pane without state is treated as split. activePane, top-left when
                        // missing, is remembered for choosing the selection.
                        if (sheetViewFirstTag != false)
                        {
                            string stateStr = reader.GetAttribute("state");
                            PanesState state = (stateStr == null) ? PanesState.Split :
                                               (PanesState)Enum.Parse(typeof(PanesState), stateStr, true);

                            float xSplit = Utilities.GetOptAttrFloat(reader, "xSplit", 0);

                            float ySplit = Utilities.GetOptAttrFloat(reader, "ySplit", 0);

                            string topLeftCell = reader.GetAttribute("topLeftCell");

                            activePane = reader.GetAttribute("activePane");
                            PanePosition activePanePosition = (activePane == null) ? PanePosition.TopLeft :
                                                              (PanePosition)Enum.Parse(typeof(PanePosition), activePane, true);
                            ws.Panes = new WorksheetPanes(state, xSplit, ySplit, topLeftCell, activePanePosition);
                        }

                        #endregion
                    }
                    else if (reader.LocalName == "selection")
                    {
                        #region selection

                        if (sheetViewFirstTag)
                        {
                            string selectionPane = reader.GetAttribute("pane");
                            // Only the selection of the active pane, or one with no pane
                            // attribute, sets the selected cells; with split or frozen panes the
                            // file can list one selection per pane.
                            if (selectionPane == null || selectionPane == activePane)
                            {
                                ws.ViewOptions.SelectedCells = ParseSqref(ws, reader.GetAttribute("sqref"));
                            }
                        }

                        # endregion
                    }
                }
            }
        }

        /// <summary>
        /// Uses only the first space-separated range, so "C2:G300 A1" gives C2:G300. A range the
        /// worksheet rejects with ArgumentException gives null, and a single cell such as A5
        /// becomes a one-cell range.
        /// </summary>
        private static CellRange ParseSqref(ExcelWorksheet worksheet, string value)
        {
            if (String.IsNullOrEmpty(value))
                return null;

            // An ActiveCell or multiple cells in a range.
            string sqrefFirst = value.Trim().Split(new char[] { ' ' })[0];
            // E.g. multiple cells: C2:G300.
            if (sqrefFirst.Contains(":"))
            {
                string[] rowOrColRangeArr = sqrefFirst.Split(new char[] { ':' });
                CellRange cellRange;
                try
                {
                    cellRange = worksheet.Cells.GetSubrange(rowOrColRangeArr[0], rowOrColRangeArr[1]);
                }
                catch (ArgumentException)
                {
                    cellRange = null;
                }

                return cellRange;
            }
            // IE. A5.
            return worksheet.Cells.GetSubrange(sqrefFirst, sqrefFirst);
        }

        /// <summary>
        /// topLeftCell D10 sets first visible row 9 and column 3; without the attribute the current
        /// values stay.
        /// </summary>
        private void GetFirstVisibleCellIndexes(ExcelWorksheet ws, XmlTextReader reader)
        {
            string topLeftCell = reader.GetAttribute("topLeftCell");
            if (topLeftCell != null)
            {
                int firstRow;
                int firstColumn;
                CellRange.PositionToRowColumn(topLeftCell, out firstRow, out firstColumn);
                ws.ViewOptions.FirstVisibleRow = firstRow;
                ws.ViewOptions.FirstVisibleColumn = firstColumn;
            }
        }

        private static bool GetShowInPageBreakPreviewValue(string attrStr, bool defaultValue)
        {
            if (attrStr != null && attrStr == "pageBreakPreview")
                return true;

            return defaultValue;
        }

        /// <summary>
        /// Reduces the sheet's drawing target to its file name under the drawing folder and loads
        /// its relationships so images can be resolved. Each two-cell or one-cell anchor goes to
        /// ReadImage; other anchor kinds are passed over.
        /// </summary>
        private void ReadDrawings(ExcelWorksheet ws, string drawingXmlPath)
        {
            string drawingXmlPathFull = Path.Combine(XlsxDirector.drawingXmlPath, Path.GetFileName(drawingXmlPath));
            SpreadsheetRelationshipCollection drawingRels = new SpreadsheetRelationshipCollection();
            if (preserveTemplate)
            {
                XlsxSheetPreservationData preservationData = (XlsxSheetPreservationData)ws.Tag;
                preservationData.DrawingPath = drawingXmlPathFull;
                preservationData.DrawingPathCounter = 1;
            }
            drawingRels.LoadRels(drawingXmlPathFull, builder);
            using (Stream stream = builder.GetPart(drawingXmlPathFull))
            {
                using (XmlTextReader reader = new XmlTextReader(stream))
                {
                    reader.XmlResolver = null;
                    reader.MoveToContent();
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName)
                            {
                                case "twoCellAnchor":
                                    ReadImage(ws, reader, drawingRels, true);
                                    break;
                                case "oneCellAnchor":
                                    ReadImage(ws, reader, drawingRels, false);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one anchor up to its end tag. editAs chooses the positioning mode, from and to
        /// give anchor cells, ext gives the size for one-cell anchors, and a blip inside pic
        /// selects the image. Anchors without a pic element, such as shapes or charts, add nothing.
        /// </summary>
        private void ReadImage(ExcelWorksheet ws, XmlTextReader reader, SpreadsheetRelationshipCollection relationshipCollection, bool isTwoCellAnchor)
        {
            if (reader.IsEmptyElement)
                return;

            PositioningMode positioningMode;
            AnchorCell fromCell = null, toCell = null;
            MemoryStream imageStream = null;
            bool pic = false;
            string picturePath = string.Empty;
            int cx = 0, cy = 0;
            string rembedStr;

            if (picturePaths == null)
                picturePaths = new Dictionary<string, MemoryStream>();

            // oneCell moves with cells, absolute floats freely, and twoCell or a missing editAs
            // moves and sizes with cells.
            switch (reader.GetAttribute("editAs"))
            {
                case "oneCell":
                    positioningMode = PositioningMode.Move;
                    break;
                case "absolute":
                    positioningMode = PositioningMode.FreeFloating;
                    break;
                default:
                    positioningMode = PositioningMode.MoveAndSize;
                    break;
            }

            bool extLst = false;
            bool callNext = true;
            while (callNext && reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "from":
                            fromCell = ReadAnchorCell(ws, reader, "from");
                            break;
                        case "to":
                            toCell = ReadAnchorCell(ws, reader, "to");
                            break;
                        case "ext":
                            // A two-cell anchor's size comes from its to cell, so ext elements
                            // inside it are ignored.
                            if (isTwoCellAnchor)
                                continue;
                            cx = Utilities.GetReqAttrInt32(reader, "cx");
                            cy = Utilities.GetReqAttrInt32(reader, "cy");
                            break;
                        case "pic":
                            pic = true;
                            break;
                        case "blip":
                            // Blips outside a pic or inside extension lists are not used as the
                            // picture.
                            if (!pic || extLst)
                                continue;

                            rembedStr = reader.GetAttribute("r:embed");
                            // A blip without r:embed ends the anchor here, and no picture is
                            // added.
                            if (string.IsNullOrEmpty(rembedStr))
                                return;
                            // The media path is rebuilt from the target's file name under
                            // mediaPath.
                            picturePath = mediaPath + Path.GetFileName(relationshipCollection[rembedStr].Target);

                            // Each media part is copied once; later anchors that embed the same
                            // path reuse the cached stream, rewound to its start.
                            if (!picturePaths.TryGetValue(picturePath, out imageStream))
                            {
                                imageStream = new MemoryStream();
                                Stream localStream = builder.GetPart(picturePath);
                                Utilities.CopyStreamCloseSeek(localStream, imageStream);

                                picturePaths.Add(picturePath, imageStream);

                                break;
                            }

                            imageStream.Seek(0, SeekOrigin.Begin);

                            break;
                        case "extLst":
                            if (reader.IsEmptyElement)
                                continue;
                            extLst = true;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    switch (reader.LocalName)
                    {
                        case "extLst":
                            extLst = false;
                            break;
                        case "twoCellAnchor":
                        case "oneCellAnchor":
                            callNext = false;
                            break;
                    }
                }
            }

            if (!pic)
                return;

            if (isTwoCellAnchor)
            {
                // If no usable blip was found, an empty stream is added as the picture data.
                ws.Pictures.Add(imageStream ?? new MemoryStream(), positioningMode, fromCell, toCell, ExcelPicture.GetExcelPictureFormatFromFileName(picturePath));
            }
            else
            {
                int row;
                double rowOffset;
                int column;
                double colOffset;

                // For a one-cell anchor, GetAnchorPart takes the start cell, its offset and the cy
                // or cx extent and yields the row or column, and the offset, where the picture
                // ends; those form the second anchor cell.
                ExcelPicture.GetAnchorPart(ws.Rows, fromCell.Row.Index, fromCell.RowOffset, cy,
                                           630.5, out row, out rowOffset);

                ExcelPicture.GetAnchorPart(ws.Columns, fromCell.Column.Index, fromCell.ColumnOffset, cx,
                                           260.044922, out column, out colOffset);

                // ReSharper disable PossibleLossOfFraction
                AnchorCell fromCellNew = new AnchorCell(ws.Columns[column], ws.Rows[row], (long)colOffset, (long)rowOffset);
                // ReSharper restore PossibleLossOfFraction

                ws.Pictures.Add(imageStream, positioningMode,
                                fromCell, fromCellNew,
                                ExcelPicture.GetExcelPictureFormatFromFileName(picturePath));
            }
        }

        /// <summary>
        /// Resolves the VML drawing part from the r:id and reads its note shapes keyed by cell,
        /// then reads the comments part, if any, and combines them. The shapes must be read first
        /// because comments take their visibility and anchors from them.
        /// </summary>
        private void ReadLegacyDrawing(ExcelWorksheet ws, SpreadsheetRelationshipCollection relationshipCollection, XmlTextReader reader)
        {
            string legacyDrawingPath = Path.Combine(XlsxDirector.drawingXmlPath, Path.GetFileName(
                                                                                      relationshipCollection[
                                                                                          Utilities.GetReqAttrString(reader, "r:id")].
                                                                                          Target));
            if (preserveTemplate)
            {
                ((XlsxSheetPreservationData)ws.Tag).LegacyDrawingPath = legacyDrawingPath;
            }

            Hashtable commentShapesVisible = ReadCommentShapes(ws, legacyDrawingPath);
            ReadCommentsIfExists(ws, commentShapesVisible,
                                 relationshipCollection.GetFirstVisibleOccurrencePath(commentsRelationshipSchema));
        }

        /// <summary>
        /// Reads the authors in order, then for each comment joins its &lt;t&gt; runs. At
        /// &lt;/comment&gt; it fills the cell's comment with author, text, position and the
        /// visibility and anchor from the VML shape for that cell. Nothing happens when commentPath
        /// is null.
        /// </summary>
        private void ReadCommentsIfExists(ExcelWorksheet ws, Hashtable commentShapesVisible, string commentPath)
        {
            ArrayList authors = new ArrayList();
            string commentRef = null;
            string commentText = null;
            int authorId = 0;

            bool newComment = false;

            if (commentPath != null)
            {
                // Only the file name of the comments path is kept, placed under the xl directory.
                Stream stream = builder.GetPart(xlDirectoryPath + Path.GetFileName(commentPath));

                using (XmlTextReader reader = new XmlTextReader(stream))
                {
                    reader.XmlResolver = null;
                    reader.MoveToContent();
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.LocalName == "author")
                            {
                                authors.Add(reader.ReadString());
                            }
                            else if (reader.LocalName == "comment")
                            {
                                commentRef = reader.GetAttribute("ref");
                                authorId = Utilities.GetReqAttrInt32(reader, "authorId");
                                newComment = true;
                            }
                            else if (reader.LocalName == "t")
                            {
                                if (newComment)
                                {
                                    if (commentText == null)
                                        commentText = reader.ReadString();
                                    else
                                        commentText += reader.ReadString();
                                }
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement &&
                                 reader.LocalName == "comment")
                        {
                            // The ref names the commented cell; B3 gives row 2 and column 1 for
                            // the shape position.
                            ExcelCell refCell = ws.Cells[commentRef];

                            int lastRow;
                            int lastCol;
                            CellRange.PositionToRowColumn(commentRef, out lastRow, out lastCol);

                            // Each comment needs a note shape for its cell from the VML part,
                            // since its visibility is read from that shape.
                            CommentShape readCommentShape = (CommentShape)commentShapesVisible[refCell];
                            ExcelComment comment = refCell.Comment;

                            comment.Ws = ws;

                            CommentShape cs = comment.Shape;

                            // authorId is a position in the authors list read above.
                            comment.Author = authors[authorId].ToString();

                            comment.Text = commentText;
                            comment.IsVisible = readCommentShape.IsVisible;

                            cs.Row = (ushort)lastRow;
                            cs.Column = (ushort)lastCol;

                            // Anchor corners and offsets are copied only when the VML Anchor
                            // element was present.
                            if (readCommentShape.anchorSet)
                            {

                                cs.Left = readCommentShape.Left;
                                cs.LeftOffset = readCommentShape.LeftOffset;
                                cs.Right = readCommentShape.Right;
                                cs.RightOffset = readCommentShape.RightOffset;
                                cs.Top = readCommentShape.Top;
                                cs.TopOffset = readCommentShape.TopOffset;
                                cs.Bottom = readCommentShape.Bottom;
                                cs.BottomOffset = readCommentShape.BottomOffset;
                                cs.anchorSet = true;
                            }

                            // Reset so text runs outside a comment are not collected and the next
                            // comment starts empty.
                            newComment = false;
                            commentText = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the VML drawing for shapes whose ClientData has ObjectType Note. It maps the cell
        /// at their Row and Column values, used directly as zero-based indexes, to a CommentShape
        /// with visibility and the optional eight-number anchor. The part is read through
        /// VmlDrawingReader before XML parsing.
        /// </summary>
        private Hashtable ReadCommentShapes(ExcelWorksheet ws, string legacyDrawingPath)
        {
            bool processClientData = false;
            bool visible = false;

            int currentRow = 0;
            int currentColumn = 0;

            Hashtable commentShapesVisible = new Hashtable();

            string[] anchorStringArr = null;

            using (Stream stream = builder.GetPart(legacyDrawingPath))
            using (StreamReader sr = new StreamReader(stream))
            using (VmlDrawingReader legacyDrawingReader = new VmlDrawingReader(sr))
            using (XmlTextReader reader = new XmlTextReader(legacyDrawingReader))
            {
                reader.XmlResolver = null;
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == "shape")
                        {
                            string style = reader.GetAttribute("style");
                            // A shape counts as visible when its style contains
                            // visibility:visible; the flag is cleared at each </shape>.
                            int visibleOffset = style.IndexOf("visibility:visible");

                            if (visibleOffset != -1)
                                visible = true;
                        }
                        else if (reader.LocalName == "ClientData")
                        {
                            string clientDataType = reader.GetAttribute("ObjectType");

                            // Only note shapes are collected; other ClientData types leave
                            // processClientData false, so their Row, Column and Anchor are not
                            // read.
                            if (Equals(clientDataType, "Note"))
                                processClientData = true;
                        }
                        else if (processClientData)
                        {
                            switch (reader.LocalName)
                            {
                                case "Row":
                                    currentRow = Convert.ToInt32(reader.ReadElementString());
                                    break;

                                case "Column":
                                    currentColumn = Convert.ToInt32(reader.ReadElementString());
                                    break;

                                case "Anchor":
                                    // Anchor text lists eight comma-separated integers, later
                                    // stored in the order left column, left offset, top row, top
                                    // offset, right column, right offset, bottom row, bottom
                                    // offset.
                                    anchorStringArr = reader.ReadString().Trim().Split(new char[] { ',' });
                                    break;

                                case "Visible":
                                    // An empty Visible element counts as true; otherwise its
                                    // content is read as a boolean.
                                    visible = reader.IsEmptyElement || reader.ReadContentAsBoolean();
                                    break;
                            }
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (reader.LocalName == "ClientData" && processClientData != false)
                        {
                            CommentShape shapeHelper = new CommentShape { IsVisible = visible };

                            // Anchor values are used once and cleared, so the next note does not
                            // reuse them.
                            if (anchorStringArr != null)
                            {
#pragma warning disable USE0002
                                shapeHelper.Left = int.Parse(anchorStringArr[0]);
                                shapeHelper.LeftOffset = int.Parse(anchorStringArr[1]);
                                shapeHelper.Top = int.Parse(anchorStringArr[2]);
                                shapeHelper.TopOffset = int.Parse(anchorStringArr[3]);
                                shapeHelper.Right = int.Parse(anchorStringArr[4]);
                                shapeHelper.RightOffset = int.Parse(anchorStringArr[5]);
                                shapeHelper.Bottom = int.Parse(anchorStringArr[6]);
                                shapeHelper.BottomOffset = int.Parse(anchorStringArr[7]);
                                shapeHelper.anchorSet = true;
#pragma warning restore USE0002
                                anchorStringArr = null;
                            }

                            // Hashtable.Add throws if two notes claim the same cell.
                            commentShapesVisible.Add(ws.Cells[currentRow, currentColumn], shapeHelper);
                            processClientData = false;
                        }
                        else if (reader.LocalName == "shape")
                            visible = false;
                    }
                }
            }
            return commentShapesVisible;
        }

        /// <summary>
        /// Reads col, colOff, row and rowOff from a from or to element up to its end tag; col and
        /// row are zero-based, and offsets are kept as stored. An empty element returns null.
        /// ReadElementString moves past each value, so callNext is cleared to examine the current
        /// node.
        /// </summary>
        private static AnchorCell ReadAnchorCell(ExcelWorksheet ws, XmlTextReader reader, string anchorCellName)
        {
            int col = 0, row = 0;
            long colOff = 0, rowOff = 0;

            if (reader.IsEmptyElement)
                return null;

            bool callNext = true;
            while ((!callNext || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != anchorCellName))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    callNext = false;
                    switch (reader.LocalName)
                    {
                        case "col":
                            col = Int32.Parse(reader.ReadElementString());
                            break;
                        case "colOff":
                            colOff = Int64.Parse(reader.ReadElementString());
                            break;
                        case "row":
                            row = Int32.Parse(reader.ReadElementString());
                            break;
                        case "rowOff":
                            rowOff = Int64.Parse(reader.ReadElementString());
                            break;
                        default:
                            callNext = true;
                            break;
                    }
                }
                else
                    callNext = true;
            }

            return new AnchorCell(ws.Columns[col], ws.Rows[row], colOff, rowOff);
        }

        /// <summary>
        /// Sets the default column width in 1/256 of a character. defaultColWidth wins, so 9.14
        /// gives 2339; otherwise baseColWidth plus a fixed padding is used, so 8 gives (int)(2048 +
        /// 366.11) = 2414; otherwise the director's default applies.
        /// </summary>
        private void ReadDefaultColumnWidth(ExcelWorksheet ws, XmlReader reader)
        {
            // A missing defaultColWidth gives -1 * 256 = -256, which the next check detects.
            ws.DefaultColumnWidth = (int)(Utilities.GetOptAttrFloat(reader, "defaultColWidth", -1) * 256);

            if (ws.DefaultColumnWidth < 0)
            {
                float baseColWidth = Utilities.GetOptAttrFloat(reader, "baseColWidth", -1);

                if (baseColWidth < 0)
                {
                    ws.DefaultColumnWidth = defaultColumnWidth;
                }
                else
                {
                    ws.DefaultColumnWidth = (int)(baseColWidth * 256 + 366.1098215945936);
                }
            }

            // Doesn't require convert since both are in points.
            float defaultRowHeight = Utilities.GetOptAttrFloat(reader, "defaultRowHeight", -1);
            // defaultRowHeight 15 becomes 300 twentieths of a point; a missing or zero height
            // keeps the existing default.
            if (defaultRowHeight > 0)
                ws.DefaultRowHeight = (int)(defaultRowHeight * 20);
        }

        /// <summary>
        /// Reads each hyperlink until &lt;/hyperlinks&gt;. A target that comes from a relationship
        /// is external, while a location attribute points inside the workbook and takes priority. A
        /// range ref applies to each cell in it unless the range is merged, in which case only the
        /// first cell gets the link.
        /// </summary>
        private void ReadHyperlinks(ExcelWorksheet ws, XmlReader reader, SpreadsheetRelationshipCollection relationshipCollection)
        {
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "hyperlinks"))
            {
                if (reader.LocalName == "hyperlink" && reader.NodeType == XmlNodeType.Element)
                {
                    string refStr = Utilities.GetReqAttrString(reader, "ref");
                    string[] refs = refStr.Split(new char[] { ':' });
                    string hyperlinkToolTip = reader.GetAttribute("tooltip");
                    string hyperlinkLocation = reader.GetAttribute("location");
                    string relationshipId = reader.GetAttribute("r:id");
                    string location = relationshipId == null ? null : relationshipCollection[relationshipId].Target;

                    #region Determine first row and column
                    int firstRow;
                    int firstCol;
                    CellRange.PositionToRowColumn(refs[0], out firstRow, out firstCol);
                    #endregion

                    // For ref A1:B2 over unmerged cells, four cells get the same link; a merged
                    // A1:B2 gives one link on A1.
                    if (refs.Length == 1 || ws.Cells.GetSubrange(refs[0], refs[1]).Merged)
                    {
                        SetHyperlink(ws.Cells[firstRow, firstCol].Hyperlink, firstRow, firstCol, location, hyperlinkLocation, hyperlinkToolTip);
                    }
                    else
                    {
                        #region Determine last row and column
                        int lastRow, lastCol;
                        CellRange.PositionToRowColumn(refs[1], out lastRow, out lastCol);
                        #endregion

                        for (int r = firstRow; r <= lastRow; r++)
                            for (int c = firstCol; c <= lastCol; c++)
                                SetHyperlink(ws.Cells[r, c].Hyperlink, r, c, location, hyperlinkLocation, hyperlinkToolTip);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the position, the optional tooltip and the location: the internal location when
        /// given, otherwise the relationship target, marked external. With neither, the location is
        /// left as it was.
        /// </summary>
        private static void SetHyperlink(SpreadsheetHyperlink cellHyperlink, int hyperlinkRow, int hyperlinkColumn, string location,
                                         string hyperlinkLocation, string hyperlinkToolTip)
        {
            cellHyperlink.Row = hyperlinkRow;
            cellHyperlink.Column = hyperlinkColumn;

            if (hyperlinkToolTip != null)
                cellHyperlink.ToolTip = hyperlinkToolTip;

            if (hyperlinkLocation != null)
                cellHyperlink.Location = hyperlinkLocation;
            else if (location != null)
            {
                cellHyperlink.Location = location;
                cellHyperlink.IsExternal = true;
            }
        }

        /// <summary>
        /// Reads the app, core and custom property parts, each only when present; the core part's
        /// path is looked up through the builder.
        /// </summary>
        private void ReadDocumentProperties()
        {
            XmlDocument xmlDoc;

            // App
            if ((xmlDoc = GetXmlDocument(appXmlPath)) != null)
                ReadBuiltInProperties(xmlDoc, excelFile.DocumentProperties, false);

            // Core
            if ((xmlDoc = GetXmlDocument(XlsxDirector.GetCoreXmlPath(builder))) != null)
                ReadBuiltInProperties(xmlDoc, excelFile.DocumentProperties, true);

            // Custom
            if ((xmlDoc = GetXmlDocument(customXmlPath)) != null)
                ReadCustomProperties(xmlDoc, excelFile.DocumentProperties);
        }

        /// <summary>
        /// Loads a part into an XmlDocument with XmlResolver set to null, or returns null when the
        /// package lacks the part.
        /// </summary>
        private XmlDocument GetXmlDocument(string xmlPath)
        {
            if (builder.Parts.ContainsKey(xmlPath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                using (Stream stream = builder.GetPart(xmlPath))
                    xmlDoc.Load(stream);

                return xmlDoc;
            }

            return null;
        }

        /// <summary>
        /// Matches each child element of the root by local name and namespace, with isCore choosing
        /// between the core and app tables. Known ones are added with their first child's text, or
        /// empty text for an empty element; unknown ones are skipped.
        /// </summary>
        private static void ReadBuiltInProperties(XmlDocument doc, DocumentProperties properties, bool isCore)
        {
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                BuiltInPropertyMetadata property;
                if ((property = BuiltInPropertyMetadataSet.GetBuiltInPropertyMetadata(node.LocalName, node.NamespaceURI, isCore)) != null)
                    properties.BuiltIn.Add(property.Property, node.FirstChild != null ? node.FirstChild.Value : string.Empty);
            }
        }

        /// <summary>
        /// Each custom property element holds one typed child whose local name selects the parser.
        /// The name attribute becomes the key, and the typed child's text, or empty text, is parsed
        /// into the value. Types without metadata are skipped.
        /// </summary>
        private static void ReadCustomProperties(XmlDocument custom, DocumentProperties properties)
        {
            foreach (XmlNode node in custom.DocumentElement.ChildNodes)
            {
                CustomPropertyMetadata property;
                if ((property = CustomPropertyMetadataSet.GetCustomPropertyMetadata(node.FirstChild.LocalName)) != null)
                {
                    XmlNode inner = node.FirstChild.FirstChild;
                    properties.Custom.Add(node.Attributes["name"].Value, property.Parse(inner == null ? string.Empty : inner.Value));
                }
            }
        }

        /// <summary>
        /// Returns str unchanged unless it contains an escape sequence, so ordinary text is not
        /// rebuilt.
        /// </summary>
        internal static string ReadOpenXMLString(string str)
        {
            if (!Utilities.ContainsEscapeSequence(str))
            {
                return str;
            }
            return ReplaceEscapesWithChars(str);
        }

        /// <summary>
        /// Copies str, turning each escape sequence found by IsEscapeSequence into one character
        /// taken from the four hex digits at offsets 2 to 5; each match consumes seven characters.
        /// The scan stops six characters before the end so a full sequence always fits, and the
        /// tail is copied as is. In a_x0041_b, the seven characters _x0041_ become the character
        /// with code 0x41.
        /// </summary>
        private static string ReplaceEscapesWithChars(string str)
        {
            StringBuilder builder = new StringBuilder();
            int limit = str.Length - 6;
            int start = 0;
            while (start < limit)
            {
                if (Utilities.IsEscapeSequence(str, start))
                {
                    builder.Append((char)int.Parse(str.Substring(start + 2, 4), NumberStyles.HexNumber));
                    start += 6;
                }
                else
                {
                    builder.Append(str[start]);
                }
                start++;
            }
            while (start < str.Length)
            {
                builder.Append(str[start]);
                start++;
            }
            return builder.ToString();
        }
        #endregion
    }
    #endregion
}

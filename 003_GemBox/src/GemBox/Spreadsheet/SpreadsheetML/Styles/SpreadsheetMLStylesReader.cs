/*
 * Converts the Style children of a styles XML element into an input style sheet made of indexed
 * tables. The static Read creates a fresh reader, which resets every table, reads each Style in
 * document order, and then wraps the tables and the passed cell style collection into the
 * StyleSheet it returns. For each Style, the Alignment, Borders, Font, Interior, NumberFormat and
 * Protection children are parsed into data objects and stored in their tables. Their ids go into
 * one cell format, which a named cell style format then references. Default font, border, fill and
 * number entries are added only when a non-Normal style is met while those tables are still empty.
 */
using System.Collections.Generic;
using GemBox.Collections;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Styles;

namespace GemBox.Spreadsheet.SpreadsheetML.Styles
{
    internal sealed class SpreadsheetMLStylesReader
    {
        /// <summary>
        /// Cell style collection passed to Read; it is only handed on to the style sheet
        /// constructor.
        /// </summary>
        private readonly CellStyleCollection styles;
        /// <summary>
        /// Keyed by format id rather than by position, so built-in ids and custom ids from 164
        /// upward can sit in the same table.
        /// </summary>
        private Dictionary<int, NumberData> numbers;
        private SetCollection<AlignmentData> alignments;
        private SetCollection<FontData> fonts;
        private SetCollection<BorderData> borders;
        private SetCollection<FillData> fills;
        private SetCollection<ProtectionData> protections;
        private SetCollection<SpreadsheetMLXf> cellXfs;
        private SetCollection<SpreadsheetMLCellStyleXf> cellStyleXfs;
        
        /// <summary>
        /// Set once by the instance Read after every style has been parsed; null until then.
        /// </summary>
        public SpreadsheetMLInputStyleSheet StyleSheet { get; private set; }

        private SpreadsheetMLStylesReader(CellStyleCollection styles)
        {
            this.styles = styles;
        }

        /// <summary>
        /// Each call uses a new reader, so no tables are shared between style sheets.
        /// </summary>
        public static SpreadsheetMLInputStyleSheet Read(XElement stylesElement, CellStyleCollection styles)
        {
            var reader = new SpreadsheetMLStylesReader(styles);
            reader.Read(stylesElement);
            return reader.StyleSheet;
        }
        
        /// <summary>
        /// Adds a default entry to each of the border, fill, font and number tables that is still
        /// empty. ReadStyle calls this before every non-Normal style, but the Count == 0 checks
        /// mean each entry is added at most once. If the Normal style came first and had a Font
        /// child, the font table is already non-empty and the Calibri 11 default is never added.
        /// </summary>
        private void InitializeDefaultItems()
        {
            if (borders.Count == 0)
            {
                borders.Add(new BorderData
                            {
                                Left = new SingleBorderData(),
                                Right = new SingleBorderData(),
                                Top = new SingleBorderData(),
                                Bottom = new SingleBorderData(),
                                Diagonal = new SingleBorderData()
                            });
            }
            if (fills.Count == 0)
            {
                fills.Add(new FillData
                          {
                              Item = new PatternFillData
                                     {
                                         PatternType = FillPatternStyle.None
                                     }
                          });
            }
            if (fonts.Count == 0)
            {
                fonts.Add(new FontData
                          {
                              Name = "Calibri",
                              Size = 11,
                              Color = new ColorData(ColorType.Theme, 1),
                          });
            }
            if (numbers.Count == 0)
            {
                // Stored under key 0 with the General code, so a custom format read afterwards
                // gets id 1 + 164 = 165.
                numbers.Add(0, new NumberData
                               {
                                   FormatId = 0,
                                   FormatCode = "General"
                               });
            }
        }
        
        private void Read(XElement styles)
        {
            this.numbers = new Dictionary<int, NumberData>();
            // Unlike the other tables, alignments and protections start with a default entry,
            // before any style is read.
            this.alignments = new SetCollection<AlignmentData> { new AlignmentData() };
            this.fonts = new SetCollection<FontData>();
            this.borders = new SetCollection<BorderData>();
            this.fills = new SetCollection<FillData>();
            this.protections = new SetCollection<ProtectionData> { new ProtectionData() };
            this.cellXfs = new SetCollection<SpreadsheetMLXf>();
            this.cellStyleXfs = new SetCollection<SpreadsheetMLCellStyleXf>();

            // Children other than Style are ignored, and document order decides when the defaults
            // are inserted.
            foreach (XElement style in styles.Elements)
            {
                if (style.Name == "Style")
                    ReadStyle(style);
            }

            StyleSheet = new SpreadsheetMLInputStyleSheet(this.numbers, this.alignments, this.fonts, this.borders,
                this.fills, this.protections, this.cellXfs, this.cellStyleXfs, this.styles);
        }

        private void ReadStyle(XElement style)
        {
            string id = style["ID"];
            // A style with ID Default is treated as Normal, and only Normal skips the default
            // initialization below.
            id = id == "Default" ? "Normal" : id;

            if(id != "Normal")
                this.InitializeDefaultItems();

            // Each Style yields one cell format, holding table ids and Apply flags for the
            // children found, and one named cell style format that points to it.
            var cellStyleXf = new SpreadsheetMLCellStyleXf { Name = id };
            var xf =  new SpreadsheetMLXf();

            foreach (XElement element in style.Elements)
            {
                switch (element.Name)
                {
                    case("Alignment"):
                        xf.AlignmentId = this.alignments.GetOrAdd(ReadAlignment(element));
                        xf.ApplyAlignment = true;
                        break;
                    case("Borders"):
                        xf.BorderId = this.borders.GetOrAdd(ReadBorders(element));
                        xf.ApplyBorder = true;
                        break;
                    case("Font"):
                        xf.FontId = this.fonts.GetOrAdd(ReadFont(element));
                        xf.ApplyFont = true;
                        break;
                    case("Interior"):
                        xf.FillId = this.fills.GetOrAdd(ReadInterior(element));
                        xf.ApplyFill = true;
                        break;
                    case("NumberFormat"):
                        var numberData = ReadNumberFormat(element);
                        // A missing or empty Format attribute leaves NumberId and ApplyNumber
                        // unset, and continue moves on to the next child.
                        if (numberData == null) continue;

                        // Built-in formats keep their own id, while custom ones get the current
                        // table size plus 164. For example, with entries at 0 and 14 a custom
                        // format gets 166. Any entry already at that id is overwritten.
                        int numberId = numberData.FormatId ?? this.numbers.Count + 164;
                        this.numbers[numberId] = numberData;

                        xf.NumberId = numberId;
                        xf.ApplyNumber = true;
                        break;
                    case("Protection"):
                        xf.ProtectionId = this.protections.GetOrAdd(ReadProtection(element));
                        xf.ApplyProtection = true;
                        break;
                }
            }

            // XfId is assigned before the style format is added, so the stored entry carries the
            // link to its cell format.
            cellStyleXf.XfId = this.cellXfs.GetOrAdd(xf);
            cellStyleXf.CellStyleXfId = this.cellStyleXfs.GetOrAdd(cellStyleXf);
        }        
        
        private ProtectionData ReadProtection(XElement protection)
        {
            // When the attributes are absent, Hidden defaults to false and Locked to true.
            return new ProtectionData
                   {
                       Hidden = protection.AttributeAsBoolean("HideFormula", false),
                       Locked = protection.AttributeAsBoolean("Protected", true)
                   };
        }

        private NumberData ReadNumberFormat(XElement numberFormat)
        {
            var format = numberFormat["Format"];
            if(string.IsNullOrEmpty(format))
                return null;

            // Names known to the converter become a built-in id with no code. Any other text is
            // kept as a format code after FixNumberFormat rewrites it.
            int? formatId = SpreadsheetMLStylesConvert.FormatNameToId(format);
            if (formatId.HasValue)
                return new NumberData { FormatId = formatId };

            var formatCode = SpreadsheetMLStylesConvert.FixNumberFormat(format);
            return new NumberData { FormatCode = formatCode };
        }

        private FillData ReadInterior(XElement interior)
        {
            var fillPatternStyle = SpreadsheetMLStylesConvert.ToFillPatternStyle(interior["Pattern"]);
            var color = SpreadsheetMLStylesConvert.ReadColor(interior["Color"]);
            var patternColor = SpreadsheetMLStylesConvert.ReadColor(interior["PatternColor"]);

            // For a Solid pattern, Color is the foreground and PatternColor the background. For
            // any other pattern the two are swapped.
            return new FillData
                   {
                       Item = new PatternFillData
                              {
                                  PatternType = fillPatternStyle,
                                  ForegroundColor = fillPatternStyle == FillPatternStyle.Solid ? color : patternColor,
                                  BackgroundColor = fillPatternStyle == FillPatternStyle.Solid ? patternColor : color
                              }
                   };
        }

        private FontData ReadFont(XElement font)
        {
            // The flags default to false and the size to 10 when absent. Name is whatever the
            // FontName lookup returns, and Charset is set only when a CharSet attribute parses.
            var result = new FontData
                         {
                             Bold = font.AttributeAsBoolean("Bold", false),
                             Italic = font.AttributeAsBoolean("Italic", false),
                             StrikeThrough = font.AttributeAsBoolean("StrikeThrough", false),
                             Color = SpreadsheetMLStylesConvert.ReadColor(font["Color"]),
                             Name = font["FontName"],
                             Size = font.AttributeAsDouble("Size", 10),
                             Underline = SpreadsheetMLStylesConvert.ToUnderlineStyle(font["Underline"]),
                             VerticalAlignment = SpreadsheetMLStylesConvert.ToScriptPosition(font["VerticalAlign"])
                         };

            int charset;
            if (font.TryGetAttribute("CharSet", out charset))
                result.Charset = charset;

            return result;
        }

        private BorderData ReadBorders(XElement borders)
        {
            // Sides without a matching Border child keep the values BorderData is created with.
            var result = new BorderData();

            foreach (XElement border in borders.Elements)
            {
                if (border.Name == "Border")
                    this.ReadBorder(border, result);
            }

            return result;
        }

        private void ReadBorder(XElement border, BorderData data)
        {
            var position = border["Position"];
            // A missing Weight is passed as -1 along with the LineStyle text.
            var lineStyle = SpreadsheetMLStylesConvert.ToLineStyle(border["LineStyle"],  border.AttributeAsInt("Weight", -1));
            var color = SpreadsheetMLStylesConvert.ReadColor(border["Color"]);

            // A border without a Color gets theme color 1, the same color as the default font.
            var singleBorderData = new SingleBorderData(lineStyle, color ?? new ColorData(ColorType.Theme, 1));

            switch (position)
            {
                case("Left"):
                    data.Left = singleBorderData;
                    break;
                case("Top"):
                    data.Top = singleBorderData;
                    break;
                case("Right"):
                    data.Right = singleBorderData;
                    break;
                case("Bottom"):
                    data.Bottom = singleBorderData;
                    break;
                // Both diagonal positions share the single Diagonal slot. If both appear, the
                // later one's line style and color win, while DiagonalDown and DiagonalUp both
                // stay true. Unknown positions are ignored.
                case("DiagonalLeft"):
                    data.Diagonal = singleBorderData;
                    data.DiagonalDown = true;
                    break;
                case("DiagonalRight"):
                    data.Diagonal = singleBorderData;
                    data.DiagonalUp = true;
                    break;
            }
        }

        private AlignmentData ReadAlignment(XElement alignment)
        {
            // Vertical, horizontal and reading order are always converted. The remaining
            // properties are set only when their attribute is present and parses.
            var result = new AlignmentData
                         {
                             Vertical = SpreadsheetMLStylesConvert.ToVerticalAlignmentStyle(alignment["Vertical"]),
                             Horizontal = SpreadsheetMLStylesConvert.ToHorizontalAlignmentStyle(alignment["Horizontal"]),
                             TextDirection = SpreadsheetMLStylesConvert.ToTextDirection(alignment["ReadingOrder"])
                         };

            int indent;
            if (alignment.TryGetAttribute("Indent", out indent))
                result.Indent = indent;

            int textRotation;
            if (alignment.TryGetAttribute("Rotate", out textRotation))
            {
                // Negative rotations are mapped to 90 minus the angle. For example, -45 becomes 135, so the
                // stored value stays non-negative.
                if (textRotation < 0)
                    textRotation = 90 - textRotation;

                result.TextRotation = textRotation;
            }
            
            bool shrinkToFit;
            if (alignment.TryGetAttribute("ShrinkToFit", out shrinkToFit))
                result.ShrinkToFit = shrinkToFit;
            
            bool verticalText;
            if(alignment.TryGetAttribute("VerticalText", out verticalText))
                result.IsTextVertical = verticalText;

            bool wrapText;
            if (alignment.TryGetAttribute("WrapText", out wrapText))
                result.WrapText = wrapText;

            return result;
        }
    }
}

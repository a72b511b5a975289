/*
 * Turns drawing-format XML into the library's format data: colors with optional transform chains,
 * fills, shape formats, fonts, paragraph and list styles, guide values and line spacing. Each
 * method walks either the child elements or the attributes of an XElementHandle and compares each
 * local name or key with a StringTable label. On a match it hands the element to a narrower
 * parser, so a call such as ParseShapeFormat flows through ParseFill, ParseSolidFill and
 * ParseColor down to ParseColorTransforms. Names that match no label are skipped, except in
 * ParseShapeFormat, which can keep them. The methods are static and share no state, and each
 * enumerator is disposed in a finally block, including on early returns and exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal static partial class DrawingFormatParser
{
    /// <summary>
    /// Collects the transform children of a color element in document order, so repeated or mixed
    /// transforms are all kept in the order they appear. Each recognised child becomes one
    /// ColorTransform. Hue and HueOff read the value attribute as an angle. The five kinds Comp,
    /// Inv, Gray, Gamma and InvGamma read no attribute and carry NaN. Every other kind reads that
    /// same value attribute as a percentage. Children with any other name add nothing.
    /// </summary>
    private static ColorTransform[] ParseColorTransforms(XElementHandle element)
    {
        List<ColorTransform> transforms = new List<ColorTransform>();
        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;
                string name = child.GetLocalName();

                if (name == StringTable.GetLabel(-535078364))
                    transforms.Add(new ColorTransform(ColorTransformKind.Tint, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535078326))
                    transforms.Add(new ColorTransform(ColorTransformKind.Shade, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535078305))
                    transforms.Add(new ColorTransform(ColorTransformKind.Comp, double.NaN));
                else if (name == StringTable.GetLabel(-535078330))
                    transforms.Add(new ColorTransform(ColorTransformKind.Inv, double.NaN));
                else if (name == StringTable.GetLabel(-535796688))
                    transforms.Add(new ColorTransform(ColorTransformKind.Gray, double.NaN));
                else if (name == StringTable.GetLabel(-535713555))
                    transforms.Add(new ColorTransform(ColorTransformKind.Alpha, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535078288))
                    transforms.Add(new ColorTransform(ColorTransformKind.AlphaOff, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535078289))
                    transforms.Add(new ColorTransform(ColorTransformKind.AlphaMod, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535089992))
                    transforms.Add(new ColorTransform(ColorTransformKind.Hue, DrawingXmlConverter.ParseAngle(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077461))
                    transforms.Add(new ColorTransform(ColorTransformKind.HueOff, DrawingXmlConverter.ParseAngle(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077416))
                    transforms.Add(new ColorTransform(ColorTransformKind.HueMod, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535762575))
                    transforms.Add(new ColorTransform(ColorTransformKind.Sat, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077419))
                    transforms.Add(new ColorTransform(ColorTransformKind.SatOff, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077438))
                    transforms.Add(new ColorTransform(ColorTransformKind.SatMod, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535089998))
                    transforms.Add(new ColorTransform(ColorTransformKind.Lum, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077377))
                    transforms.Add(new ColorTransform(ColorTransformKind.LumOff, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077396))
                    transforms.Add(new ColorTransform(ColorTransformKind.LumMod, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535795451))
                    transforms.Add(new ColorTransform(ColorTransformKind.Red, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077607))
                    transforms.Add(new ColorTransform(ColorTransformKind.RedOff, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077610))
                    transforms.Add(new ColorTransform(ColorTransformKind.RedMod, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535795313))
                    transforms.Add(new ColorTransform(ColorTransformKind.Green, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077474))
                    transforms.Add(new ColorTransform(ColorTransformKind.GreenOff, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077491))
                    transforms.Add(new ColorTransform(ColorTransformKind.GreenMod, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535796705))
                    transforms.Add(new ColorTransform(ColorTransformKind.Blue, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077629))
                    transforms.Add(new ColorTransform(ColorTransformKind.BlueOff, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535077583))
                    transforms.Add(new ColorTransform(ColorTransformKind.BlueMod, DrawingXmlConverter.ParsePercentage(child[StringTable.GetLabel(-535384733)])));
                else if (name == StringTable.GetLabel(-535573023))
                    transforms.Add(new ColorTransform(ColorTransformKind.Gamma, double.NaN));
                else if (name == StringTable.GetLabel(-535077444))
                    transforms.Add(new ColorTransform(ColorTransformKind.InvGamma, double.NaN));
            }
        }
        finally { enumerator.Dispose(); }

        // An element with no recognised transform gives null rather than an empty array, so the
        // color constructors receive null to mean "no transforms".
        return transforms.Count > 0 ? transforms.ToArray() : null;
    }

    /// <summary>
    /// Reads three percentage attributes as the channel values, then collects the transform
    /// children of the same element, so one element supplies both the base color and its modifiers.
    /// </summary>
    private static RgbColor ParseRgbPercentColor(XElementHandle element)
    {
        return new RgbColor(DrawingXmlConverter.ParsePercentage(element[StringTable.GetLabel(-535606900)]), DrawingXmlConverter.ParsePercentage(element[StringTable.GetLabel(-535599630)]), DrawingXmlConverter.ParsePercentage(element[StringTable.GetLabel(-535599654)]), ParseColorTransforms(element));
    }

    /// <summary>
    /// Uses the element's value attribute, read as hexadecimal, as the base color, and adds any
    /// transform children of the same element.
    /// </summary>
    private static HexRgbColor ParseHexColor(XElementHandle element)
    {
        return new HexRgbColor(DrawingXmlConverter.ParseNullableHex(element[StringTable.GetLabel(-535384733)]).Value, ParseColorTransforms(element));
    }

    /// <summary>
    /// Hue is read as an angle, while saturation and luminance are read as percentages. Their
    /// attribute keys are the same labels used for the Hue, Sat and Lum transform elements in
    /// ParseColorTransforms. Transforms come from the same element's children.
    /// </summary>
    private static HslColor ParseHslColor(XElementHandle element)
    {
        return new HslColor(DrawingXmlConverter.ParseAngle(element[StringTable.GetLabel(-535089992)]), DrawingXmlConverter.ParsePercentage(element[StringTable.GetLabel(-535762575)]), DrawingXmlConverter.ParsePercentage(element[StringTable.GetLabel(-535089998)]), ParseColorTransforms(element));
    }

    /// <summary>
    /// Returns the color built from the first child whose name matches a color model and ignores
    /// every later child. The return inside the loop leaves early, and the finally block still
    /// disposes the enumerator. If no child matches, the result is null.
    /// </summary>
    private static ColorChoice ParseColor(XElementHandle element)
    {
        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;
                string name = child.GetLocalName();

                if (name == StringTable.GetLabel(-535077539))
                    return ParseRgbPercentColor(child);
                if (name == StringTable.GetLabel(-535080323))
                    return ParseHexColor(child);
                if (name == StringTable.GetLabel(-535077556))
                    return ParseHslColor(child);
                if (name == StringTable.GetLabel(-535077511))
                    return ParseSchemeColor(child);
                if (name == StringTable.GetLabel(-535077514))
                    return ParseSystemColor(child);
                if (name == StringTable.GetLabel(-535077530))
                    return ParsePresetColor(child);
            }
        }
        finally { enumerator.Dispose(); }

        return null;
    }

    /// <summary>
    /// Reads four percentage attributes into left, top, right and bottom. Attribute order does not
    /// matter, and each missing attribute stays 0.0, so an element with no attributes gives an
    /// all-zero rectangle.
    /// </summary>
    private static RectangleD ParseRectangle(XElementHandle element)
    {
        double left = 0.0, top = 0.0, right = 0.0, bottom = 0.0;

        XmlReaderWrapper.AttributeEnumerator enumerator = element.Attributes2().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> attribute = enumerator.Current;
                string key = attribute.Key;

                if (key == StringTable.GetLabel(-535599854))
                    left = DrawingXmlConverter.ParsePercentage(attribute.Value);
                else if (key == StringTable.GetLabel(-535599838))
                    top = DrawingXmlConverter.ParsePercentage(attribute.Value);
                else if (key == StringTable.GetLabel(-535606900))
                    right = DrawingXmlConverter.ParsePercentage(attribute.Value);
                else if (key == StringTable.GetLabel(-535599654))
                    bottom = DrawingXmlConverter.ParsePercentage(attribute.Value);
            }
        }
        finally { enumerator.Dispose(); }

        return new RectangleD(left, top, right, bottom);
    }

    /// <summary>
    /// Color is whatever ParseColor finds among the children, so a fill element with no color child
    /// produces fill data whose Color is null.
    /// </summary>
    private static GemBox.DrawingML.SolidFillFormatData ParseSolidFill(XElementHandle element)
    {
        GemBox.DrawingML.SolidFillFormatData solidFillFormatData = new GemBox.DrawingML.SolidFillFormatData()
        {
            Color = ParseColor(element)
        };
        return solidFillFormatData;
    }

    /// <summary>
    /// Collects five optional string attributes into a FontInfo, and any absent attribute is passed
    /// as null. The checks run in a different order from the constructor arguments, so each key
    /// must stay tied to its named local rather than to its place in the if chain.
    /// </summary>
    private static FontInfo ParseFont(XElementHandle element)
    {
        string first = null;
        string second = null;
        string third = null;
        string fourth = null;
        string fifth = null;

        XmlReaderWrapper.AttributeEnumerator enumerator = element.Attributes2().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> attribute = enumerator.Current;
                string key = attribute.Key;

                if (key == StringTable.GetLabel(-535602157))
                    fourth = attribute.Value;
                else if (key == StringTable.GetLabel(-535077816))
                    second = attribute.Value;
                else if (key == StringTable.GetLabel(-535077819))
                    third = attribute.Value;
                else if (key == StringTable.GetLabel(-535077769))
                    first = attribute.Value;
                else if (key == StringTable.GetLabel(-535389669))
                    fifth = attribute.Value;
            }
        }
        finally { enumerator.Dispose(); }

        return new FontInfo(first, second, third, fourth, fifth);
    }

    /// <summary>
    /// Only the first child node is examined. If it is not a known fill, the result is null even
    /// when a later child is one.
    /// </summary>
    private static FillDescriptor ParseFirstFill(XElementHandle element, ChartWriteOptions options)
    {
        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            if (enumerator.MoveNext())
                return ParseFill(enumerator.Current, options);
        }
        finally { enumerator.Dispose(); }

        return null;
    }

    /// <summary>
    /// Chooses a fill by the element's own local name. The two cases that need no further data
    /// return the shared FillMode4.None and FillMode4.Group values. The others delegate to their
    /// parsers, and only the picture parser receives the options. Any other name returns null.
    /// </summary>
    public static FillDescriptor ParseFill(XElementHandle element, ChartWriteOptions options)
    {
        string name = element.GetLocalName();

        if (name == StringTable.GetLabel(-535079455))
            return FillMode4.None;
        if (name == StringTable.GetLabel(-535079650))
            return ParseSolidFill(element);
        if (name == StringTable.GetLabel(-535079666))
            return ParseGradientFill(element);
        if (name == StringTable.GetLabel(-535080205))
            return ParsePictureFill(element, options);
        if (name == StringTable.GetLabel(-535079619))
            return ParsePatternFill(element);
        if (name == StringTable.GetLabel(-535079636))
            return FillMode4.Group;

        return null;
    }

    /// <summary>
    /// Fills in a caller-supplied format, or a new one when format is null, and returns it.
    /// Children are read in order, so when more than one fill child is present the last one
    /// overwrites Fill, and the same holds for Outline.
    /// </summary>
    public static GemBox.Spreadsheet.Drawing.ShapeFormatData ParseShapeFormat(XElementHandle element, ChartWriteOptions options, bool keepUnknown, GemBox.Spreadsheet.Drawing.ShapeFormatData format)
    {
        if (format == null)
            format = new GemBox.Spreadsheet.Drawing.ShapeFormatData();

        PropertyBag unknown = new PropertyBag();

        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;
                string name = child.GetLocalName();

                // These six labels are the same ones ParseFill recognises, and the two lists must
                // stay in step. A fill name added only to ParseFill would fall into the unknown
                // bag here, stored under its local name with its text.
                if (name == StringTable.GetLabel(-535079455) || name == StringTable.GetLabel(-535079650) || name == StringTable.GetLabel(-535079666) ||
                    name == StringTable.GetLabel(-535080205) || name == StringTable.GetLabel(-535079619) || name == StringTable.GetLabel(-535079636))
                    format.Fill = ParseFill(child, options);
                else if (name == StringTable.GetLabel(-535766911))
                    format.Outline = ParseOutline(child, options);
                else
                    unknown[child.GetLocalName()] = child.TakeText();
            }
        }
        finally { enumerator.Dispose(); }

        // The collected bag replaces Tag only when keepUnknown is set. Otherwise Tag keeps
        // whatever the caller's format already had, and the bag is dropped.
        if (keepUnknown)
            format.Tag = unknown;

        return format;
    }

    /// <summary>
    /// Builds a name-to-value map from the guide children only, skipping all other children.
    /// </summary>
    public static IDictionary<string, double> ParseGuideValues(XElementHandle element)
    {
        Dictionary<string, double> dictionary = new Dictionary<string, double>();

        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;

                if (child.GetLocalName() == StringTable.GetLabel(-535812394))
                {
                    string name;
                    string formula;

                    ReadGuide(child, out name, out formula);

                    // Guides whose name is null or empty are skipped. Dictionary.Add throws
                    // ArgumentException when two guides share a name. A formula that cannot be
                    // read becomes NaN instead of failing.
                    if (!string.IsNullOrEmpty(name))
                        dictionary.Add(name, ParseGuideFormula(formula));
                }
            }
        }
        finally { enumerator.Dispose(); }

        return dictionary;
    }

    /// <summary>
    /// Reads the name and formula attributes for ParseGuideValues; a null formula is turned into
    /// NaN later by ParseGuideFormula.
    /// </summary>
    private static void ReadGuide(XElementHandle element, out string name, out string formula)
    {
        name = element[StringTable.GetLabel(-535606557)];
        formula = element[StringTable.GetLabel(-535385579)];
    }

    /// <summary>
    /// Accepts only formulas that begin with the expected label under an ordinal comparison. It
    /// returns NaN for null input, for any other prefix, or for a remainder that does not parse.
    /// </summary>
    private static double ParseGuideFormula(string formula)
    {
        if (formula == null)
            return double.NaN;

        if (!formula.StartsWith(StringTable.GetLabel(-535384733), StringComparison.Ordinal))
            return double.NaN;

        double value;
        // The number is read from index 3 onward using the invariant culture and the Float style,
        // so a sign, a decimal point or an exponent is accepted whatever the current culture is.
        if (!double.TryParse(formula.Substring(3), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return double.NaN;

        return value;
    }

    /// <summary>
    /// Writes into the passed object only the auto-fit values whose attributes appear. Each is
    /// parsed as a percentage and wrapped in a nullable, and absent attributes leave the existing
    /// values untouched.
    /// </summary>
    private static void ParseNormalAutoFit(XElementHandle element, GemBox.Spreadsheet.Drawing.TextBoxFormatData textBoxFormatData)
    {
        XmlReaderWrapper.AttributeEnumerator enumerator = element.Attributes2().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> attribute = enumerator.Current;
                string key = attribute.Key;

                if (key == StringTable.GetLabel(-535076356))
                    textBoxFormatData.NormalAutoFitFontScale = new double?(DrawingXmlConverter.ParsePercentage(attribute.Value));
                else if (key == StringTable.GetLabel(-535076372))
                    textBoxFormatData.NormalAutoFitLineSpaceReduction = new double?(DrawingXmlConverter.ParsePercentage(attribute.Value));
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Places paragraph formats into slots of a list. One label fills slot 0, and the nine other
    /// labels take their slot number from the name itself. The count only records whether anything
    /// was stored at all.
    /// </summary>
    public static ParagraphFormatList<GemBox.Spreadsheet.Drawing.TextParagraphFormatData> ParseParagraphFormats(XElementHandle element, bool inCell, DocumentProcessor processor, Converter<string, string> localizationProvider)
    {
        ParagraphFormatList<GemBox.Spreadsheet.Drawing.TextParagraphFormatData> list = new ParagraphFormatList<GemBox.Spreadsheet.Drawing.TextParagraphFormatData>();
        int count = 0;

        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;
                string name = child.GetLocalName();

                if (name == StringTable.GetLabel(-535076591))
                {
                    list.SetAt(0, ParseParagraphFormat(child, processor, inCell, localizationProvider, null));
                    ++count;
                }
                else if (name == StringTable.GetLabel(-535076594) || name == StringTable.GetLabel(-535076548) || name == StringTable.GetLabel(-535076566) ||
                         name == StringTable.GetLabel(-535076520) || name == StringTable.GetLabel(-535076522) || name == StringTable.GetLabel(-535076540) ||
                         name == StringTable.GetLabel(-535076494) || name == StringTable.GetLabel(-535076512) || name == StringTable.GetLabel(-535076706))
                {
                    // The fourth character of the local name, read as a digit, is the slot: a name
                    // whose fourth character is '7' goes to index 7. This depends on every label
                    // in the condition above having a digit at that position.
                    list.SetAt(child.GetLocalName()[3] - '0', ParseParagraphFormat(child, processor, inCell, localizationProvider, null));
                    ++count;
                }
            }
        }
        finally { enumerator.Dispose(); }

        // When no child matched, the shared Empty list is returned instead of the freshly built
        // one.
        return count > 0 ? list : ParagraphFormatList<GemBox.Spreadsheet.Drawing.TextParagraphFormatData>.Empty;
    }

    /// <summary>
    /// Adds one dash size per matching child, in document order, and ignores other children.
    /// </summary>
    private static DashList<SizeValue2> ParseDashList(XElementHandle element)
    {
        DashList<SizeValue2> dashList = new DashList<SizeValue2>();

        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;

                if (child.GetLocalName() == StringTable.GetLabel(-535761196))
                    dashList.Add(ParseDashSize(child));
            }
        }
        finally { enumerator.Dispose(); }

        // An empty result is swapped for the shared Empty instance, so every element without dash
        // children returns that same object.
        if (dashList.Count == 0)
            dashList = DashList<SizeValue2>.Empty;

        return dashList;
    }

    /// <summary>
    /// Only the bullet-picture child is handled; if it appears more than once, the last one is
    /// kept.
    /// </summary>
    private static void ParseBullet(XElementHandle element, GemBox.Spreadsheet.Drawing.TextParagraphFormatData paragraphFormatData, ChartWriteOptions options)
    {
        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;

                if (child.GetLocalName() == StringTable.GetLabel(-535080222))
                    paragraphFormatData.BulletPicture = ParseBulletPicture(child, options);
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// The attribute is an integer scaled by 100000, with 100000 passed as the fallback. An
    /// attribute value of 50000 becomes 0.5, and a missing attribute gives 1.0.
    /// </summary>
    private static void ParseAlphaModFix(XElementHandle element, GemBox.Drawing.Imaging.BitmapEffects effects) =>
        effects.AlphaModFix = new double?(element.GetIntAttribute(StringTable.GetLabel(-535080359), 100000) / 100000.0);

    /// <summary>
    /// Sets the bullet character only when its attribute is present; an empty attribute value is
    /// stored as it is.
    /// </summary>
    private static void ParseBulletCharacter(XElementHandle element, GemBox.Spreadsheet.Drawing.TextParagraphFormatData paragraphFormatData)
    {
        XmlReaderWrapper.AttributeEnumerator enumerator = element.Attributes2().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> attribute = enumerator.Current;

                if (attribute.Key == StringTable.GetLabel(-535075964))
                    paragraphFormatData.BulletCharacter = attribute.Value;
            }
        }
        finally { enumerator.Dispose(); }
    }

    /// <summary>
    /// Starts from TextSpacing.None, so an element with neither spacing child gives None. If both
    /// kinds of child appear, whichever comes last decides the result.
    /// </summary>
    private static GemBox.Spreadsheet.Drawing.TextSpacing ParseLineSpacing(XElementHandle element)
    {
        GemBox.Spreadsheet.Drawing.TextSpacing result = GemBox.Spreadsheet.Drawing.TextSpacing.None;

        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;
                string name = child.GetLocalName();

                if (name == StringTable.GetLabel(-535075923))
                {
                    result = GemBox.Spreadsheet.Drawing.TextSpacing.Multiple(ParseSpacingPercent(child));
                }
                else if (name == StringTable.GetLabel(-535075878))
                {
                    result = GemBox.Spreadsheet.Drawing.TextSpacing.Exactly(ParseSpacingPoints(child));
                }
            }
        }
        finally { enumerator.Dispose(); }

        return result;
    }

    /// <summary>
    /// Returns the percentage from the value attribute, or 0.0 when that attribute is absent.
    /// </summary>
    private static double ParseSpacingPercent(XElementHandle element)
    {
        double value = 0.0;

        XmlReaderWrapper.AttributeEnumerator enumerator = element.Attributes2().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> attribute = enumerator.Current;

                if (attribute.Key == StringTable.GetLabel(-535384733))
                    value = DrawingXmlConverter.ParsePercentage(attribute.Value);
            }
        }
        finally { enumerator.Dispose(); }

        return value;
    }

    /// <summary>
    /// Gathers up to three text styles and one color map, and any that are missing stay null. The
    /// constructor order differs from the check order, so the mapping from label to slot must be
    /// kept when editing.
    /// </summary>
    public static ArgumentGroup ParseListStyles(XElementHandle element)
    {
        IndexedEntry first = null;
        IndexedEntry second = null;
        IndexedEntry third = null;
        ColorMapData colorMap = null;

        NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;
                string name = child.GetLocalName();

                if (name == StringTable.GetLabel(-535075881))
                    second = ParseTextStyle(child);
                else if (name == StringTable.GetLabel(-535075901))
                    first = ParseTextStyle(child);
                else if (name == StringTable.GetLabel(-535075855))
                    third = ParseTextStyle(child);
                else if (name == StringTable.GetLabel(-535075871))
                    colorMap = ParseColorMap(child);
            }
        }
        finally { enumerator.Dispose(); }

        return new ArgumentGroup(first, second, third, colorMap);
    }

    /// <summary>
    /// Pairs an integer attribute with the first color found among the element's children; the
    /// color is null if there is none.
    /// </summary>
    public static IndexedEntry ParseTextStyle(XElementHandle element)
    {
        return new IndexedEntry(element.GetIntAttribute(StringTable.GetLabel(-535086377)), ParseColor(element));
    }
}

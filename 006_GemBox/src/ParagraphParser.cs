/// <summary>
/// Turns XML block-format elements into Block2 objects and records them in a StyleResolver2.
/// CreateBlockFormat walks the element's children, handing one child to StyleReader.ReadStyle for
/// the text style and another to ReadParagraphProperties for paragraph settings.
/// ReadParagraphProperties reads attributes into a ParagraphProperties, holds the border and
/// padding values until every attribute is seen, then reads frame and tab-stop children through
/// ReadFrameSpec, ReadTabStops and ReadTabStop. Every helper reads from the one shared reader,
/// working on whichever element it is positioned at. The finished block is stored under its style
/// name, or as the resolver's current style when there is no name.
/// </summary>
internal static class ParagraphParser
{
    private static FrameSpec ReadFrameSpec(XmlElementReader reader)
    {
        // Starts from the default struct, so an attribute that is absent leaves its field at the
        // default value.
        FrameSpec frame;
        frame = default(FrameSpec);
        foreach (System.Collections.Generic.KeyValuePair<string, string> attribute in reader.GetAttributes())
        {
            string name = attribute.Key;
            if (name == ResourceStrings.GetString(-1864975756))
            {
                // int.Parse with the invariant culture throws a FormatException on a value that is
                // not an integer, so a bad attribute ends the whole read.
                frame.nmh(int.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (name == ResourceStrings.GetString(-1864975775))
            {
                frame.nmf(int.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                // Attribute names that match neither comparison go only to Touch and have no other
                // effect on the result.
                DocumentExtensions6.Touch(attribute.Key);
            }
        }
        return frame;
    }
    private static GemBox.Document.TabStop ReadTabStop(XmlElementReader reader)
    {
        string name;
        // These defaults apply to any attribute that is missing, so an element with no attributes
        // gives a stop at position 0 with no alignment and no leader.
        GemBox.Document.TabStopAlignment alignment = GemBox.Document.TabStopAlignment.None;
        double position = 0d;
        GemBox.Document.TabStopLeader leader = GemBox.Document.TabStopLeader.None;
        foreach (System.Collections.Generic.KeyValuePair<string, string> attribute in reader.GetAttributes())
        {
            name = attribute.Key;
            if (name == ResourceStrings.GetString(-1864975587))
            {
                alignment = DocumentConverters.ParseTabStopAlignment(attribute.Value);
            }
            else if (name == ResourceStrings.GetString(-1864975777))
            {
                position = DocumentConverters.ParseMeasure(attribute.Value);
            }
            else if (name == ResourceStrings.GetString(-1864975798))
            {
                leader = DocumentConverters.ParseTabStopLeader(attribute.Value);
            }
            else
            {
                DocumentExtensions6.Touch(attribute.Key);
            }
        }
        // Each attribute found overrides its default; if an attribute name repeats, the last value
        // read is the one kept.
        return new GemBox.Document.TabStop(position, alignment, leader);
    }
    private static System.Collections.Generic.IEnumerable<GemBox.Document.TabStop> ReadTabStops(XmlElementReader reader)
    {
        // An iterator: ReadTabStop runs only as the caller enumerates, and it reads the reader's
        // current child, so the sequence has to be used while the reader is still on that element,
        // as at the call site.
        foreach (string child in reader.GetChildContents())
        {
            // Only children with this one name produce a stop; any other child is skipped and
            // yields nothing.
            if (child == ResourceStrings.GetString(-1864975847))
            {
                yield return ReadTabStop(reader);
            }
        }
    }
    /// <summary>
    /// Reads the current element's attributes first and its children after. The list level and
    /// frame are returned through out parameters, and both stay null when their attribute or child
    /// is absent.
    /// </summary>
    private static ParagraphProperties ReadParagraphProperties(XmlElementReader reader, StyleResolver2 styles, out System.Nullable<int> level, out System.Nullable<FrameSpec> frame)
    {
        ParagraphProperties properties = new ParagraphProperties();
        properties.cgea(styles.bycj());
        // The background color and borders are set through format, which is built over properties,
        // and properties is what the method returns.
        GemBox.Document.ParagraphFormat format = new GemBox.Document.ParagraphFormat(properties);
        // Border and padding values are gathered here and applied only after the attribute loop,
        // so the result does not depend on attribute order and each side can see the shared value
        // and its own.
        BorderSpec allBorders = null;
        BorderSpec bottomBorder = null;
        BorderSpec leftBorder = null;
        BorderSpec rightBorder = null;
        BorderSpec topBorder = null;
        BorderSpec2 allBorders2 = null;
        BorderSpec2 bottomBorder2 = null;
        BorderSpec2 leftBorder2 = null;
        BorderSpec2 rightBorder2 = null;
        BorderSpec2 topBorder2 = null;
        System.Nullable<int> padding = null;
        System.Nullable<int> bottomPadding = null;
        System.Nullable<int> leftPadding = null;
        System.Nullable<int> rightPadding = null;
        System.Nullable<int> topPadding = null;
        // Out parameters must be assigned before the method returns, so both start as null.
        level = null;
        frame = null;
        foreach (System.Collections.Generic.KeyValuePair<string, string> attribute in reader.GetAttributes())
        {
            string name = attribute.Key;
            string value = attribute.Value;
            if (name == null)
            {
                DocumentExtensions6.Touch(attribute.Key);
            }
            else if (name == ResourceStrings.GetString(-1864975711))
            {
                System.Nullable<GemBox.Document.Color> color = DocumentConverters.ParseColor(value, null);
                // When the color does not parse, Color.Empty is used, so an unreadable value still
                // overwrites any background already set.
                format.BackgroundColor = color ?? GemBox.Document.Color.Empty;
            }
            else if (name == ResourceStrings.GetString(-1864975737))
            {
                allBorders = BorderSpec.Parse(value, GemBox.Document.MultipleBorderTypes.Outside);
            }
            else if (name == ResourceStrings.GetString(-1864975625))
            {
                bottomBorder = BorderSpec.Parse(value, GemBox.Document.MultipleBorderTypes.Bottom);
            }
            else if (name == ResourceStrings.GetString(-1864976085))
            {
                leftBorder = BorderSpec.Parse(value, GemBox.Document.MultipleBorderTypes.Left);
            }
            else if (name == ResourceStrings.GetString(-1864975950))
            {
                rightBorder = BorderSpec.Parse(value, GemBox.Document.MultipleBorderTypes.Right);
            }
            else if (name == ResourceStrings.GetString(-1864975894))
            {
                topBorder = BorderSpec.Parse(value, GemBox.Document.MultipleBorderTypes.Top);
            }
            else if (name == ResourceStrings.GetString(-1864975956))
            {
                // One attribute sets two flags, each true only when the value equals its own
                // resource string, so at most one of the two can be true for a given value.
                properties.SetWidowControl(value == ResourceStrings.GetString(-1865398442));
                properties.SetBidi(value == ResourceStrings.GetString(-1865398437));
            }
            else if (name == ResourceStrings.GetString(-1864975648))
            {
                System.Nullable<bool> pageBreakBefore = null;
                // Three-way result: one value gives true, another gives false, and any other value
                // passes null to SetPageBreakBefore.
                if (value == ResourceStrings.GetString(-1865341043))
                {
                    pageBreakBefore = true;
                }
                else if (value == ResourceStrings.GetString(-1865215395))
                {
                    pageBreakBefore = false;
                }
                properties.SetPageBreakBefore(pageBreakBefore);
            }
            else if (name == ResourceStrings.GetString(-1864976338))
            {
                // Uses the same three-way mapping as the page-break attribute above.
                System.Nullable<bool> keepTogether = null;
                if (value == ResourceStrings.GetString(-1865341043))
                {
                    keepTogether = true;
                }
                else if (value == ResourceStrings.GetString(-1865215395))
                {
                    keepTogether = false;
                }
                properties.SetKeepTogether(keepTogether);
            }
            else if (name == ResourceStrings.GetString(-1864976122))
            {
                string unit;
                double amount = DocumentConverters.ParseLengthValue(value, out unit);
                // For this unit the number is read as a percentage of a line; for example 150
                // becomes 1.5 with the Multiple rule.
                if (unit == ResourceStrings.GetString(-1865220733))
                {
                    properties.SetLineSpacing(amount / 100d);
                    properties.SetLineSpacingRule(GemBox.Document.LineSpacingRule.Multiple);
                }
                else
                {
                    // Any other unit is turned into points with the Exactly rule. Reading .Value
                    // needs ParseLengthUnit to recognise the unit.
                    properties.SetLineSpacing(DocumentConverters.ToPoints(amount, DocumentConverters.ParseLengthUnit(unit).Value));
                    properties.SetLineSpacingRule(GemBox.Document.LineSpacingRule.Exactly);
                }
            }
            else if (name == ResourceStrings.GetString(-1864975655))
            {
                properties.SetSpaceAfter(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864976015))
            {
                properties.SetLeftIndent(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864975994))
            {
                properties.SetRightIndent(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864975930))
            {
                properties.SetSpaceBefore(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864976218))
            {
                // Padding values are rounded to whole numbers, so for example a measure of 4.6 is
                // stored as 5.
                padding = DocumentConverters.ToInt32Rounded(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864976378))
            {
                bottomPadding = DocumentConverters.ToInt32Rounded(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864975888))
            {
                leftPadding = DocumentConverters.ToInt32Rounded(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864976078))
            {
                rightPadding = DocumentConverters.ToInt32Rounded(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864976020))
            {
                topPadding = DocumentConverters.ToInt32Rounded(DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864976235))
            {
                // Hyphenation is turned on only for an integer above 1, so "2" enables it while
                // "0" or "1" disable it; a value that is not an integer throws.
                properties.SetHyphenation(int.Parse(value, System.Globalization.CultureInfo.InvariantCulture) > 1);
            }
            else if (name == ResourceStrings.GetString(-1864976334))
            {
                properties.SetAlignment(DocumentConverters.ParseHorizontalAlignment(value));
            }
            else if (name == ResourceStrings.GetString(-1864976057))
            {
                // The measure is stored negated, so a value of 18 becomes a special indent of -18.
                properties.SetSpecialIndent(-DocumentConverters.ParseMeasure(value));
            }
            else if (name == ResourceStrings.GetString(-1864976252))
            {
                allBorders2 = BorderSpec2.Parse(value);
            }
            else if (name == ResourceStrings.GetString(-1864976154))
            {
                bottomBorder2 = BorderSpec2.Parse(value);
            }
            else if (name == ResourceStrings.GetString(-1864976191))
            {
                leftBorder2 = BorderSpec2.Parse(value);
            }
            else if (name == ResourceStrings.GetString(-1864974546))
            {
                rightBorder2 = BorderSpec2.Parse(value);
            }
            else if (name == ResourceStrings.GetString(-1864974582))
            {
                topBorder2 = BorderSpec2.Parse(value);
            }
            else if (name == ResourceStrings.GetString(-1864974488))
            {
                // True only on an exact match with the resource string; any other value gives
                // false.
                properties.SetKeepWithNext(value == ResourceStrings.GetString(-1865187463));
            }
            else if (name == ResourceStrings.GetString(-1864976258))
            {
                properties.SetFlag14(value == ResourceStrings.GetString(-1865187463));
            }
            else if (name == ResourceStrings.GetString(-1864974519))
            {
                properties.SetLineSpacing(DocumentConverters.ParseMeasure(value));
                properties.SetLineSpacingRule(GemBox.Document.LineSpacingRule.AtLeast);
            }
            else if (name == ResourceStrings.GetString(-1864976298))
            {
                int parsedLevel;
                // A value that is not an integer is passed over without error, and the level stays
                // as it was.
                if (int.TryParse(value, out parsedLevel))
                {
                    level = parsedLevel;
                }
            }
            else if (name == ResourceStrings.GetString(-1864974424))
            {
                properties.SetSuppressAutoHyphens(DocumentConverters.ContainsTabToken(value));
            }
            else if (name == ResourceStrings.GetString(-1864976306))
            {
                // The opposite test from keep-with-next: this flag is false only on an exact
                // match, so any other value gives true.
                properties.SetSnapToGrid(value != ResourceStrings.GetString(-1865187463));
            }
            else
            {
                DocumentExtensions6.Touch(attribute.Key);
            }
        }
        // One call per side, each given that side's specs, the shared specs and both padding
        // values. How they combine is left to ApplyBorders.
        DocumentLayoutHelpers.ApplyBorders(format.Borders, GemBox.Document.MultipleBorderTypes.Bottom, bottomBorder, allBorders, bottomBorder2, allBorders2, bottomPadding, padding);
        DocumentLayoutHelpers.ApplyBorders(format.Borders, GemBox.Document.MultipleBorderTypes.Left, leftBorder, allBorders, leftBorder2, allBorders2, leftPadding, padding);
        DocumentLayoutHelpers.ApplyBorders(format.Borders, GemBox.Document.MultipleBorderTypes.Right, rightBorder, allBorders, rightBorder2, allBorders2, rightPadding, padding);
        DocumentLayoutHelpers.ApplyBorders(format.Borders, GemBox.Document.MultipleBorderTypes.Top, topBorder, allBorders, topBorder2, allBorders2, topPadding, padding);
        foreach (string child in reader.GetChildContents())
        {
            if (child == ResourceStrings.GetString(-1864974449))
            {
                // If the frame child appears more than once, the last one read is the one kept.
                frame = ReadFrameSpec(reader);
            }
            else if (child == ResourceStrings.GetString(-1864974342))
            {
                // Builds on any tab stops the properties already hold, or on
                // TabStopCollection2.ccnv when there are none.
                TabStopCollection2 tabStops = properties.GetBorders() ?? TabStopCollection2.ccnv;
                foreach (GemBox.Document.TabStop tabStop in ReadTabStops(reader))
                {
                    // Each stop goes in at index Count, the end of the collection, and the
                    // collection returned by ccnw replaces the old one. For example, with two
                    // stops already present the new one goes in at index 2.
                    tabStops = tabStops.ccnw(tabStops.Count, tabStop);
                }
                // The collection is written back once, after all stops have been added.
                properties.SetBorders(tabStops);
            }
        }
        return properties;
    }
    /// <summary>
    /// Each recognised child is read in turn; if a child name repeats, the later read replaces the
    /// earlier result.
    /// </summary>
    public static IElementResult CreateBlockFormat(XmlElementReader reader, StyleResolver2 styles, string styleName)
    {
        ParagraphProperties paragraphProperties = null;
        TextStyle textStyle = null;
        System.Nullable<int> level = null;
        System.Nullable<bool> keepLines = null;
        foreach (string child in reader.GetChildContents())
        {
            if (child == ResourceStrings.GetString(-1864974380))
            {
                textStyle = StyleReader.ReadStyle(reader, styles, out keepLines);
            }
            else if (child == ResourceStrings.GetString(-1864974392))
            {
                System.Nullable<FrameSpec> frame;
                // The level from the paragraph properties is passed on to Block2, and the frame is
                // used only in the next step.
                paragraphProperties = ReadParagraphProperties(reader, styles, out level, out frame);
                // A frame is stored under styleName, so it is kept only for a named block.
                if (frame.HasValue && styleName != null)
                {
                    // The indexer assignment overwrites any frame already stored under the same
                    // name.
                    styles.GetParagraphStyles()[styleName] = frame.Value;
                }
            }
        }
        if (paragraphProperties == null)
        {
            // When there is no paragraph-properties child, empty defaults are used so that Block2
            // always receives an object.
            paragraphProperties = new ParagraphProperties();
        }
        if (textStyle == null)
        {
            textStyle = new TextStyle();
        }
        if (keepLines.HasValue)
        {
            // The keep-lines value from the text style goes onto the paragraph properties, and
            // only when ReadStyle supplied one.
            paragraphProperties.SetKeepLines(keepLines);
        }
        Block2 block = new Block2(paragraphProperties, textStyle, level);
        if (styleName != null)
        {
            // Named blocks go into the resolver's dictionary, where the indexer replaces any
            // earlier block with the same name.
            styles.GetTableStyles()[styleName] = block;
            return block;
        }
        // A block without a name is not added to the dictionary; it becomes the current style and
        // replaces the previous one.
        styles.CurrentTableStyle = block;
        return block;
    }
}

/*
 * Reads formatting from an element-based document reader and turns it into GemBox paragraph,
 * character, table, section, page, border and field settings. Most readers walk the children of an
 * element with ReadNext, compare each child's name to a string looked up by key in
 * ResourceStrings, and route it to a helper. Lengths go through ApplyLength or TryApplyLength,
 * which parse twip values into points and call a setter only on success. Readers such as
 * ReadParagraphProperties build a property bag that ApplyParagraphFormat then pushes into an
 * existing format. Helpers for indentation, spacing, borders, shading, tabs and lists feed these
 * readers.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.StyleImplementation;
using GemBox.Document.Tables;

internal static partial class DocumentPropertyMapper
{
    /// <summary>
    /// Only space and tab, so CreateField trims and splits a field code on these two and leaves
    /// other whitespace, such as line breaks, inside the parts.
    /// </summary>
    private static readonly char[] TrimChars = new char[] { ' ', '\t' };

    /// <summary>
    /// A BorderStyle value outside the named members; ReadBorder checks for it and skips
    /// ClampBorderWidth for borders whose parsed style equals it.
    /// </summary>
    private const BorderStyle CustomBorderStyle = (BorderStyle)(-1);

    /// <summary>
    /// Traversal filter for the reader: three child names are opened so their children are returned
    /// instead, one name is skipped with its contents, and any other element is returned as it is.
    /// </summary>
    public static readonly Func<ElementReader2, TraversalAction> ChildSelector = reader =>
    {
        var name = reader.GetName();

        if (name == ResourceStrings.GetString(-1864992211) || name == ResourceStrings.GetString(-1864990599) || name == ResourceStrings.GetString(-1864917729))
            return TraversalAction.ReturnChildren;

        if (name == ResourceStrings.GetString(-1864990602))
            return TraversalAction.Skip;

        return TraversalAction.Return;
    };

    /// <summary>
    /// Walks the direct children once, so if a name appears twice the later child wins, and
    /// children with names not listed here are ignored. Each recognised name either sets an out
    /// value or calls a setter on a fresh ParagraphProperties, which is returned unapplied so
    /// callers decide where it goes.
    /// </summary>
    public static ParagraphProperties ReadParagraphProperties(ElementReader2 reader, Func<ElementReader2, bool> customHandler, out string styleName, out int? listLevel, out int? listId, out TextStyle textStyle, out string characterStyleName, out bool customHandlerInvoked)
    {
        // Initialize all out variables.
        styleName = characterStyleName = null;
        listLevel = listId = null;
        textStyle = null;
        customHandlerInvoked = false;

        var properties = new ParagraphProperties();

        foreach (var child in reader.ReadNext())
        {
            var name = child.GetName();

            if (name == ResourceStrings.GetString(-1865404253))
            {
                styleName = child[ResourceStrings.GetString(-1865397158)];
            }
            else if (name == ResourceStrings.GetString(-1865406246))
            {
                properties.SetAlignment(DocumentEnumConverter.ParseHorizontalAlignment(child[ResourceStrings.GetString(-1865397158)]));
            }
            else if (name == ResourceStrings.GetString(-1865405712))
            {
                ApplyIndentation(child, properties);
            }
            else if (name == ResourceStrings.GetString(-1865404500))
            {
                // The handler's bool result is ignored; customHandlerInvoked only records that
                // such a child existed and a handler was supplied, so with a null handler it stays
                // false even when the child is present.
                if (customHandler != null)
                {
                    customHandlerInvoked = true;
                    customHandler(child);
                }
            }
            else if (name == ResourceStrings.GetString(-1865404483))
            {
                properties.SetOutlineLevel(DocumentEnumConverter.ToOutlineLevel(child.GetIntAttribute(ResourceStrings.GetString(-1865397158))));
            }
            else if (name == ResourceStrings.GetString(-1865399697))
            {
                ApplySpacing(child, properties);
            }
            else if (name == ResourceStrings.GetString(-1865406161))
            {
                properties.SetKeepWithNext(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
            }
            else if (name == ResourceStrings.GetString(-1865406089))
            {
                properties.SetKeepTogether(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
            }
            else if (name == ResourceStrings.GetString(-1865406201))
            {
                properties.SetPageBreakBefore(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
            }
            else if (name == ResourceStrings.GetString(-1865406138))
            {
                properties.SetWidowControl(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
            }
            else if (name == ResourceStrings.GetString(-1865405997))
            {
                properties.SetHyphenation(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
            }
            else if (name == ResourceStrings.GetString(-1865401829))
            {
                properties.SetSuppressAutoHyphens(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
            }
            else if (name == ResourceStrings.GetString(-1865405718))
            {
                properties.SetTabs(ReadBorders(child, ParagraphFormat.BorderTypes));
            }
            else if (name == ResourceStrings.GetString(-1864917747))
            {
                // Both list values are overwritten here, so a second list child resets any level
                // or id the first one set.
                ReadListProperties(child, out listLevel, out listId);
            }
            else if (name == ResourceStrings.GetString(-1865404628))
            {
                properties.SetBorders(ReadTabStops(child));
            }
            else if (name == ResourceStrings.GetString(-1865404418))
            {
                properties.SetTextDirection(ReadShading(child));
            }
            else if (name == ResourceStrings.GetString(-1865397222))
            {
                // Character formatting nested in paragraph properties is returned through
                // textStyle and characterStyleName, without a base style, and is not merged into
                // the paragraph properties.
                textStyle = ReadCharacterProperties(child, out characterStyleName, null);
            }
            else if (name == ResourceStrings.GetString(-1865406032))
            {
                properties.SetKeepLines(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
            }
            else if (name == ResourceStrings.GetString(-1865406058))
            {
                properties.SetSnapToGrid(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
            }
        }

        return properties;
    }

    /// <summary>
    /// Convenience overloads pass no custom handler and discard the outputs they don't expose.
    /// </summary>
    public static ParagraphProperties ReadParagraphProperties(ElementReader2 reader, out int? listLevel, out int? listId) =>
        ReadParagraphProperties(reader, null, out _, out listLevel, out listId, out _, out _, out _);

    public static ParagraphProperties ReadParagraphProperties(ElementReader2 reader, out string styleName) =>
        ReadParagraphProperties(reader, null, out styleName, out _, out _, out _, out _, out _);

    public static ParagraphProperties ReadParagraphProperties(ElementReader2 reader) =>
        ReadParagraphProperties(reader, out _);

    /// <summary>
    /// Reads the properties, then applies them to the given format in one step; characterFormat is
    /// null unless a character-properties child was found. Returns whether the custom handler was
    /// called.
    /// </summary>
    public static bool ApplyParagraphFormat(ElementReader2 reader, ParagraphFormat paragraphFormat, Func<ElementReader2, bool> customHandler, out string styleName, out int? listLevel, out int? listId, out CharacterFormat characterFormat, out string characterStyleName)
    {
        var properties = ReadParagraphProperties(reader, customHandler, out styleName, out listLevel, out listId, out var textStyle, out characterStyleName, out var customHandlerInvoked);
        characterFormat = textStyle != null ? new CharacterFormat(textStyle) : null;
        paragraphFormat.ApplyProperties(properties);
        return customHandlerInvoked;
    }

    public static void ApplyParagraphFormat(ElementReader2 reader, ParagraphFormat paragraphFormat) =>
        ApplyParagraphFormat(reader, paragraphFormat, null, out _, out _, out _, out _, out _);

    public static TextStyle ReadCharacterProperties(ElementReader2 reader) =>
        ReadCharacterProperties(reader, out _, null);

    /// <summary>
    /// A non-null baseFormat supplies its text style as the starting point for the read, so
    /// attributes missing from the element keep the base values.
    /// </summary>
    public static CharacterFormat ReadCharacterFormat(ElementReader2 reader, out string styleName, CharacterFormat baseFormat) =>
        new CharacterFormat(ReadCharacterProperties(reader, out styleName, baseFormat?.GetTextStyle()));

    public static CharacterFormat ReadCharacterFormat(ElementReader2 reader) =>
        ReadCharacterFormat(reader, out _, null);

    public static TableFormat ReadTableFormat(ElementReader2 reader, bool isTableStyle) =>
        ReadTableFormat(reader, isTableStyle, out _, out _);

    public static TableCellFormat ReadTableCellFormat(ElementReader2 reader) =>
        ReadTableCellFormat(reader, out _);

    /// <summary>
    /// The type attribute is parsed before any child is read, so an unknown type throws and no part
    /// of the format is built.
    /// </summary>
    public static TableStyleFormat ReadTableStyleFormat(ElementReader2 reader)
    {
        var result = new TableStyleFormat(ParseTableStyleFormatType(reader[ResourceStrings.GetString(-1865214328)]));

        foreach (var child in reader.ReadNext())
        {
            var name = child.GetName();

            // Paragraph settings are applied into the format object the style already owns, while
            // the other parts replace whole format objects.
            if (name == ResourceStrings.GetString(-1865405800))
                ApplyParagraphFormat(child, result.ParagraphFormat);
            else if (name == ResourceStrings.GetString(-1865397222))
                result.CharacterFormat = ReadCharacterFormat(child);
            else if (name == ResourceStrings.GetString(-1865410492))
                result.TableFormat = ReadTableFormat(child, true);
            else if (name == ResourceStrings.GetString(-1865409168))
                result.RowFormat = ReadTableRowFormat(child);
            else if (name == ResourceStrings.GetString(-1865410416))
                result.CellFormat = ReadTableCellFormat(child);
        }

        return result;
    }

    /// <summary>
    /// Maps the type attribute to one of thirteen TableStyleFormatType members by exact,
    /// case-sensitive comparison; anything else, null included, ends in a not-supported exception.
    /// </summary>
    private static TableStyleFormatType ParseTableStyleFormatType(string value)
    {
        if (value == ResourceStrings.GetString(-1865021503))
            return TableStyleFormatType.WholeTable;
        if (value == ResourceStrings.GetString(-1865019187))
            return TableStyleFormatType.FirstRow;
        if (value == ResourceStrings.GetString(-1865017555))
            return TableStyleFormatType.LastRow;
        if (value == ResourceStrings.GetString(-1865021904))
            return TableStyleFormatType.FirstColumn;
        if (value == ResourceStrings.GetString(-1865021919))
            return TableStyleFormatType.LastColumn;
        if (value == ResourceStrings.GetString(-1865021933))
            return TableStyleFormatType.OddBandedColumns;
        if (value == ResourceStrings.GetString(-1865021837))
            return TableStyleFormatType.EvenBandedColumns;
        if (value == ResourceStrings.GetString(-1865021949))
            return TableStyleFormatType.OddBandedRows;
        if (value == ResourceStrings.GetString(-1865021853))
            return TableStyleFormatType.EvenBandedRows;
        if (value == ResourceStrings.GetString(-1865021869))
            return TableStyleFormatType.TopRightCell;
        if (value == ResourceStrings.GetString(-1865021882))
            return TableStyleFormatType.TopLeftCell;
        if (value == ResourceStrings.GetString(-1865021879))
            return TableStyleFormatType.BottomRightCell;
        if (value == ResourceStrings.GetString(-1865021764))
            return TableStyleFormatType.BottomLeftCell;

        throw DocumentEnumConverter.CreateNotSupported<TableStyleFormatType>(value);
    }

    /// <summary>
    /// Each setting is optional: orientation only when the attribute exists, sizes through
    /// ApplyLength, and the paper code only when the attribute is present, since -1 is the fallback
    /// that marks it absent.
    /// </summary>
    public static void ApplySectionPageSize(ElementReader2 reader, PageSetup pageSetup)
    {
        var orientation = reader[ResourceStrings.GetString(-1865407935)];
        if (orientation != null)
            pageSetup.Orientation = DocumentEnumConverter.ParseOrientation(orientation);

        ApplyLength(reader, ResourceStrings.GetString(-1865225572), value => pageSetup.PageWidth = value);
        ApplyLength(reader, ResourceStrings.GetString(-1865222999), value => pageSetup.PageHeight = value);

        var paperCode = reader.GetIntAttribute(ResourceStrings.GetString(-1865407820), -1);
        if (paperCode != -1)
            pageSetup.PaperCode = paperCode;
    }

    /// <summary>
    /// An attribute that exists but is empty sets the property to 0; a missing attribute is passed
    /// on to TryParsePoints, and the setter runs only if that parse succeeds, so an unparsable
    /// value leaves the property unchanged.
    /// </summary>
    private static void ApplyLength(ElementReader2 reader, string propertyName, Action<double> setter)
    {
        if (reader[propertyName]?.Length == 0)
        {
            setter(0);
            return;
        }

        if (DocumentEnumConverter.TryParsePoints(reader[propertyName], LengthUnit.Twip, out var value))
            setter(value);
    }

    /// <summary>
    /// Seven margins are read independently from attributes of the same element; each missing or
    /// unparsable one keeps its current value.
    /// </summary>
    public static void ApplyPageMargins(ElementReader2 reader, PageMargins pageMargins)
    {
        ApplyLength(reader, ResourceStrings.GetString(-1865406271), value => pageMargins.Top = value);
        ApplyLength(reader, ResourceStrings.GetString(-1865406365), value => pageMargins.Right = value);
        ApplyLength(reader, ResourceStrings.GetString(-1865404617), value => pageMargins.Bottom = value);
        ApplyLength(reader, ResourceStrings.GetString(-1865406415), value => pageMargins.Left = value);
        ApplyLength(reader, ResourceStrings.GetString(-1865396223), value => pageMargins.Header = value);
        ApplyLength(reader, ResourceStrings.GetString(-1865395632), value => pageMargins.Footer = value);
        ApplyLength(reader, ResourceStrings.GetString(-1865407906), value => pageMargins.Gutter = value);
    }

    public static void ApplyLineNumbering(ElementReader2 reader, PageSetup pageSetup)
    {
        // LineNumberCountBy = 0 means line numbering is disabled.
        var countBy = reader.GetIntAttribute(ResourceStrings.GetString(-1864917674), 0);
        // The starting number is stored with 1 added, so an attribute of 0, or none at all, gives
        // LineStartingNumber 1, and 4 gives 5. Other settings are read only when counting is on.
        if (countBy > 0)
        {
            pageSetup.LineNumberCountBy = countBy;
            pageSetup.LineStartingNumber = reader.GetIntAttribute(ResourceStrings.GetString(-1865156056), 0) + 1;
            TryApplyLength(reader, ResourceStrings.GetString(-1865407891), value => pageSetup.LineNumberDistanceFromText = value);
            pageSetup.LineNumberRestartSetting = DocumentEnumConverter.ParseLineNumberRestart(reader[ResourceStrings.GetString(-1865407991)]);
        }
    }

    /// <summary>
    /// lineBetween is read first and applied at the end, because both branches may replace
    /// pageSetup.TextColumns and the flag has to land on the final collection.
    /// </summary>
    public static void ApplyTextColumns(ElementReader2 reader, PageSetup pageSetup)
    {
        var lineBetween = reader.GetBoolAttribute(ResourceStrings.GetString(-1865407799), false);

        if (reader.GetBoolAttribute(ResourceStrings.GetString(-1865408249), false))
        {
            // With equal-width columns, a new collection is made only for counts above 1; for a
            // count of 1 or less the existing collection is kept and only its spacing may change.
            var columnCount = reader.GetIntAttribute(ResourceStrings.GetString(-1865404359), 1);
            if (columnCount > 1)
                pageSetup.TextColumns = new TextColumnCollection(columnCount);

            TryApplyLength(reader, ResourceStrings.GetString(-1865263588), value => pageSetup.TextColumns.SpaceAfter = value);
        }
        else
        {
            // Holds two entries per column, width then space after, so column i reads indices 2i
            // and 2i+1; two column children give four entries and two columns.
            var spacing = new List<double>();

            foreach (var col in reader.ReadNext())
            {
                if (col.GetName() == ResourceStrings.GetString(-1865408138))
                {
                    var width = 0.0;
                    var space = 0.0;

                    TryApplyLength(col, ResourceStrings.GetString(-1865225572), value => width = value);
                    TryApplyLength(col, ResourceStrings.GetString(-1865263588), value => space = value);

                    spacing.Add(width);
                    // A zero or negative space is stored as 0.
                    spacing.Add(space > 0 ? space : 0);
                }
            }

            // With no column children a single column is created whose width is 9406 twips
            // converted to points, 470.3 points at 20 twips per point, with no space after.
            if (spacing.Count == 0)
            {
                var width = LengthUnitConverter.Convert(9406, LengthUnit.Twip, LengthUnit.Point);
                spacing.Add(width);
                spacing.Add(0);
            }

            var newTextColumns = new TextColumnCollection(spacing.Count / 2) { EvenlySpaced = false };
            pageSetup.TextColumns = newTextColumns;

            for (int i = 0; i < newTextColumns.Count; i++)
            {
                var newTextColumn = newTextColumns[i];
                newTextColumn.Width = spacing[i * 2];
                newTextColumn.SpaceAfter = spacing[i * 2 + 1];
            }
        }

        pageSetup.TextColumns.LineBetween = lineBetween;
    }

    /// <summary>
    /// Returns null instead of a FontsData whose IsEmpty is true, so callers can tell that the
    /// element gave no font information.
    /// </summary>
    public static FontsData? ReadFontsData(ElementReader2 reader)
    {
        var result = new FontsData(
            DocumentEnumConverter.ParseScriptType(reader[ResourceStrings.GetString(-1865399646)]),
            reader[ResourceStrings.GetString(-1865240543)],
            reader[ResourceStrings.GetString(-1864917689)],
            reader[ResourceStrings.GetString(-1864919035)],
            reader[ResourceStrings.GetString(-1865397095)]);

        if (!result.IsEmpty)
            return result;

        return null;
    }

    public static TableColumn ReadTableColumn(ElementReader2 reader) =>
        new TableColumn(DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865225572)], LengthUnit.Twip, 0));

    /// <summary>
    /// Creates the cell lazily: on the first call tableCell is null, so a cell is made for the
    /// owner's document, added to the collection and written back through ref; later calls return
    /// the same cell without adding another.
    /// </summary>
    public static TableCell GetOrCreateTableCell(TableCellCollection cells, ref TableCell tableCell)
    {
        if (tableCell == null)
        {
            tableCell = new TableCell(cells.GetOwner().Document);
            cells.Add(tableCell);
        }

        return tableCell;
    }

    /// <summary>
    /// Each setting sits in its own block so its variable stays local. A first page number of 0 is
    /// accepted because only the -1 fallback is rejected.
    /// </summary>
    public static void ApplyPageNumbering(ElementReader2 reader, PageSetup pageSetup)
    {
        {
            var firstPageNumber = reader.GetIntAttribute(ResourceStrings.GetString(-1865156056), -1);
            if (firstPageNumber > -1)
                pageSetup.PageStartingNumber = firstPageNumber;
        }
        {
            var style = reader[ResourceStrings.GetString(-1865408222)];
            if (!string.IsNullOrEmpty(style))
                pageSetup.PageNumberStyle = DocumentEnumConverter.ParseNumberStyle(style);
        }
        {
            var doubleUsed = reader.GetIntAttribute(ResourceStrings.GetString(-1864917686), -1);
            // Only values from 1 to 9 are passed on; 0, the -1 fallback and anything above 9 leave
            // the layout unchanged.
            if (doubleUsed > 0 && doubleUsed < 10)
                pageSetup.SetMultiplePagesLayout(doubleUsed);
        }
        {
            var chap = reader[ResourceStrings.GetString(-1864917575)];
            if (!string.IsNullOrEmpty(chap))
                pageSetup.SetChapterSeparator(DocumentEnumConverter.ParseSeparatorType(chap));
        }
    }

    public static void ApplyPageBorders(ElementReader2 reader, PageSetup pageSetup)
    {
        var pageBorders = pageSetup.PageBorders;

        // Only a match with this value turns AlwaysDisplayInFront off; any other value, or none,
        // leaves it as it was.
        if (reader[ResourceStrings.GetString(-1864917590)] == ResourceStrings.GetString(-1865017400))
            pageBorders.AlwaysDisplayInFront = false;

        var display = reader[ResourceStrings.GetString(-1865294910)];
        if (display == ResourceStrings.GetString(-1864917604))
            pageBorders.ApplyToFirstPageOnly = true;
        else if (display == ResourceStrings.GetString(-1864917621))
            pageBorders.ApplyToAllExceptFirstPage = true;

        // Here the test is inverted: MeasureFromEdgeOfPage becomes false whenever the attribute
        // differs from the expected value, a missing attribute included.
        if (reader[ResourceStrings.GetString(-1864917530)] != ResourceStrings.GetString(-1865398442))
            pageBorders.MeasureFromEdgeOfPage = false;

        pageSetup.PageBorderSet = ReadBorders(reader, ParagraphFormat.BorderTypes);
    }

    /// <summary>
    /// Does nothing when no header or footer of that type exists.
    /// </summary>
    public static void RemoveHeaderFooter(HeaderFooterCollection headersFooters, HeaderFooterType type)
    {
        var item = headersFooters[type];
        if (item != null)
            headersFooters.Remove(item);
    }

    /// <summary>
    /// Splits a field code into a field type and its instruction text. After trimming, an empty
    /// code gives a single empty part; a code starting with '=' gets a fixed type string and the
    /// text after '=' as its instructions; otherwise the code is split once at the first space or
    /// tab, so "NAME a b" gives ["NAME", "a b"].
    /// </summary>
    public static Field CreateField(DocumentModel document, string code, bool isDirty, bool isLocked)
    {
        ArgumentValidator.NotNull(code, ResourceStrings.GetString(-1865017732));

        code = code.Trim(TrimChars);

        string[] parts;
        // Trimming first means a non-empty code starts with a non-separator, so Split always
        // yields at least one part and parts[0] is safe.
        if (string.IsNullOrEmpty(code))
            parts = new string[] { string.Empty };
        else if (StringExtensions.StartsWith(code, '='))
            parts = new string[] { ResourceStrings.GetString(-1865223430), code.Substring(1).TrimStart(TrimChars) };
        else
            parts = code.Split(TrimChars, 2, StringSplitOptions.RemoveEmptyEntries);

        // The field is created with no child elements; the instruction text is null when the code
        // had only a type.
        return new Field(document, DocumentEnumConverter.ParseFieldType(parts[0]), parts.Length > 1 ? parts[1] : null, Array.Empty<Element>())
        {
            IsDirty = isDirty,
            IsLocked = isLocked
        };
    }

    /// <summary>
    /// Reads level and id from named children; the level is read without a fallback value while the
    /// id falls back to 0 when its attribute is missing.
    /// </summary>
    private static void ReadListProperties(ElementReader2 reader, out int? listLevel, out int? listId)
    {
        listLevel = listId = null;

        foreach (var child in reader.ReadNext())
        {
            var name = child.GetName();

            if (name == ResourceStrings.GetString(-1865404415))
                listLevel = child.GetIntAttribute(ResourceStrings.GetString(-1865397158));
            else if (name == ResourceStrings.GetString(-1864917324))
                listId = child.GetIntAttribute(ResourceStrings.GetString(-1865397158), 0);
        }
    }

    /// <summary>
    /// Two attributes write each of left indent, right indent and special indent, and the later
    /// call wins when both are present. The third attribute is negated, so a value of 18 points is
    /// stored as -18; a value from the fourth overrides it.
    /// </summary>
    private static void ApplyIndentation(ElementReader2 reader, ParagraphProperties properties)
    {
        ApplyLength(reader, ResourceStrings.GetString(-1865406415), value => properties.SetLeftIndent(value));
        ApplyLength(reader, ResourceStrings.GetString(-1865406365), value => properties.SetRightIndent(value));
        ApplyLength(reader, ResourceStrings.GetString(-1865289718), value => properties.SetSpecialIndent(-value));
        ApplyLength(reader, ResourceStrings.GetString(-1865406458), value => properties.SetSpecialIndent(value));
        ApplyLength(reader, ResourceStrings.GetString(-1865156056), value => properties.SetLeftIndent(value));
        ApplyLength(reader, ResourceStrings.GetString(-1865398335), value => properties.SetRightIndent(value));
    }

    /// <summary>
    /// Spacing before and after use ApplyLength, so an empty attribute sets 0. The two boolean
    /// flags are applied only when their attributes exist, so absent flags leave the properties
    /// untouched.
    /// </summary>
    private static void ApplySpacing(ElementReader2 reader, ParagraphProperties properties)
    {
        ApplyLength(reader, ResourceStrings.GetString(-1865406394), value => properties.SetSpaceBefore(value));
        ApplyLength(reader, ResourceStrings.GetString(-1865406391), value => properties.SetSpaceAfter(value));

        if (reader[ResourceStrings.GetString(-1864917548)] != null)
            properties.SetSuppressOverlap(reader.GetBoolAttribute(ResourceStrings.GetString(-1864917548)));

        if (reader[ResourceStrings.GetString(-1864917557)] != null)
            properties.SetSuppressLineNumbers(reader.GetBoolAttribute(ResourceStrings.GetString(-1864917557)));

        var lineSpacingRule = DocumentEnumConverter.ParseLineSpacingRule(reader[ResourceStrings.GetString(-1864917981)]);
        // double.MinValue marks a missing line spacing, since ParsePoints returns it as the
        // fallback.
        var lineSpacing = DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865406322)], LengthUnit.Twip, double.MinValue);

        // A spacing value without a rule is treated as Multiple; with neither a rule nor a value,
        // nothing about line spacing is set.
        if (lineSpacing != double.MinValue && !lineSpacingRule.HasValue)
            lineSpacingRule = LineSpacingRule.Multiple;

        if (!lineSpacingRule.HasValue)
            return;

        properties.SetLineSpacingRule(lineSpacingRule.Value);

        // For Multiple the point value is divided by 12, so 18 points becomes 1.5 lines and 12
        // points becomes single spacing; other rules keep the value in points.
        if (lineSpacing != double.MinValue)
            properties.SetLineSpacing(lineSpacingRule.Value == LineSpacingRule.Multiple ? lineSpacing / 12 : lineSpacing);
    }

    /// <summary>
    /// Every child is turned into a tab stop without checking its name, in document order.
    /// </summary>
    private static TabStopCollection2 ReadTabStops(ElementReader2 reader)
    {
        var tabStops = new List<TabStop>();

        foreach (var child in reader.ReadNext())
            tabStops.Add(ReadTabStop(child));

        return new TabStopCollection2(tabStops);
    }

    /// <summary>
    /// Position is parsed from twips, alignment from the value attribute, and an empty or missing
    /// leader becomes TabStopLeader.None.
    /// </summary>
    private static TabStop ReadTabStop(ElementReader2 reader)
    {
        var leader = reader[ResourceStrings.GetString(-1865404661)];

        return new TabStop(
            DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865404667)], LengthUnit.Twip),
            DocumentEnumConverter.ParseTabStopAlignment(reader[ResourceStrings.GetString(-1865397158)]),
            string.IsNullOrEmpty(leader) ? TabStopLeader.None : DocumentEnumConverter.ParseTabStopLeader(leader));
    }

    /// <summary>
    /// Colors are parsed only when their attribute is non-empty, otherwise they stay null; the
    /// pattern string is passed through unparsed.
    /// </summary>
    private static PatternBrush2 ReadShading(ElementReader2 reader)
    {
        var color = reader[ResourceStrings.GetString(-1865397162)];
        var fill = reader[ResourceStrings.GetString(-1865404444)];
        var pattern = reader[ResourceStrings.GetString(-1865397158)];

        Color? patternColor = null;
        if (!string.IsNullOrEmpty(color))
            patternColor = DocumentEnumConverter.ParseColor(color, true);

        Color? fillColor = null;
        if (!string.IsNullOrEmpty(fill))
            fillColor = DocumentEnumConverter.ParseColor(fill, true);

        return new PatternBrush2(pattern, patternColor, fillColor);
    }

    /// <summary>
    /// The width attribute is counted in eighths of a point: 4 gives 0.5 and 1 gives 0.125, which
    /// clamping raises to 0.25. A style string the parser doesn't know is kept raw on the border so
    /// it is not lost.
    /// </summary>
    private static SingleBorder ReadBorder(ElementReader2 reader, bool extendedStyles)
    {
        var style = reader[ResourceStrings.GetString(-1865397158)];
        var borderStyle = DocumentEnumConverter.ParseBorderStyle(style, extendedStyles, out var isKnownStyle);
        var width = reader.GetIntAttribute(ResourceStrings.GetString(-1865399727), 0) / 8d;

        return new SingleBorder(
            borderStyle,
            DocumentEnumConverter.ParseColor(reader[ResourceStrings.GetString(-1865397162)], true),
            borderStyle == CustomBorderStyle ? width : ClampBorderWidth(width),
            reader.GetIntAttribute(ResourceStrings.GetString(-1865263588), 0),
            reader.GetBoolAttribute(ResourceStrings.GetString(-1865399503), false),
            isKnownStyle ? null : style,
            null);
    }

    /// <summary>
    /// Keeps widths in the range 0.25 to 12 points: 200 eighths gives 25, which becomes 12.
    /// </summary>
    private static double ClampBorderWidth(double width)
    {
        if (width < 0.25)
            return 0.25;

        if (width > 12)
            return 12;

        return width;
    }

    /// <summary>
    /// The set has one slot per entry in borderTypes, and a child's border goes to the slot at that
    /// type's index. SetBorder returns a set, so the result is reassigned each time; unknown names
    /// and types outside the array are ignored.
    /// </summary>
    private static BorderSet2 ReadBorders(ElementReader2 reader, SingleBorderType[] borderTypes)
    {
        var borders = new BorderSet2(borderTypes.Length);

        foreach (var child in reader.ReadNext())
        {
            var borderType = DocumentEnumConverter.ParseSingleBorderType(child.GetName());
            if (borderType.HasValue)
            {
                var index = Array.IndexOf(borderTypes, borderType.Value);
                if (index >= 0)
                    borders = borders.SetBorder(index, ReadBorder(child, false));
            }
        }

        return borders;
    }

    /// <summary>
    /// Changes the given borders in place, and only for child names that map to border types the
    /// object fully supports.
    /// </summary>
    private static void ReadBorders(ElementReader2 reader, MultipleBorders borders, bool extendedStyles)
    {
        foreach (var child in reader.ReadNext())
        {
            var borderTypes = DocumentEnumConverter.ParseMultipleBorderTypes(child.GetName());
            if (borderTypes != MultipleBorderTypes.None && AreSupported(borders, borderTypes))
                borders.SetBorder(borderTypes, ReadBorder(child, extendedStyles));
        }
    }

    /// <summary>
    /// Returns true only if every single type in the combined value is listed in
    /// SupportedBorderTypes; an empty expansion returns true.
    /// </summary>
    private static bool AreSupported(MultipleBorders borders, MultipleBorderTypes borderTypes)
    {
        foreach (var borderType in MultipleBorders.ToSingleBorderTypes(borderTypes))
        {
            var isSupported = false;

            foreach (var supportedType in borders.SupportedBorderTypes)
            {
                if (supportedType == borderType)
                {
                    isSupported = true;
                    break;
                }
            }

            if (!isSupported)
                return false;
        }

        return true;
    }

    /// <summary>
    /// One value clears both strikethrough kinds, one sets double only and one sets single only;
    /// the last two don't clear the other kind, and any other value leaves the style unchanged.
    /// </summary>
    private static void ApplyStrikethrough(ElementReader2 reader, TextStyle style)
    {
        var value = reader[ResourceStrings.GetString(-1865397158)];

        if (value == ResourceStrings.GetString(-1865295331))
        {
            style.SetDoubleStrikethrough(false);
            style.SetStrikethrough(false);
        }
        else if (value == ResourceStrings.GetString(-1865017656))
        {
            style.SetDoubleStrikethrough(true);
        }
        else if (value == ResourceStrings.GetString(-1865018056))
        {
            style.SetStrikethrough(true);
        }
    }

    /// <summary>
    /// Underline type and color are set independently, each only when its attribute exists.
    /// </summary>
    private static void ApplyUnderline(ElementReader2 reader, TextStyle style)
    {
        var underlineType = reader[ResourceStrings.GetString(-1865397158)];
        if (underlineType != null)
            style.SetUnderline(DocumentEnumConverter.ParseUnderlineType(underlineType));

        var color = reader[ResourceStrings.GetString(-1865397162)];
        if (color != null)
            style.SetUnderlineColor(DocumentEnumConverter.ParseColor(color, true));
    }

    /// <summary>
    /// Sides start as NaN and stay NaN when their child is absent or not in the accepted unit, so
    /// the result can tell unset sides from zero.
    /// </summary>
    private static Padding ReadPadding(ElementReader2 reader)
    {
        double left = double.NaN, top = double.NaN, right = double.NaN, bottom = double.NaN;

        foreach (var child in reader.ReadNext())
        {
            var name = child.GetName();

            if (name == ResourceStrings.GetString(-1865406415))
                ApplyPaddingLength(child, value => left = value);
            else if (name == ResourceStrings.GetString(-1865406271))
                ApplyPaddingLength(child, value => top = value);
            else if (name == ResourceStrings.GetString(-1865406365))
                ApplyPaddingLength(child, value => right = value);
            else if (name == ResourceStrings.GetString(-1865404617))
                ApplyPaddingLength(child, value => bottom = value);
        }

        return new Padding(left, top, right, bottom);
    }

    /// <summary>
    /// The width is used only when the type attribute equals one specific value; other types leave
    /// the side unchanged. A missing width parses as 0.
    /// </summary>
    private static void ApplyPaddingLength(ElementReader2 reader, Action<double> setter)
    {
        if (reader[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1865404542))
        {
            var value = DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865225572)], LengthUnit.Twip, 0);
            if (value > short.MaxValue)
            {
                value = (short)value; // Overflow.
            }

            setter(value);
        }
    }

    private static void ApplyTablePositioning(ElementReader2 reader, TablePositioning positioning)
    {
        // At depth 0 nothing is read and the positioning keeps its current values.
        if (reader.GetDepth() == 0)
            return;

        // Each distance defaults to 0 when its attribute is missing.
        positioning.DistanceFromSurroundingText = new Padding(
            DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865408938)], LengthUnit.Twip, 0),
            DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865408833)], LengthUnit.Twip, 0),
            DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865408957)], LengthUnit.Twip, 0),
            DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865408851)], LengthUnit.Twip, 0));

        positioning.HorizontalPosition = new HorizontalPosition(
            DocumentEnumConverter.ParseHorizontalPositionAnchor(reader[ResourceStrings.GetString(-1865409016)]),
            DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865408888)], LengthUnit.Twip, 0),
            DocumentEnumConverter.ParseHorizontalPositionType(reader[ResourceStrings.GetString(-1865408872)]));

        positioning.VerticalPosition = new VerticalPosition(
            DocumentEnumConverter.ParseVerticalPositionAnchor(reader[ResourceStrings.GetString(-1865408921)]),
            DocumentEnumConverter.ParsePoints(reader[ResourceStrings.GetString(-1865408788)], LengthUnit.Twip, 0),
            DocumentEnumConverter.ParseVerticalPositionType(reader[ResourceStrings.GetString(-1865408772)]));
    }

    /// <summary>
    /// Auto returns at once and Point parses twips. A percentage written with a trailing '%' is
    /// taken as the number before it, so "50%" gives 50. Otherwise the raw number is divided by
    /// GetPerUnitValue, so a percentage of 2500 becomes 50; a missing value gives 0.
    /// </summary>
    private static TableWidth ReadTableWidth(ElementReader2 reader)
    {
        var type = DocumentEnumConverter.ParseTableWidthUnit(reader[ResourceStrings.GetString(-1865214328)]);
        if (type == TableWidthUnit.Auto)
            return TableWidth.Auto;

        var width = reader[ResourceStrings.GetString(-1865225572)];

        if (type == TableWidthUnit.Point)
            return new TableWidth(DocumentEnumConverter.ParsePoints(width, LengthUnit.Twip, 0), TableWidthUnit.Point);

        if (type == TableWidthUnit.Percentage && width != null &&
            StringExtensions.EndsWith(width, '%') && NumberParser2.TryParse<double>(width.Substring(0, width.Length - 1), out var sum))
            return new TableWidth(sum, TableWidthUnit.Percentage);

        return new TableWidth((reader.TryGetAttribute<double>(ResourceStrings.GetString(-1865225572), out var value) ? value : 0) / GetPerUnitValue(type), type);
    }

    /// <summary>
    /// Divisors for raw table width numbers: 50 units per percent and 20 twips per point; any other
    /// unit is used as read.
    /// </summary>
    private static double GetPerUnitValue(TableWidthUnit type)
    {
        switch (type)
        {
            case TableWidthUnit.Point:
                return 20;
            case TableWidthUnit.Percentage:
                return 50;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Parses the value as hexadecimal, so text that isn't valid hex makes Convert.ToInt16 throw.
    /// Bits 0x20 to 0x100 switch on first row, last row, first column and last column; bits 0x200
    /// and 0x400 switch banding off. For example "04A0" is 0x400 + 0x80 + 0x20, giving FirstRow,
    /// FirstColumn and BandedRows but no BandedColumns.
    /// </summary>
    private static TableStyleOptions ParseTableLookOptionsPropertiesFlag(string value)
    {
        var result = TableStyleOptions.None;
        var flag = Convert.ToInt16(value, 16);

        if (ContainsFlag(flag, 0b000_0010_0000))
            result |= TableStyleOptions.FirstRow;
        if (ContainsFlag(flag, 0b000_0100_0000))
            result |= TableStyleOptions.LastRow;
        if (ContainsFlag(flag, 0b000_1000_0000))
            result |= TableStyleOptions.FirstColumn;
        if (ContainsFlag(flag, 0b001_0000_0000))
            result |= TableStyleOptions.LastColumn;
        if (!ContainsFlag(flag, 0b010_0000_0000))
            result |= TableStyleOptions.BandedRows;
        if (!ContainsFlag(flag, 0b100_0000_0000))
            result |= TableStyleOptions.BandedColumns;

        return result;
    }

    private static TableStyleOptions ReadTableLookOptions(ElementReader2 reader)
    {
        // A packed value attribute takes precedence, and the separate boolean attributes are then
        // not read.
        if (reader[ResourceStrings.GetString(-1865397158)] != null)
            return ParseTableLookOptionsPropertiesFlag(reader[ResourceStrings.GetString(-1865397158)]);

        var result = TableStyleOptions.None;

        if (reader.GetBoolAttribute(ResourceStrings.GetString(-1865019169)))
            result |= TableStyleOptions.FirstColumn;
        if (reader.GetBoolAttribute(ResourceStrings.GetString(-1865019187)))
            result |= TableStyleOptions.FirstRow;
        if (reader.GetBoolAttribute(ResourceStrings.GetString(-1865017538)))
            result |= TableStyleOptions.LastColumn;
        if (reader.GetBoolAttribute(ResourceStrings.GetString(-1865017555)))
            result |= TableStyleOptions.LastRow;
        // The two banding attributes are inverted: a true attribute turns banding off, so without
        // them both kinds of banding are on.
        if (!reader.GetBoolAttribute(ResourceStrings.GetString(-1865017569)))
            result |= TableStyleOptions.BandedRows;
        if (!reader.GetBoolAttribute(ResourceStrings.GetString(-1865017599)))
            result |= TableStyleOptions.BandedColumns;

        return result;
    }

    /// <summary>
    /// Unlike ApplyLength, an empty attribute gets no special 0 case here; the setter runs only
    /// when parsing succeeds.
    /// </summary>
    private static void TryApplyLength(ElementReader2 reader, string propertyName, Action<double> setter)
    {
        if (DocumentEnumConverter.TryParsePoints(reader[propertyName], LengthUnit.Twip, out var value))
            setter(value);
    }

    /// <summary>
    /// True when the value and the mask share any set bit.
    /// </summary>
    private static bool ContainsFlag(short value, short flag) => (value & flag) != 0;
}

/*
 * Writes a DocumentModel to a LatexWriter as nested groups and commands, and every command name
 * comes from ResourceStrings. WriteDocument sets the order. A paragraph-limit check runs first and
 * may build a notice header. A collection pass then numbers fonts, colors, lists, bullet pictures
 * and styles in the base class's index tables. Next a header writes those tables, and last come
 * the document settings and each section. The steps share inherited state such as trialHeader,
 * defaultPageSetup and previousSection, so they must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Document;
using GemBox.Document.Tables;

#region DocumentRtfWriter

internal sealed partial class DocumentRtfWriter : RtfBodyWriter
{
    #region Constructor

    public DocumentRtfWriter(LatexWriter writer, DocumentModel document, RtfSaveOptions options)
        : base(writer, document, options)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Everything sits in one outer group that is closed after the last section, so the header and
    /// the body share a single top-level group.
    /// </summary>
    public void WriteDocument()
    {
        // Runs first because it may set trialHeader. CollectResources reads that header's styles,
        // and WriteSection writes it in place of the section headers.
        CheckFreeLimit();
        Writer().WriteBeginGroup();
        // The index tables must be filled before WriteHeader writes them and before the body
        // refers to fonts, colors, lists and styles by number.
        CollectResources();
        WriteHeader();
        WriteDocumentBody();
        Writer().WriteEndGroup();
    }

    /// <summary>
    /// Numbers are zero-based and follow the collector's order. Each Add uses the table's current
    /// Count, so the first list style gets 0, the second gets 1, and so on.
    /// </summary>
    private void CollectResources()
    {
        DocumentResourceCollector collector = new DocumentResourceCollector();
        Document().GetAllStyles(collector);
        // The trial header is never added to a section, so its styles are gathered on their own
        // here.
        if (trialHeader != null)
        {
            trialHeader.GetAllStyles(collector);
        }

        // The font and color tables are assigned whole from the collector. The list, picture and
        // style tables are filled entry by entry below.
        FontIndices(collector.GetFontIndexes());
        ColorIndices(collector.GetColorIndexes());

        foreach (ListStyle style in collector.GetListStyles())
        {
            ListStyleIndices().Add(style, ListStyleIndices().Count);
        }

        foreach (ListStyleOverrides numberingInstance in collector.GetListDefinitions())
        {
            ListIndices().Add(numberingInstance, ListIndices().Count);
        }

        foreach (Picture picture in collector.GetBulletPictures())
        {
            PictureIndices().Add(picture, PictureIndices().Count);
        }

        // One counter is shared by all three style kinds, so numbers are unique across them. For
        // example, a paragraph, character, paragraph sequence gets 0, 1 and 2. A style of any
        // other type takes no number and does not advance the counter.
        int index = 0;
        foreach (Style style in Document().Styles)
        {
            switch (style.StyleType)
            {
                case StyleType.Character:
                    CharacterStyleIndices().Add((CharacterStyle)style, index++);
                    break;

                case StyleType.Paragraph:
                    ParagraphStyleIndices().Add((ParagraphStyle)style, index++);
                    break;

                case StyleType.Table:
                    TableStyleIndices().Add((TableStyle)style, index++);
                    break;
            }
        }
    }

    /// <summary>
    /// Writes fixed opening commands, then the tables in a set order: fonts, colors, the style
    /// sheet and the two list tables. Two closing commands follow.
    /// </summary>
    private void WriteHeader()
    {
        Writer().WriteCommand(ResourceStrings.GetString(-1864906729), 1);
        Writer().WriteCommand(ResourceStrings.GetString(-1864908684));
        Writer().WriteCommand(ResourceStrings.GetString(-1864906737), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864906636), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864908679), 0);
        WriteFontTable();
        WriteColorTable();

        // The style sheet is skipped only when no character, paragraph or table style was
        // numbered.
        if (ParagraphStyleIndices().Count > 0 || CharacterStyleIndices().Count > 0 || TableStyleIndices().Count > 0)
        {
            WriteStyleSheet();
        }

        // Both list tables need both indices. Levels come from list styles, and the override table
        // maps each list definition to a list style number, so neither table is written if either
        // index is empty.
        if (ListStyleIndices().Count > 0 && ListIndices().Count > 0)
        {
            WriteListTable();
            WriteListOverrideTable();
        }

        Writer().WriteCommand(ResourceStrings.GetString(-1864908695), 4);
        Writer().WriteCommand(ResourceStrings.GetString(-1864908710), 1);
    }

    /// <summary>
    /// Each font becomes its own group holding the number from CollectResources, a command fixed at
    /// 0, the font name and a break mark. The table group is written even when no fonts were
    /// collected.
    /// </summary>
    private void WriteFontTable()
    {
        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1864906650));
        foreach (KeyValuePair<string, int> pair in FontIndices())
        {
            Writer().WriteBeginGroup();
            Writer().WriteCommand(ResourceStrings.GetString(-1865223057), pair.Value);
            Writer().WriteCommand(ResourceStrings.GetString(-1864906507), 0);
            Writer().WriteText(pair.Key, false);
            Writer().WriteBreakMark();
            Writer().WriteEndGroup();
        }
        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    private void WriteColorTable()
    {
        // Unlike the font table, the color table is left out completely when there are no colors.
        if (ColorIndices().Count <= 0)
        {
            return;
        }

        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1864906648));
        foreach (KeyValuePair<Color, int> pair in ColorIndices())
        {
            // An empty color writes no R, G or B values but still writes its break mark, so it
            // still fills a slot in the sequence of entries.
            if (pair.Key != Color.Empty)
            {
                Color color = pair.Key;
                Writer().WriteCommand(ResourceStrings.GetString(-1865292003), color.R);
                Writer().WriteCommand(ResourceStrings.GetString(-1865293677), color.G);
                Writer().WriteCommand(ResourceStrings.GetString(-1865293277), color.B);
            }

            Writer().WriteBreakMark();
        }
        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    /// <summary>
    /// Paragraph styles are written with a name-to-number map of character styles, and character
    /// styles with a map of paragraph styles. Each kind can then refer to the other by number. Both
    /// maps are filled with Dictionary.Add, so two styles of one kind with the same name throw
    /// ArgumentException.
    /// </summary>
    private void WriteStyleSheet()
    {
        var paragraphStyleNames = new Dictionary<string, int>();
        foreach (KeyValuePair<ParagraphStyle, int> pair in ParagraphStyleIndices())
        {
            paragraphStyleNames.Add(pair.Key.Name, pair.Value);
        }

        var characterStyleNames = new Dictionary<string, int>();
        foreach (KeyValuePair<CharacterStyle, int> pair in CharacterStyleIndices())
        {
            characterStyleNames.Add(pair.Key.Name, pair.Value);
        }

        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1864906663));
        // Paragraph styles come first, then character styles, then table styles. Each uses the
        // number it received in CollectResources, not its position here.
        foreach (KeyValuePair<ParagraphStyle, int> pair in ParagraphStyleIndices())
        {
            WriteParagraphStyle(pair.Value, pair.Key, characterStyleNames);
        }

        foreach (KeyValuePair<CharacterStyle, int> pair in CharacterStyleIndices())
        {
            WriteCharacterStyle(pair.Value, pair.Key, paragraphStyleNames);
        }

        foreach (KeyValuePair<TableStyle, int> pair in TableStyleIndices())
        {
            WriteTableStyle(pair.Value, pair.Key);
        }
        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    /// <summary>
    /// Bullet pictures, if any, go inside the list table before the list styles, in PictureIndices
    /// order. List levels can then name a picture by the number it received.
    /// </summary>
    private void WriteListTable()
    {
        Writer().WriteBeginGroup();
        Writer().WriteOption(ResourceStrings.GetString(-1864906680));

        if (PictureIndices().Count > 0)
        {
            WriteListPictures();
        }

        foreach (KeyValuePair<ListStyle, int> pair in ListStyleIndices())
        {
            WriteListStyle(pair.Value, pair.Key);
        }

        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    private void WriteListPictures()
    {
        Writer().WriteBeginGroup();
        Writer().WriteOption(ResourceStrings.GetString(-1864906548));
        foreach (KeyValuePair<Picture, int> pair in PictureIndices())
        {
            WritePictureData(pair.Key, false, true);
        }
        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    /// <summary>
    /// Writes the levels in order, then a name group that holds the name only when it is non-empty
    /// but always ends with a break mark. The style's own number num comes last.
    /// </summary>
    private void WriteListStyle(int num, ListStyle listStyle)
    {
        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1865304010));
        Writer().WriteCommand(ResourceStrings.GetString(-1864908645));

        for (int level = 0; level < listStyle.ListLevelFormats.Count; level++)
        {
            WriteListLevel(listStyle.ListLevelFormats[level], level);
        }

        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1864908662));
        if (!String.IsNullOrEmpty(listStyle.Name))
        {
            Writer().WriteText(listStyle.Name, false);
        }

        Writer().WriteBreakMark();
        Writer().WriteEndGroup();

        Writer().WriteCommand(ResourceStrings.GetString(-1864904918), num);
        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    /// <summary>
    /// num is the level's zero-based position in ListLevelFormats.
    /// </summary>
    private void WriteListLevel(ListLevelFormat listLevelFormat, int num)
    {
        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1864904902));

        // The number style and the alignment are each written under two different command names
        // with the same mapped value.
        Writer().WriteCommand(ResourceStrings.GetString(-1864904947), DocumentEnumMappings.NumberStyleToInt(listLevelFormat.NumberStyle));
        Writer().WriteCommand(ResourceStrings.GetString(-1864904834), DocumentEnumMappings.NumberStyleToInt(listLevelFormat.NumberStyle));
        Writer().WriteCommand(ResourceStrings.GetString(-1864904850), DocumentEnumMappings.HorizontalAlignmentToInt(listLevelFormat.Alignment));
        Writer().WriteCommand(ResourceStrings.GetString(-1864904880), DocumentEnumMappings.HorizontalAlignmentToInt(listLevelFormat.Alignment));
        Writer().WriteCommand(ResourceStrings.GetString(-1864904791), DocumentEnumMappings.ListTrailingCharacterToInt(listLevelFormat.TrailingCharacter));
        Writer().WriteCommand(ResourceStrings.GetString(-1864904895), listLevelFormat.StartAt);

        // The flag 1 is written only when RestartAfterLevel differs from this level's own index.
        // For example, level 2 whose RestartAfterLevel is 2 writes nothing here.
        if (listLevelFormat.RestartAfterLevel != num)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864904770), 1);
        }

        Writer().WriteCommand(ResourceStrings.GetString(-1864908549), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864908566), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864904825), listLevelFormat.IsLegal ? 1 : 0);

        // A null NumberFormat writes neither the level-text group nor the placeholder-offset
        // group.
        if (listLevelFormat.NumberFormat != null)
        {
            WriteLevelText(listLevelFormat.NumberFormat);
        }

        // This is a reference comparison. Formatting is written whenever the level has its own
        // properties object, even one with equal values, and skipped only when it shares the
        // document's default object.
        if (!ReferenceEquals(listLevelFormat.CharacterFormat.Properties(), Document().DefaultFormatting().CharacterProperties()))
        {
            WriteCharacterStyleFormat(listLevelFormat.CharacterFormat, listLevelFormat.CharacterFormat.Properties());
        }

        int pictureNum;
        // The picture number is written only if the picture was collected. A bullet picture
        // missing from PictureIndices is silently left out.
        if (listLevelFormat.BulletPicture != null && PictureIndices().TryGetValue(listLevelFormat.BulletPicture, out pictureNum))
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864904749), pictureNum);
        }

        // TextPosition is negated before conversion, so a positive TextPosition gives a negative
        // twip value.
        Writer().WriteCommand(ResourceStrings.GetString(-1865266305), UnitConverter.ConvertTo(listLevelFormat.TextPosition * -1, MeasureUnit2.Twips));

        // NumberPosition is written under two command names with the same twip value.
        Writer().WriteCommand(ResourceStrings.GetString(-1865319199), UnitConverter.ConvertTo(listLevelFormat.NumberPosition, MeasureUnit2.Twips));
        Writer().WriteCommand(ResourceStrings.GetString(-1865005909), UnitConverter.ConvertTo(listLevelFormat.NumberPosition, MeasureUnit2.Twips));

        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    /// <summary>
    /// Writes two groups. The first holds the level text, with each '%' plus digit replaced by a
    /// byte holding the zero-based level. The second holds one-based positions of those
    /// placeholders. For "%1.%2", 5 characters minus 2 percents gives 3, the text group holds byte
    /// 0, '.', byte 1, and the offsets group holds bytes 1 and 3.
    /// </summary>
    private void WriteLevelText(string numberFormat)
    {
        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1864904714));

        // Count the number of '%'.
        int percents = 0;
        for (int index = numberFormat.IndexOf('%'); index >= 0; index = numberFormat.IndexOf('%', index + 1))
        {
            percents++;
        }
        // The leading byte is the output length: each non-'%' character produces exactly one
        // output character, either literal text or a level byte.
        Writer().WriteByteValue(numberFormat.Length - percents);

        int fieldNumber;
        var numbersUsed = new List<int>();

        // Loop through each character collecting info we need to output.
        fieldNumber = 0;
        // Set when the previous character was '%', so the next character is read as a level digit
        // instead of text.
        bool pendingPercent = false;

        foreach (char c in numberFormat)
        {
            if (c == '%')
            {
                // Two '%' in a row throw, so a literal percent sign cannot appear in a number
                // format.
                if (pendingPercent)
                {
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864908584));
                }
                pendingPercent = true;
            }
            else
            {
                // fieldNumber is this character's one-based position in the output, counting only
                // non-'%' characters. That position is what the second group records for
                // placeholders.
                fieldNumber++;
                if (pendingPercent)
                {
                    int number;
                    // Only one character is read after '%', so a level reference must be a single
                    // character that int.TryParse accepts. Anything else throws.
                    if (!int.TryParse(c.ToString(), out number))
                    {
                        throw new InvalidOperationException(ResourceStrings.GetString(-1864906987));
                    }
                    // The digit is one-based in the format string and is written zero-based, so
                    // "%1" writes byte 0.
                    Writer().WriteByteValue(number - 1);
                    numbersUsed.Add(fieldNumber);
                }
                else
                {
                    Writer().WriteText(c.ToString(), false);
                }
                pendingPercent = false;
            }
        }
        // A '%' at the very end leaves pendingPercent set and writes nothing. It was also excluded
        // from the leading count, so the length stays consistent.
        Writer().WriteBreakMark();
        Writer().WriteEndGroup();

        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1864904730));
        foreach (int number in numbersUsed)
        {
            Writer().WriteByteValue(number);
        }
        Writer().WriteBreakMark();
        Writer().WriteEndGroup();
    }

    /// <summary>
    /// Each list definition gets a group with the number of its list style, a command fixed at 0
    /// and its own number from ListIndices. The lookup expects the definition's ListStyle to have
    /// been collected.
    /// </summary>
    private void WriteListOverrideTable()
    {
        Writer().WriteBeginGroup();
        Writer().WriteOption(ResourceStrings.GetString(-1864906568));
        foreach (KeyValuePair<ListStyleOverrides, int> pair in ListIndices())
        {
            Writer().WriteBeginGroup();
            Writer().WriteCommand(ResourceStrings.GetString(-1864905095));
            Writer().WriteCommand(ResourceStrings.GetString(-1864904918), ListStyleIndices()[pair.Key.ListStyle]);
            Writer().WriteCommand(ResourceStrings.GetString(-1864905130), 0);
            Writer().WriteCommand(ResourceStrings.GetString(-1864897896), pair.Value);
            Writer().WriteEndGroup();
        }
        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    /// <summary>
    /// Document-wide settings come first, then every section in collection order. The page
    /// background comes only from the first section.
    /// </summary>
    private void WriteDocumentBody()
    {
        // Must be set before anything else. WriteDocumentFormatting writes its size and margins as
        // document defaults, and WritePageSetup writes a section's values only where they differ
        // from it. With no sections, a new PageSetup serves as the default.
        defaultPageSetup = Document().Sections.Count > 0 ? Document().Sections[0].PageSetup : new PageSetup();

        WriteDocumentFormatting();
        Writer().WriteCommand(ResourceStrings.GetString(-1864906914), 1);

        if (Document().Sections.Count > 0)
        {
            Color pageColor = Document().Sections[0].PageSetup.PageColor;

            if (!pageColor.IsEmpty)
            {
                // Packs the color as B<<16 | G<<8 | R, with red in the lowest byte. For example,
                // R=255, G=128, B=0 gives 0x0080FF, which is 33023.
                WritePageBackground(pageColor.B << 16 | pageColor.G << 8 | pageColor.R);
            }
        }

        // Document-level settings pass true. Sections pass false later for their own overrides.
        WriteNoteSettings(Document().Settings.Footnote, true);
        WriteNoteSettings(Document().Settings.Endnote, true);
        WriteHyphenation(Document().HyphenationOptions);

        foreach (Section section in Document().Sections)
        {
            WriteSection(section);
        }
    }

    /// <summary>
    /// Document information is written only when built-in properties exist. The default page size
    /// and margins after it are always written.
    /// </summary>
    private void WriteDocumentFormatting()
    {
        if (Document().DocumentProperties.BuiltIn.Count > 0)
        {
            WriteInfo();
        }

        if (!Document().Settings.HasCompatibilityMode() || Document().Settings.CompatibilityMode >= 15)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905430));
        }

        // These values come from defaultPageSetup, which is the first section's setup when there
        // is one.
        Writer().WriteCommand(ResourceStrings.GetString(-1864905025), UnitConverter.ConvertTo(defaultPageSetup.PageWidth, MeasureUnit2.Twips));
        Writer().WriteCommand(ResourceStrings.GetString(-1864905054), UnitConverter.ConvertTo(defaultPageSetup.PageHeight, MeasureUnit2.Twips));
        Writer().WriteCommand(ResourceStrings.GetString(-1864905299), UnitConverter.ConvertTo(defaultPageSetup.PageMargins.Left, MeasureUnit2.Twips));
        Writer().WriteCommand(ResourceStrings.GetString(-1864905327), UnitConverter.ConvertTo(defaultPageSetup.PageMargins.Right, MeasureUnit2.Twips));
        Writer().WriteCommand(ResourceStrings.GetString(-1864905339), UnitConverter.ConvertTo(defaultPageSetup.PageMargins.Top, MeasureUnit2.Twips));
        Writer().WriteCommand(ResourceStrings.GetString(-1864905335), UnitConverter.ConvertTo(defaultPageSetup.PageMargins.Bottom, MeasureUnit2.Twips));
        Writer().WriteCommand(ResourceStrings.GetString(-1865407906), UnitConverter.ConvertTo(defaultPageSetup.PageMargins.Gutter, MeasureUnit2.Twips));

        if (Document().Settings.HasMirrorMargins())
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864904997));
        }

        if (!Document().Settings.DoNotExpandShiftReturn)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905013));
        }

        if (!Document().Settings.HasDoNotUseHTMLParagraphAutoSpacing())
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905412));
        }

        // Every protection command depends on a non-null protection reporting HasProtection.
        DocumentProtection protection = Document().Protection;
        if (protection != null && protection.HasProtection())
        {
            if (protection.EditingRestriction != EditingRestrictionType.None)
            {
                // For NoChanges, the command mapped from Comments is written first and then the
                // NoChanges one. Any other restriction except None writes only its own command.
                if (protection.EditingRestriction == EditingRestrictionType.NoChanges)
                {
                    Writer().WriteCommand(DocumentEnumMappings.EditingRestrictionTypeToString(EditingRestrictionType.Comments));
                }
                Writer().WriteCommand(DocumentEnumMappings.EditingRestrictionTypeToString(protection.EditingRestriction));
            }
            if (protection.LimitFormatting)
            {
                Writer().WriteCommand(ResourceStrings.GetString(-1864904973));
                if (protection.EnforceEditingRestriction)
                {
                    Writer().WriteCommand(ResourceStrings.GetString(-1864904989));
                }
            }
            // The enforcement commands need both a real restriction and EnforceEditingRestriction.
            // LimitFormatting adds its own enforcement command separately above.
            if (protection.EditingRestriction != EditingRestrictionType.None
                && protection.EnforceEditingRestriction)
            {
                Writer().WriteCommand(ResourceStrings.GetString(-1864905067));
                Writer().WriteCommand(ResourceStrings.GetString(-1864905085), DocumentEnumMappings.EditingRestrictionTypeToInt(protection.EditingRestriction));
            }
        }
    }

    /// <summary>
    /// Builds three nested groups of fixed commands and shape properties for the page background.
    /// pageColor, the value packed in WriteDocumentBody, is the only value that varies.
    /// </summary>
    private void WritePageBackground(int pageColor)
    {
        Writer().WriteBeginGroup();
        Writer().WriteOption(ResourceStrings.GetString(-1865343571));
        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1864899656));
        Writer().WriteBeginGroup();
        Writer().WriteOption(ResourceStrings.GetString(-1864900002));
        Writer().WriteCommand(ResourceStrings.GetString(-1864902551), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864902565), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864902578), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864902465), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864900775), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864900840));
        Writer().WriteCommand(ResourceStrings.GetString(-1864902499));
        Writer().WriteCommand(ResourceStrings.GetString(-1864900762));
        Writer().WriteCommand(ResourceStrings.GetString(-1864902405));
        Writer().WriteCommand(ResourceStrings.GetString(-1864902423), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864902435), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864902464), 1);
        Writer().WriteCommand(ResourceStrings.GetString(-1864900780), 0);
        Writer().WriteCommand(ResourceStrings.GetString(-1864900093), 1025);
        WriteShapeProperty(ResourceStrings.GetString(-1864900451), ResourceStrings.GetString(-1865220809));
        WriteShapeProperty(ResourceStrings.GetString(-1864900697), ResourceStrings.GetString(-1865221961));
        WriteShapeProperty(ResourceStrings.GetString(-1864900694), ResourceStrings.GetString(-1865221961));
        // InvariantCulture keeps the digits independent of the current thread's culture.
        WriteShapeProperty(ResourceStrings.GetString(-1864900355), pageColor.ToString(CultureInfo.InvariantCulture));
        WriteShapeProperty(ResourceStrings.GetString(-1864898676), ResourceStrings.GetString(-1865220809));
        WriteShapeProperty(ResourceStrings.GetString(-1864900387), ResourceStrings.GetString(-1865221961));
        WriteShapeProperty(ResourceStrings.GetString(-1864898562), ResourceStrings.GetString(-1865221961));
        WriteShapeProperty(ResourceStrings.GetString(-1864906929), ResourceStrings.GetString(-1865221009));
        WriteShapeProperty(ResourceStrings.GetString(-1864906830), ResourceStrings.GetString(-1865220809));
        WriteShapeProperty(ResourceStrings.GetString(-1864900285), ResourceStrings.GetString(-1865220809));
        Writer().WriteEndGroup();
        Writer().WriteEndGroup();
        Writer().WriteEndGroup();
    }

    /// <summary>
    /// Each option is written only in one direction: auto hyphenation only when on, capitals only
    /// when off (as 0), and the consecutive limit and the zone only when positive.
    /// </summary>
    private void WriteHyphenation(HyphenationOptions options)
    {
        if (options.AutoHyphenation)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905446), 1);
        }

        if (!options.HyphenateCaps)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905461), 0);
        }

        if (options.ConsecutiveHyphensLimit > 0)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905348), options.ConsecutiveHyphensLimit);
        }

        if (options.HyphenationZone > 0.0)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905365), UnitConverter.ConvertTo(options.HyphenationZone, MeasureUnit2.Twips));
        }
    }

    /// <summary>
    /// If the document's label is a Label2, its text goes in the same group after the built-in
    /// properties. WriteLabel drops an empty text.
    /// </summary>
    private void WriteInfo()
    {
        Writer().WriteBeginGroup();
        Writer().WriteCommand(ResourceStrings.GetString(-1865292860));

        foreach (KeyValuePair<BuiltInDocumentProperty, string> property in Document().DocumentProperties.BuiltIn)
        {
            WriteBuiltInProperty(property.Key, property.Value);
        }

        Label2 label = Document().GetLabel() as Label2;
        if (label != null)
        {
            WriteLabel(label.GetText());
        }
        Writer().WriteEndGroup();
    }

    /// <summary>
    /// Properties not listed in either case group write nothing.
    /// </summary>
    private void WriteBuiltInProperty(BuiltInDocumentProperty builtInProperty, string propertyValue)
    {
        switch (builtInProperty)
        {
            case BuiltInDocumentProperty.Title:
            case BuiltInDocumentProperty.Author:
            case BuiltInDocumentProperty.Subject:
            case BuiltInDocumentProperty.Comments:
            case BuiltInDocumentProperty.Category:
            case BuiltInDocumentProperty.Keywords:
            case BuiltInDocumentProperty.LastSavedBy:
            case BuiltInDocumentProperty.Manager:
            case BuiltInDocumentProperty.Company:
            case BuiltInDocumentProperty.HyperlinkBase:
                WriteTextProperty(builtInProperty, propertyValue);
                break;

            case BuiltInDocumentProperty.DateContentCreated:
            case BuiltInDocumentProperty.DateLastSaved:
            case BuiltInDocumentProperty.DateLastPrinted:
                WriteDateProperty(builtInProperty, propertyValue);
                break;
        }
    }

    /// <summary>
    /// A value with any non-ASCII character is written twice inside a wrapper group. First it is
    /// written with WriteText's flag set, then again inside an option group with the flag clear. A
    /// pure ASCII value is written once with the flag clear.
    /// </summary>
    private void WriteTextProperty(BuiltInDocumentProperty builtInProperty, string propertyValue)
    {
        if (LatexWriter.ContainsNonAscii(propertyValue))
        {
            Writer().WriteBeginGroup();
            Writer().WriteCommand(ResourceStrings.GetString(-1864906848));

            Writer().WriteBeginGroup();
            Writer().WriteCommand(DocumentEnumMappings.BuiltInDocumentPropertyToString(builtInProperty));
            Writer().WriteText(propertyValue, true);
            Writer().WriteEndGroup();

            Writer().WriteBeginGroup();
            Writer().WriteOption(ResourceStrings.GetString(-1864906858));
            Writer().WriteBeginGroup();
            Writer().WriteCommand(DocumentEnumMappings.BuiltInDocumentPropertyToString(builtInProperty));
            Writer().WriteText(propertyValue, false);
            Writer().WriteEndGroup();

            Writer().WriteEndGroup();
            Writer().WriteEndGroup();
        }
        else
        {
            Writer().WriteBeginGroup();
            Writer().WriteCommand(DocumentEnumMappings.BuiltInDocumentPropertyToString(builtInProperty));
            Writer().WriteText(propertyValue, false);
            Writer().WriteEndGroup();
        }
    }

    /// <summary>
    /// DateTime.TryParse uses the current culture, and a value it cannot parse writes nothing. A
    /// value parsed without an offset has Kind Unspecified, which ToLocalTime treats as UTC, so the
    /// fields written are shifted into the machine's local time zone.
    /// </summary>
    private void WriteDateProperty(BuiltInDocumentProperty builtInProperty, string propertyValue)
    {
        DateTime date;
        if (DateTime.TryParse(propertyValue, out date))
        {
            date = date.ToLocalTime();
            Writer().WriteBeginGroup();
            Writer().WriteCommand(DocumentEnumMappings.BuiltInDocumentPropertyToString(builtInProperty));
            Writer().WriteCommand(ResourceStrings.GetString(-1864906351), date.Year);
            Writer().WriteCommand(ResourceStrings.GetString(-1864906344), date.Month);
            Writer().WriteCommand(ResourceStrings.GetString(-1865290821), date.Day);
            Writer().WriteCommand(ResourceStrings.GetString(-1865286437), date.Hour);
            Writer().WriteCommand(ResourceStrings.GetString(-1865156478), date.Minute);
            Writer().WriteCommand(ResourceStrings.GetString(-1864906353), date.Second);
            Writer().WriteEndGroup();
        }
    }

    /// <summary>
    /// A null or empty label writes no group at all.
    /// </summary>
    private void WriteLabel(string label)
    {
        if (String.IsNullOrEmpty(label))
        {
            return;
        }

        Writer().WriteBeginGroup();
        Writer().WriteOption(ResourceStrings.GetString(-1864905296));
        Writer().WriteText(label, false);
        Writer().WriteEndGroup();
    }

    /// <summary>
    /// Writes one section's page setup, columns, headers and footers, note overrides and blocks.
    /// previousSection links one call to the next.
    /// </summary>
    private void WriteSection(Section section)
    {
        // previousSection is null only before the first section, so the break command separates
        // sections and never comes before the first one.
        if (previousSection != null)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864898083));
            Writer().WriteLine();
        }
        Writer().WriteCommand(ResourceStrings.GetString(-1864905219));

        WritePageSetup(section.PageSetup);
        WriteTextColumns(section.PageSetup.TextColumns);

        // These flags depend only on whether first or even headers or footers exist. They are
        // still written when the trial header replaces the headers.
        if (section.HeadersFooters[HeaderFooterType.HeaderFirst] != null
            || section.HeadersFooters[HeaderFooterType.FooterFirst] != null)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905614));
        }

        if (section.HeadersFooters[HeaderFooterType.HeaderEven] != null
            || section.HeadersFooters[HeaderFooterType.FooterEven] != null)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905628));
        }

        // While a trial header exists, every header type is skipped and the trial header is
        // written once after the loop. Footers are written as usual either way.
        foreach (HeaderFooter hdrFtr in section.HeadersFooters)
        {
            switch (hdrFtr.HeaderFooterType)
            {
                case HeaderFooterType.HeaderDefault:
                case HeaderFooterType.HeaderFirst:
                case HeaderFooterType.HeaderEven:
                    if (trialHeader == null)
                    {
                        WriteHeaderFooter(hdrFtr);
                    }
                    break;

                default:
                    WriteHeaderFooter(hdrFtr);
                    break;
            }
        }

        if (trialHeader != null)
        {
            WriteHeaderFooter(trialHeader);
        }

        // Section note settings are written only when they differ from defaults. false selects the
        // section-level command names.
        if (!section.FootnoteSettings.HasDefaultProperties())
        {
            WriteNoteSettings(section.FootnoteSettings, false);
        }

        if (!section.EndnoteSettings.HasDefaultProperties())
        {
            WriteNoteSettings(section.EndnoteSettings, false);
        }

        // Set before the blocks are written. The next WriteSection call uses it to decide whether
        // to emit the section break.
        previousSection = section;
        WriteBlocks(section.Blocks, 0);
    }

    /// <summary>
    /// Size and margins are written only when they differ from defaultPageSetup. For the first
    /// section this is the same object, so that section never repeats them here.
    /// </summary>
    private void WritePageSetup(PageSetup pageSetup)
    {
        int val = 0;

        // Landscape is flagged only when the width is strictly greater than the height. A square
        // page is not flagged.
        if (pageSetup.PageWidth > pageSetup.PageHeight)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905673));
        }

        if (!DoubleComparer.AreEqual(pageSetup.PageWidth, defaultPageSetup.PageWidth))
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905263), UnitConverter.ConvertTo(pageSetup.PageWidth, MeasureUnit2.Twips));
        }

        if (!DoubleComparer.AreEqual(pageSetup.PageHeight, defaultPageSetup.PageHeight))
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905276), UnitConverter.ConvertTo(pageSetup.PageHeight, MeasureUnit2.Twips));
        }

        // A paper size is written only for a paper type other than Manual that has a stored size
        // value.
        if (pageSetup.PaperType != PaperType.Manual && pageSetup._paperSize != null)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905689), pageSetup._paperSize.Value);
        }

        if (!DoubleComparer.AreEqual(pageSetup.PageMargins.Left, defaultPageSetup.PageMargins.Left))
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905642), UnitConverter.ConvertTo(pageSetup.PageMargins.Left, MeasureUnit2.Twips));
        }

        if (!DoubleComparer.AreEqual(pageSetup.PageMargins.Right, defaultPageSetup.PageMargins.Right))
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905657), UnitConverter.ConvertTo(pageSetup.PageMargins.Right, MeasureUnit2.Twips));
        }

        if (!DoubleComparer.AreEqual(pageSetup.PageMargins.Top, defaultPageSetup.PageMargins.Top))
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905656), UnitConverter.ConvertTo(pageSetup.PageMargins.Top, MeasureUnit2.Twips));
        }

        if (!DoubleComparer.AreEqual(pageSetup.PageMargins.Bottom, defaultPageSetup.PageMargins.Bottom))
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905543), UnitConverter.ConvertTo(pageSetup.PageMargins.Bottom, MeasureUnit2.Twips));
        }

        if (!DoubleComparer.AreEqual(pageSetup.PageMargins.Gutter, defaultPageSetup.PageMargins.Gutter))
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905558), UnitConverter.ConvertTo(pageSetup.PageMargins.Gutter, MeasureUnit2.Twips));
        }

        // The header and footer distances are compared in twips against a fixed 720, not against
        // defaultPageSetup. val keeps the converted value, so the number written is the one
        // compared.
        if ((val = UnitConverter.ConvertTo(pageSetup.PageMargins.Header, MeasureUnit2.Twips)) != 720)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905574), val);
        }

        if ((val = UnitConverter.ConvertTo(pageSetup.PageMargins.Footer, MeasureUnit2.Twips)) != 720)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905588), val);
        }

        WritePageBorders(pageSetup.PageBorders);

        // NewPage is the only start type left out. Every other value is mapped to a command name.
        if (pageSetup.SectionStart != SectionStart.NewPage)
        {
            Writer().WriteCommand(DocumentEnumMappings.SectionStartToString(pageSetup.SectionStart));
        }

        // A starting page number is written only when one is set and it is not 1.
        if (pageSetup.PageStartingNumber != null)
        {
            if (pageSetup.PageStartingNumber.Value != 1)
            {
                Writer().WriteCommand(ResourceStrings.GetString(-1864905247), pageSetup.PageStartingNumber.Value);
            }
        }

        // Bullet and None are never written as page number styles. Any other style is mapped to a
        // command name.
        if (pageSetup.PageNumberStyle != NumberStyle.Bullet && pageSetup.PageNumberStyle != NumberStyle.None)
        {
            Writer().WriteCommand(DocumentEnumMappings.NumberStyleToString(pageSetup.PageNumberStyle));
        }

        // With line numbering on, the count-by value is always written. The distance is written
        // only when it is not 360 twips, the starting number only when it is not 1, and the
        // restart setting last.
        if (pageSetup.LineNumberRestartSetting != LineNumberRestartSetting.None)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905683), pageSetup.LineNumberCountBy);
            if ((val = UnitConverter.ConvertTo(pageSetup.LineNumberDistanceFromText, MeasureUnit2.Twips)) != 360)
            {
                Writer().WriteCommand(ResourceStrings.GetString(-1864905697), val);
            }
            if (pageSetup.LineStartingNumber != 1)
            {
                Writer().WriteCommand(ResourceStrings.GetString(-1864905725), pageSetup.LineStartingNumber);
            }
            Writer().WriteCommand(DocumentEnumMappings.LineNumberRestartSettingToString(pageSetup.LineNumberRestartSetting));
        }
    }

    /// <summary>
    /// The column count is written only for more than one column. The spacing is written whenever
    /// it converts to anything other than 720 twips, even for a single column.
    /// </summary>
    private void WriteTextColumns(TextColumnCollection columns)
    {
        int val = 0;

        if (columns.Count > 1)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1865407593), columns.Count);
        }

        if ((val = UnitConverter.ConvertTo(columns.SpaceAfter, MeasureUnit2.Twips)) != 720)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905474), val);
        }

        if (columns.LineBetween)
        {
            Writer().WriteCommand(ResourceStrings.GetString(-1864905502));
        }

        // Per-column spacing and width are written only when the columns are not evenly spaced.
        // Columns are numbered from 1, so the first column's values carry 1.
        if (!columns.EvenlySpaced)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                Writer().WriteCommand(ResourceStrings.GetString(-1864905519), i + 1);
                Writer().WriteCommand(ResourceStrings.GetString(-1864905526), UnitConverter.ConvertTo(columns[i].SpaceAfter, MeasureUnit2.Twips));
                Writer().WriteCommand(ResourceStrings.GetString(-1864905531), UnitConverter.ConvertTo(columns[i].Width, MeasureUnit2.Twips));
            }
        }
    }

    /// <summary>
    /// Every supported border type that has a value writes its border. Only the four page sides get
    /// a side command first; any other type's border follows whatever came before it.
    /// </summary>
    private void WritePageBorders(MultipleBorders border)
    {
        foreach (SingleBorderType borderType in border.SupportedBorderTypes)
        {
            SingleBorder? singleBorder = border.GetBorder(borderType);
            if (singleBorder.HasValue)
            {
                switch (borderType)
                {
                    case SingleBorderType.Top:
                    case SingleBorderType.Bottom:
                    case SingleBorderType.Left:
                    case SingleBorderType.Right:
                        Writer().WriteCommand(DocumentEnumMappings.SingleBorderTypeToString(borderType));
                        break;
                }
                WriteBorder(singleBorder.Value);
            }
        }
    }

    /// <summary>
    /// The group's first command is mapped from the header/footer type. The blocks are written with
    /// the same 0 argument that section bodies use.
    /// </summary>
    private void WriteHeaderFooter(HeaderFooter hf)
    {
        Writer().WriteBeginGroup();
        Writer().WriteCommand(DocumentEnumMappings.HeaderFooterTypeToString(hf.HeaderFooterType));
        WriteBlocks(hf.Blocks, 0);
        Writer().WriteEndGroup();
        Writer().WriteLine();
    }

    /// <summary>
    /// Counts paragraphs and does nothing while the count stays within remainingFreeParagraphs. At
    /// the first paragraph past it, ComponentInfo.OnFreeLimitReached is called once. Stop ends the
    /// check and writing goes on, ContinueAsTrial builds the trial header, and any other result
    /// throws FreeLimitReachedException. For example, with 20 free paragraphs and 25 present, the
    /// handler runs at paragraph 21.
    /// </summary>
    private void CheckFreeLimit()
    {
        int paragraphCount = 0;
        foreach (Element element in Document().GetChildElements(true, ElementType.Paragraph))
        {
            paragraphCount++;
            if (paragraphCount <= remainingFreeParagraphs)
            {
                continue;
            }

            FreeLimitReachedAction action = ComponentInfo.OnFreeLimitReached(Document());
            if (action == FreeLimitReachedAction.Stop)
            {
                break;
            }

            if (action == FreeLimitReachedAction.ContinueAsTrial)
            {
                CreateTrialHeader();
                return;
            }

            throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
        }
    }

    /// <summary>
    /// Builds a centered paragraph of bold red 12-point notice runs and two underlined blue
    /// 12-point hyperlinks, split by a line break, and stores it as a default header in
    /// trialHeader. The first notice and first link text use the two formats directly. Later runs
    /// get clones, so no two runs share a CharacterFormat instance.
    /// </summary>
    private void CreateTrialHeader()
    {
        DocumentModel document = Document();

        var noticeFormat = new CharacterFormat { Bold = true, FontColor = Color.Red, Size = 12.0 };
        var linkFormat = new CharacterFormat { FontColor = new Color(0, 0, 255), UnderlineStyle = UnderlineType.Single, Size = 12.0 };

        var firstNotice = new Run(document, StringJoiner2.Concat(new string[] { ResourceStrings.GetString(-1865339360), ResourceStrings.GetString(-1865339370), ResourceStrings.GetString(-1865339368), ResourceStrings.GetString(-1865339273) }));
        firstNotice.CharacterFormat = noticeFormat;

        var firstLinkText = new Run(document, StringJoiner2.Concat(new string[] { ResourceStrings.GetString(-1865329535), ResourceStrings.GetString(-1865339259), ResourceStrings.GetString(-1865339255) }));
        firstLinkText.CharacterFormat = linkFormat;
        var firstLink = new Hyperlink(document, StringJoiner2.Concat(new string[] { ResourceStrings.GetString(-1865339294), ResourceStrings.GetString(-1865339310), ResourceStrings.GetString(-1865339323), ResourceStrings.GetString(-1865339318), ResourceStrings.GetString(-1865339220), ResourceStrings.GetString(-1865339233) }), firstLinkText);

        var secondNotice = new Run(document, StringJoiner2.Concat(new string[] { ResourceStrings.GetString(-1865339138), ResourceStrings.GetString(-1865339170) }));
        secondNotice.CharacterFormat = noticeFormat.Clone();

        var lineBreak = new SpecialCharacter(document, SpecialCharacterType.LineBreak);

        var thirdNotice = new Run(document, StringJoiner2.Concat(new string[] { ResourceStrings.GetString(-1865339198), ResourceStrings.GetString(-1865339596), ResourceStrings.GetString(-1865339614) }));
        thirdNotice.CharacterFormat = noticeFormat.Clone();

        var secondLinkText = new Run(document, StringJoiner2.Concat(new string[] { ResourceStrings.GetString(-1865339545), ResourceStrings.GetString(-1865339540), ResourceStrings.GetString(-1865339558), ResourceStrings.GetString(-1865339255) }));
        secondLinkText.CharacterFormat = linkFormat.Clone();
        var secondLink = new Hyperlink(document, StringJoiner2.Concat(new string[] { ResourceStrings.GetString(-1865339294), ResourceStrings.GetString(-1865339310), ResourceStrings.GetString(-1865339626), ResourceStrings.GetString(-1865339533) }), secondLinkText);

        var lastNotice = new Run(document, ResourceStrings.GetString(-1865223385));
        lastNotice.CharacterFormat = noticeFormat.Clone();

        var paragraph = new Paragraph(document, firstNotice, firstLink, secondNotice, lineBreak, thirdNotice, secondLink, lastNotice);
        paragraph.ParagraphFormat = new ParagraphFormat { Alignment = HorizontalAlignment.Center };

        trialHeader = new HeaderFooter(document, HeaderFooterType.HeaderDefault, paragraph);
    }

    /// <summary>
    /// valueType true selects document-level command names and false selects section-level ones.
    /// The note type from GetNoteType chooses between footnote and endnote names, so most writes
    /// pick one of four strings.
    /// </summary>
    private void WriteNoteSettings(NoteSettings settings, bool valueType)
    {
        switch (settings.Location)
        {
            // At the bottom of the page or below the text, footnotes write at either level but
            // endnotes write only at document level.
            case NoteLocation.BottomOfPage:
                if (settings.GetNoteType() == NoteType.Footnote)
                {
                    Writer().WriteCommand(valueType ? ResourceStrings.GetString(-1864907923) : ResourceStrings.GetString(-1864907964));
                }
                else if (valueType)
                {
                    Writer().WriteCommand(ResourceStrings.GetString(-1864907951));
                }
                break;

            case NoteLocation.BelowText:
                if (settings.GetNoteType() == NoteType.Footnote)
                {
                    Writer().WriteCommand(valueType ? ResourceStrings.GetString(-1864908029) : ResourceStrings.GetString(-1864907910));
                }
                else if (valueType)
                {
                    Writer().WriteCommand(ResourceStrings.GetString(-1864907913));
                }
                break;

            // End-of-document and end-of-section locations are written only at document level, for
            // both note types.
            case NoteLocation.EndOfDocument:
                if (valueType)
                {
                    Writer().WriteCommand(settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864907986) : ResourceStrings.GetString(-1864908015));
                }
                break;

            case NoteLocation.EndOfSection:
                if (valueType)
                {
                    Writer().WriteCommand(settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1865395401) : ResourceStrings.GetString(-1864907970));
                }
                break;
        }

        // The command is written with StartAt as its argument; a start of one is not written.
        if (settings.StartAt != 1)
        {
            Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864907849) : ResourceStrings.GetString(-1864907848)) :
                (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864907864) : ResourceStrings.GetString(-1864907880)), settings.StartAt);
        }

        // Default numbering writes nothing.
        if (settings.Numbering != NoteNumbering.Default)
        {
            switch (settings.Numbering)
            {
                case NoteNumbering.Continuous:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908272) : ResourceStrings.GetString(-1864908273)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908163) : ResourceStrings.GetString(-1864908181)));
                    break;

                case NoteNumbering.RestartEachSection:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864907800) : ResourceStrings.GetString(-1864907833)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908235) : ResourceStrings.GetString(-1864908253)));
                    break;

                // Restarting on each page applies only to footnotes. For endnotes this case writes
                // nothing.
                case NoteNumbering.RestartEachPage:
                    if (settings.GetNoteType() == NoteType.Footnote)
                    {
                        Writer().WriteCommand(valueType ? ResourceStrings.GetString(-1864907785) : ResourceStrings.GetString(-1864907784));
                    }
                    break;
            }
        }

        // The default style is Decimal for footnotes and LowerRoman for endnotes, and only a
        // different style is written. A style outside the listed cases writes nothing.
        if (settings.NumberStyle != (settings.GetNoteType() == NoteType.Footnote ? NumberStyle.Decimal : NumberStyle.LowerRoman))
        {
            switch (settings.NumberStyle)
            {
                case NumberStyle.Decimal:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908200) : ResourceStrings.GetString(-1864908213)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908099) : ResourceStrings.GetString(-1864908113)));
                    break;

                case NumberStyle.LowerLetter:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908144) : ResourceStrings.GetString(-1864908158)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908045) : ResourceStrings.GetString(-1864908060)));
                    break;

                case NumberStyle.UpperLetter:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908076) : ResourceStrings.GetString(-1864908090)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908489) : ResourceStrings.GetString(-1864908488)));
                    break;

                case NumberStyle.LowerRoman:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908504) : ResourceStrings.GetString(-1864908518)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908533) : ResourceStrings.GetString(-1864908420)));
                    break;

                case NumberStyle.UpperRoman:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908436) : ResourceStrings.GetString(-1864908450)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908465) : ResourceStrings.GetString(-1864908368)));
                    break;

                case NumberStyle.Chicago:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908384) : ResourceStrings.GetString(-1864908398)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908413) : ResourceStrings.GetString(-1864908300)));
                    break;

                case NumberStyle.Bullet:
                    Writer().WriteCommand(valueType ? (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908316) : ResourceStrings.GetString(-1864908331)) :
                        (settings.GetNoteType() == NoteType.Footnote ? ResourceStrings.GetString(-1864908347) : ResourceStrings.GetString(-1864908747)));
                    break;
            }
        }
    }

    #endregion
}

#endregion

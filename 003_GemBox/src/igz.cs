/*
 * Writes the workbook's style part from the lists gathered by a StyleSheetBuilder2, as a fixed
 * sequence of record blocks. Most blocks have the same form: a count or opening record, one record
 * per item, then a closing record, and the whole block is skipped when its list is null or empty.
 * Cell formats and style formats point into the alignment and protection lists by index.
 * Differential formats are written instead as lists of type-coded TaggedValue6 entries. Table
 * styles and colours can be copied as ready-made records from the builder's source map, when that
 * source is a CellElementMap; otherwise defaults or computed records are used.
 */
using System.Collections.Generic;

internal sealed class WorkbookRecordWriter : PartWriterBase
{
    private readonly StyleSheetBuilder2 cuts;

    private WorkbookRecordWriter(WorkbookWriter writer, StyleSheetBuilder2 styles) : base(writer)
    {
        cuts = styles;
    }

    /// <summary>
    /// Uses the writer's own style builder; the base cmgy() then drives the overrides below.
    /// </summary>
    public static void Write(WorkbookWriter writer)
    {
        new WorkbookRecordWriter(writer, writer.cuts()).cmgy();
    }

    protected override bool IsEnabled() => true;
    protected override UniqueItemSet CreateFallback() => null;
    protected override string GetRecordName() => jlw.cavl.bzky();
    protected override string GetContentType() => jlw.cavl.bzks();

    /// <summary>
    /// map is null when the builder's source is not a CellElementMap, and every later use of it
    /// either checks for null or uses ?. to allow this.
    /// </summary>
    protected override void WriteRecords(IList<RecordBase4> records)
    {
        CellElementMap map = cuts.GetSource() as CellElementMap;

        // The blocks are added in a fixed order, each one from its own builder list, ending with
        // any stored records for one map key and a closing record.
        records.Add(new RecordOne());
        WriteNumberFormats(cuts.GetFonts(), records);
        WriteFonts(cuts.GetAlignments(), records);
        WriteFills(cuts.GetFills(), records);
        WriteBorders(cuts.GetNumberFormats(), records);
        WriteCellStyleFormats(cuts.GetCellStyles(), cuts.GetBorders(), cuts.GetProtections(), records);
        WriteCellFormats(cuts.GetCellFormats(), cuts.GetBorders(), cuts.GetProtections(), records);
        WriteCellStyles(cuts.GetCellStyles(), records);
        WriteDifferentialFormats(cuts.GetStyleIndexes(), cuts.GetFonts(), records);
        WriteTableStyles(map, records);
        WriteColors(cuts.GetBuiltinIds(), map, records);

        CollectionExtensions.AddAll<RecordBase4>(records, map?[StringTable.GetLabel(-535156568)]);
        records.Add(new EmptyRecord4());
    }

    private static void WriteNumberFormats(IList<IntOrStringValue> formats, IList<RecordBase4> records)
    {
        if (formats != null && formats.Count > 0)
        {
            var countRecord = new HandleNode();
            countRecord.SetHandle((uint)formats.Count);
            records.Add(countRecord);

            // Custom number-format identifiers are numbered from 164 upward in list order, so the
            // third entry gets 166.
            int identifier = 164;
            foreach (IntOrStringValue format in formats)
                WriteNumberFormat(identifier++, format.GetTextValue(), records);

            records.Add(new EmptyBiffRecord());
        }
    }

    private static void WriteNumberFormat(int identifier, string code, IList<RecordBase4> records)
    {
        var record = new eii();
        record.avcu((ushort)identifier);
        record.avcw(code);
        records.Add(record);
    }

    private static void WriteFonts(IList<CharacterFormat> fonts, IList<RecordBase4> records)
    {
        if (fonts != null && fonts.Count > 0)
        {
            var countRecord = new bql();
            countRecord.acsn((uint)fonts.Count);
            records.Add(countRecord);

            foreach (CharacterFormat font in fonts)
                WriteFont(font, records);

            records.Add(new PlaceholderRecord2());
        }
    }

    internal static void WriteFont(CharacterFormat font, IList<RecordBase4> records)
    {
        // Name, family, colour, size, underline, script and scheme are set only when present;
        // anything left unset keeps the record's default.
        var record = new StreamRecord();
        if (!string.IsNullOrEmpty(font.GetFontName()))
            record.SetName(font.GetFontName());

        if (font.GetFontFamily().HasValue)
            record.SetTier((byte)font.GetFontFamily().Value);

        // The weight is 700 only when bold is explicitly true; bold false or unset both give 400.
        record.SetFlags((ushort)(
           font.GetBold().HasValue && font.GetBold().Value ? 700 : 400));

        if (font.GetItalic().HasValue)
            record.GetHeader().cckn(font.GetItalic().Value);

        if (font.GetStrikethrough().HasValue)
            record.GetHeader().cckp(font.GetStrikethrough().Value);

        if (font.GetColor().HasValue)
            record.SetBody(afj.CreateColorRecord(font.GetColor().Value));

        // The size in twips is cast to ushort, so a value above 65535 wraps around.
        if (font.GetFontSizeTwips().HasValue)
            record.SetVersion((ushort)font.GetFontSizeTwips().Value);

        if (font.GetUnderline().HasValue)
            record.SetKind(afj.FromUnderlineStyle(font.GetUnderline().Value));

        if (font.GetScriptPosition().HasValue)
            record.SetLength(afj.FromScriptPosition(font.GetScriptPosition().Value));

        if (font.GetFontNameEastAsia() != null)
            record.SetChecksum(afj.ParseSchemeName(font.GetFontNameEastAsia()));

        records.Add(record);
    }

    private static void WriteFills(IList<ProtectionFormat> fills, IList<RecordBase4> records)
    {
        if (fills != null && fills.Count > 0)
        {
            var countRecord = new kkq();
            countRecord.cgqd((uint)fills.Count);
            records.Add(countRecord);

            foreach (ProtectionFormat fill in fills)
                WriteFill(fill, records);

            records.Add(new EmptyRecord7());
        }
    }

    /// <summary>
    /// A fill with no type, or with a type other than Pattern or Gradient, still adds a record,
    /// left with its defaults.
    /// </summary>
    private static void WriteFill(ProtectionFormat fill, IList<RecordBase4> records)
    {
        var record = new jbe();
        FillType2? fillType = fill.bmli();
        if (fillType.HasValue)
        {
            switch (fillType.Value)
            {
                case FillType2.Pattern:
                    // bmlg() is cast to the concrete fill class through object, so the kind
                    // reported by bmli() has to match the stored object or the cast throws.
                    WritePatternFill((PatternFill)(object)fill.bmlg(), record);
                    break;
                case FillType2.Gradient:
                    WriteGradientFill((BorderStyle3)(object)fill.bmlg(), record);
                    break;
            }
        }

        records.Add(record);
    }

    private static void WritePatternFill(PatternFill fill, jbe record)
    {
        if (fill.GetPatternStyle().HasValue)
            record.bynh(afj.FromFillPattern(fill.GetPatternStyle().Value));

        // A missing foreground or background colour is replaced by SheetSettingsRecord2.Default
        // instead of being left unset.
        record.bynj(fill.GetForegroundColor().HasValue ? afj.CreateColorRecord(fill.GetForegroundColor().Value) : SheetSettingsRecord2.Default);
        record.bynl(fill.GetBackgroundColor().HasValue ? afj.CreateColorRecord(fill.GetBackgroundColor().Value) : SheetSettingsRecord2.Default);
    }

    private static void WriteGradientFill(BorderStyle3 fill, jbe record)
    {
        // A gradient fill always gets the fixed pattern code 40, then its type and the five
        // numeric parameters from the gradient.
        record.bynh(40u);
        record.bynn(afj.FromLinearOrPath(fill.baxu()));

        record.bynp(fill.baxw());
        record.bynr(fill.baxy());
        record.bynt(fill.baya());
        record.bynv(fill.bayc());
        record.bynx(fill.baye());

        // Adds one converted entry for each gradient stop; with no stops, the record's own
        // collection is left as it is.
        if (fill.bayg() != null && fill.bayg().Count > 0)
        {
            foreach (ScaledValue stop in fill.bayg())
                record.byny().Add(afj.CreateBorderEntry(stop));
        }
    }

    private static void WriteBorders(IList<CellBorders2> borders, IList<RecordBase4> records)
    {
        if (borders != null && borders.Count > 0)
        {
            var countRecord = new kra();
            countRecord.cian((uint)borders.Count);
            records.Add(countRecord);

            foreach (CellBorders2 border in borders)
                WriteBorder(border, records);

            records.Add(new ExtendedRecord());
        }
    }

    private static void WriteBorder(CellBorders2 border, IList<RecordBase4> records)
    {
        var record = new far();
        // The two diagonal flags are always copied, and each of the five edges is converted by
        // CreateDiagonalBorder, including the diagonal edge itself.
        record.ayya(border.GetDiagonalUpSet());
        record.ayxy(border.GetDiagonalDownSet());
        record.ayyg(afj.CreateDiagonalBorder(border.GetLeft()));
        record.ayyi(afj.CreateDiagonalBorder(border.GetRight()));
        record.ayyc(afj.CreateDiagonalBorder(border.GetTop()));
        record.ayye(afj.CreateDiagonalBorder(border.GetBottom()));
        record.ayyk(afj.CreateDiagonalBorder(border.GetDiagonal()));
        records.Add(record);
    }

    private static void WriteCellStyleFormats(IList<CellStyleRecord2> styles, IList<CellAlignment> alignments,
        IList<NullableBoolPair> protections, IList<RecordBase4> records)
    {
        if (styles != null && styles.Count > 0)
        {
            records.Add(new IdRecord2());

            foreach (CellStyleRecord2 style in styles)
                WriteCellFormat(style, alignments, protections, records);

            records.Add(new ArrowTypeRecord());
        }
    }

    private static void WriteCellFormats(IList<SheetViewSettings> formats,
        IList<CellAlignment> alignments, IList<NullableBoolPair> protections,
        IList<RecordBase4> records)
    {
        if (formats != null && formats.Count > 0)
        {
            records.Add(new kuw());

            foreach (SheetViewSettings format in formats)
                WriteCellFormat(format, alignments, protections, records);

            records.Add(new bej());
        }
    }

    /// <summary>
    /// Shared by style formats and cell formats; through the argument types, a CellStyleRecord2
    /// from WriteCellStyleFormats must convert to SheetViewSettings.
    /// </summary>
    private static void WriteCellFormat(SheetViewSettings format, IList<CellAlignment> alignments,
        IList<NullableBoolPair> protections, IList<RecordBase4> records)
    {
        var record = new ChartPropertiesRecord();
        record.SetValueIndex((ushort)format.GetRowOffset());
        record.SetAxisIndex((ushort)format.GetRowCount());
        record.SetGroupIndex((ushort)format.GetStartRow());
        record.SetSeriesIndex((ushort)format.GetColumnCount());
        // A missing level is written as 65535, the largest ushort value.
        record.SetCategoryIndex((ushort)(format.GetLevel() ?? 65535));

        // Each optional flag is copied only when it has a value, so flags left unset keep the
        // record's defaults.
        if (format.GetShowSeventhFlag().HasValue)
            record.SetVisible(format.GetShowSeventhFlag().Value);

        if (format.GetShowFirstFlag().HasValue)
            record.SetShadow(format.GetShowFirstFlag().Value);

        if (format.GetShowThirdFlag().HasValue)
            record.SetBubble(format.GetShowThirdFlag().Value);

        if (format.GetShowFifthFlag().HasValue)
            record.SetReversed(format.GetShowFifthFlag().Value);

        if (format.GetShowFourthFlag().HasValue)
            record.SetExplosion(format.GetShowFourthFlag().Value);

        if (format.GetShowSecondFlag().HasValue)
            record.SetPie3D(format.GetShowSecondFlag().Value);

        if (format.GetShowSixthFlag().HasValue)
            record.SetFilled(format.GetShowSixthFlag().Value);

        // Index 0 of the alignment list is never applied; only a positive index pulls an entry in.
        // For example, index 2 applies alignments[2], while 0 adds nothing.
        if (format.GetColumnOffset() > 0)
            WriteAlignment(alignments[format.GetColumnOffset()], record);

        // The same rule holds for protection: an index of 0 adds nothing to the record.
        if (format.GetEndRow() > 0)
            WriteProtection(protections[format.GetEndRow()], record);

        records.Add(record);
    }

    private static void WriteAlignment(CellAlignment alignment, ChartPropertiesRecord record)
    {
        if (alignment.GetHorizontalAlignment().HasValue)
            record.SetShapeOffset(afj.FromHorizontalAlignment(alignment.GetHorizontalAlignment().Value));

        if (alignment.GetVerticalAlignment().HasValue)
            record.SetAngle(afj.FromVerticalAlignment(alignment.GetVerticalAlignment().Value));

        // Rotation and indent are cast to byte, so only the low eight bits are kept.
        if (alignment.GetRotation().HasValue)
            record.SetMarkerSize((byte)alignment.GetRotation().Value);

        if (alignment.GetWrapText().HasValue)
            record.SetShowValue(alignment.GetWrapText().Value);

        if (alignment.GetIndent().HasValue)
            record.SetMarkerType((byte)alignment.GetIndent().Value);

        if (alignment.GetShrinkToFit().HasValue)
            record.SetShowSeriesName(alignment.GetShrinkToFit().Value);

        if (alignment.GetTextDirection().HasValue)
            record.SetLabelPosition(afj.FromTextDirection(alignment.GetTextDirection().Value));
    }

    private static void WriteProtection(NullableBoolPair protection, ChartPropertiesRecord record)
    {
        if (protection.GetEnabled().HasValue)
            record.SetShowLegendKey(protection.GetEnabled().Value);

        if (protection.GetVisible().HasValue)
            record.SetSmooth(protection.GetVisible().Value);
    }

    private static void WriteCellStyles(IList<CellStyleRecord2> styles, IList<RecordBase4> records)
    {
        if (styles != null && styles.Count > 0)
        {
            var countRecord = new bqk();
            countRecord.acsk((uint)styles.Count);
            records.Add(countRecord);

            foreach (CellStyleRecord2 style in styles)
                WriteCellStyle(style, records);

            records.Add(new BlankRecord2());
        }
    }

    private static void WriteCellStyle(CellStyleRecord2 style, IList<RecordBase4> records)
    {
        var record = new jbd();
        record.bymv(style.bjri());
        // .Value on the nullable bjra() throws InvalidOperationException when it is empty, so
        // every style must have this value set.
        record.bymn((uint)style.bjra().Value);

        if (style.bjrc().HasValue)
            record.bymr((byte)style.bjrc().Value);

        if (style.bjre().HasValue)
            record.bymt((byte)style.bjre().Value);

        // These two values are stored on the record's nested bymo() object, not on the record
        // itself.
        if (style.bjrk().HasValue)
            record.bymo().bfza(style.bjrk().Value);

        if (style.bjrg().HasValue)
            record.bymo().bfzc(style.bjrg().Value);

        records.Add(record);
    }

    private static void WriteDifferentialFormats(IList<StyleOverrides> formats, ColorPalette<IntOrStringValue> numberFormats,
        IList<RecordBase4> records)
    {
        if (formats != null && formats.Count > 0)
        {
            // Works on a copy of the palette, or a new empty one when none is given. bsjd lookups
            // below use this copy and never touch the caller's instance.
            numberFormats = numberFormats != null ? new ColorPalette<IntOrStringValue>(numberFormats) : new ColorPalette<IntOrStringValue>();

            var countRecord = new CountRecord();
            countRecord.SetValue((uint)formats.Count);
            records.Add(countRecord);

            foreach (StyleOverrides format in formats)
                WriteDifferentialFormat(format, numberFormats, records);

            records.Add(new yv());
        }
    }

    /// <summary>
    /// Each non-null part of the override adds its own TaggedValue6 entries to the record's body
    /// list; parts that are null add nothing.
    /// </summary>
    private static void WriteDifferentialFormat(StyleOverrides format, ColorPalette<IntOrStringValue> numberFormats,
        IList<RecordBase4> records)
    {
        var record = new WrappedRecord();
        if (format.GetProtection() != null)
            WriteFillProperties(format.GetProtection(), record.GetBody().avjb());

        if (format.GetBorder() != null)
            WriteFontProperties(format.GetBorder(), record.GetBody().avjb());

        if (format.GetAlignment() != null)
            WriteBorderProperties(format.GetAlignment(), record.GetBody().avjb());

        if (format.GetFill() != null)
            WriteAlignmentProperties(format.GetFill(), record.GetBody().avjb());

        if (format.GetFont() != null)
            WriteNumberFormatProperties(format.GetFont(), numberFormats, record.GetBody().avjb());

        if (format.GetNumberFormat() != null)
            WriteProtectionProperties(format.GetNumberFormat(), record.GetBody().avjb());

        records.Add(record);
    }

    private static void WriteFillProperties(ProtectionFormat fill, IList<TaggedValue6> values)
    {
        FillType2? fillType = fill.bmli();
        if (fillType.HasValue)
        {
            switch (fillType.Value)
            {
                case FillType2.Pattern:
                    WritePatternFillProperties((PatternFill)(object)fill.bmlg(), values);
                    break;
                case FillType2.Gradient:
                    WriteGradientFillProperties((BorderStyle3)(object)fill.bmlg(), values);
                    break;
            }
        }
    }

    /// <summary>
    /// Pattern entries use type codes 0 to 2, and colours go through CreateThemeColorRecord, unlike
    /// the cell-format fill path.
    /// </summary>
    private static void WritePatternFillProperties(PatternFill fill, IList<TaggedValue6> values)
    {
        if (fill.GetPatternStyle().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(0);
            value.SetValue(afj.FromFillPattern(fill.GetPatternStyle().Value));
            values.Add(value);
        }

        if (fill.GetForegroundColor().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(1);
            value.SetValue(afj.CreateThemeColorRecord(fill.GetForegroundColor().Value));
            values.Add(value);
        }

        if (fill.GetBackgroundColor().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(2);
            value.SetValue(afj.CreateThemeColorRecord(fill.GetBackgroundColor().Value));
            values.Add(value);
        }
    }

    /// <summary>
    /// One entry with code 3 holds the gradient type and its five parameters. It is followed by one
    /// code-4 entry per stop, each pairing a theme colour with the stop's value.
    /// </summary>
    private static void WriteGradientFillProperties(BorderStyle3 fill, IList<TaggedValue6> values)
    {
        var gradientValue = new TaggedValue6();
        gradientValue.SetTypeCode(3);
        var parameters = new ParameterBlock();
        parameters.SetIndex(afj.FromLinearOrPath(fill.baxu()));
        parameters.SetScale(fill.baxw());
        parameters.SetOffset(fill.baxy());
        parameters.SetStep(fill.baya());
        parameters.SetLimit(fill.bayc());
        parameters.SetWeight(fill.baye());
        gradientValue.SetValue(parameters);
        values.Add(gradientValue);

        if (fill.bayg() != null && fill.bayg().Count > 0)
        {
            foreach (ScaledValue stop in fill.bayg())
            {
                var stopValue = new TaggedValue6();
                stopValue.SetTypeCode(4);
                var stopObject = new ObjectValue();
                stopObject.rvx(afj.CreateThemeColorRecord(stop.Unit()));
                stopObject.rvz(stop.Value());
                stopValue.SetValue(stopObject);
                values.Add(stopValue);
            }
        }
    }

    /// <summary>
    /// Edges map to codes 6 to 12 in the order top, bottom, left, right, diagonal, horizontal
    /// inside, vertical inside; a missing edge adds nothing.
    /// </summary>
    private static void WriteBorderProperties(CellBorders2 borders, IList<TaggedValue6> values)
    {
        WriteBorderLineProperty(borders.GetTop(), 6, values);
        WriteBorderLineProperty(borders.GetBottom(), 7, values);
        WriteBorderLineProperty(borders.GetLeft(), 8, values);
        WriteBorderLineProperty(borders.GetRight(), 9, values);
        WriteBorderLineProperty(borders.GetDiagonal(), 10, values);
        WriteBorderLineProperty(borders.HorizontalInside, 11, values);
        WriteBorderLineProperty(borders.VerticalInside, 12, values);

        // Diagonal flags are written as code 13 or 14 with the value 1, and only when set, so a
        // cleared flag is never written as 0.
        if (borders.GetDiagonalUpSet())
        {
            var value = new TaggedValue6();
            value.SetTypeCode(13);
            value.SetValue((byte)1);
            values.Add(value);
        }

        if (borders.GetDiagonalDownSet())
        {
            var value = new TaggedValue6();
            value.SetTypeCode(14);
            value.SetValue((byte)1);
            values.Add(value);
        }
    }

    private static void WriteBorderLineProperty(CellBorder2? border, ushort typeCode, IList<TaggedValue6> values)
    {
        if (!border.HasValue)
            return;

        var value = new TaggedValue6();
        value.SetTypeCode(typeCode);
        var line = new RecordValue();
        line.brzj(afj.FromLineStyle(border.Value.GetStyle()));
        line.brzh(afj.CreateThemeColorRecord(border.Value.GetColor()));
        value.SetValue(line);
        values.Add(value);
    }

    /// <summary>
    /// Codes 15 to 20 and 22 are used here, and code 21 is never written. Booleans become a byte of
    /// 1 or 0, and indent is widened to ushort.
    /// </summary>
    private static void WriteAlignmentProperties(CellAlignment alignment, IList<TaggedValue6> values)
    {
        if (alignment.GetHorizontalAlignment().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(15);
            value.SetValue(afj.FromHorizontalAlignment(alignment.GetHorizontalAlignment().Value));
            values.Add(value);
        }

        if (alignment.GetVerticalAlignment().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(16);
            value.SetValue(afj.FromVerticalAlignment(alignment.GetVerticalAlignment().Value));
            values.Add(value);
        }

        if (alignment.GetRotation().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(17);
            value.SetValue((byte)alignment.GetRotation().Value);
            values.Add(value);
        }

        if (alignment.GetIndent().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(18);
            value.SetValue((ushort)alignment.GetIndent().Value);
            values.Add(value);
        }

        if (alignment.GetTextDirection().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(19);
            value.SetValue(afj.FromTextDirection(alignment.GetTextDirection().Value));
            values.Add(value);
        }

        if (alignment.GetWrapText().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(20);
            value.SetValue((byte)(alignment.GetWrapText().Value ? 1 : 0));
            values.Add(value);
        }

        if (alignment.GetShrinkToFit().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(22);
            value.SetValue((byte)(alignment.GetShrinkToFit().Value ? 1 : 0));
            values.Add(value);
        }
    }

    /// <summary>
    /// Font properties use codes 5 and 24 to 37, each added only when its value is present or, for
    /// the name, non-empty.
    /// </summary>
    private static void WriteFontProperties(CharacterFormat font, IList<TaggedValue6> values)
    {
        if (font.GetColor().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(5);
            value.SetValue(afj.CreateThemeColorRecord(font.GetColor().Value));
            values.Add(value);
        }

        if (!string.IsNullOrEmpty(font.GetFontName()))
        {
            var value = new TaggedValue6();
            value.SetTypeCode(24);
            value.SetValue(font.GetFontName());
            values.Add(value);
        }

        if (font.GetBold().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(25);
            // Unlike WriteFont, bold false is written here too, through ToBoldWeight, because any
            // present value counts.
            value.SetValue(afj.ToBoldWeight(font.GetBold().Value));
            values.Add(value);
        }

        if (font.GetUnderline().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(26);
            value.SetValue(afj.FromUnderlineStyle(font.GetUnderline().Value));
            values.Add(value);
        }

        if (font.GetScriptPosition().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(27);
            value.SetValue(afj.FromScriptPosition(font.GetScriptPosition().Value));
            values.Add(value);
        }

        if (font.GetItalic().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(28);
            value.SetValue((byte)(font.GetItalic().Value ? 1 : 0));
            values.Add(value);
        }

        if (font.GetStrikethrough().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(29);
            value.SetValue((byte)(font.GetStrikethrough().Value ? 1 : 0));
            values.Add(value);
        }

        if (font.GetFontFamily().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(34);
            value.SetValue((byte)font.GetFontFamily().Value);
            values.Add(value);
        }

        if (font.GetFontSize().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(36);
            // This path writes GetFontSize() as a uint, while WriteFont uses GetFontSizeTwips().
            value.SetValue((uint)font.GetFontSize().Value);
            values.Add(value);
        }

        if (font.GetFontNameEastAsia() != null)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(37);
            value.SetValue(afj.ParseSchemeName(font.GetFontNameEastAsia()));
            values.Add(value);
        }
    }

    /// <summary>
    /// Always adds two entries: the format code under 38, then its identifier under 41.
    /// </summary>
    private static void WriteNumberFormatProperties(IntOrStringValue numberFormat, ColorPalette<IntOrStringValue> customFormats,
        IList<TaggedValue6> values)
    {
        int identifier;
        string code;

        if (numberFormat.GetNumberValue().HasValue)
        {
            identifier = numberFormat.GetNumberValue().Value;
            // A numeric identifier is kept only when CultureFormatter.arus finds a code for it.
            // Otherwise identifier 0 is written, with a code taken from the string table.
            if (!CultureFormatter.arus(identifier, out code))
            {
                identifier = 0;
                code = StringTable.GetLabel(-535630928);
            }
        }
        else
        {
            // A text format gets 164 plus the palette's bsjd result, so a result of 2 gives 166.
            // With no palette it gets 164 and adds nothing.
            identifier = 164 + (customFormats != null ? customFormats.bsjd(numberFormat) : 0);
            code = numberFormat.GetTextValue();
        }

        var codeValue = new TaggedValue6();
        codeValue.SetTypeCode(38);
        codeValue.SetValue(code);
        values.Add(codeValue);

        var identifierValue = new TaggedValue6();
        identifierValue.SetTypeCode(41);
        identifierValue.SetValue((ushort)identifier);
        values.Add(identifierValue);
    }

    private static void WriteProtectionProperties(NullableBoolPair protection, IList<TaggedValue6> values)
    {
        if (protection.GetEnabled().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(43);
            value.SetValue((byte)(protection.GetEnabled().Value ? 1 : 0));
            values.Add(value);
        }

        if (protection.GetVisible().HasValue)
        {
            var value = new TaggedValue6();
            value.SetTypeCode(44);
            value.SetValue((byte)(protection.GetVisible().Value ? 1 : 0));
            values.Add(value);
        }
    }

    private static void WriteTableStyles(CellElementMap map, IList<RecordBase4> records)
    {
        // When the source map holds records for this key, they are copied as they are and nothing
        // else is written.
        if (map?[StringTable.GetLabel(-535156602)] != null)
        {
            CollectionExtensions.AddAll<RecordBase4>(records, map?[StringTable.GetLabel(-535156602)]);
            return;
        }

        // Otherwise a table-styles record with count 0 and two labels from the string table is
        // written, followed by a closing record.
        var tableStyles = new hif();
        tableStyles.bodq(0u);
        tableStyles.bods(StringTable.GetLabel(-535155934));
        tableStyles.bodu(StringTable.GetLabel(-535155894));
        records.Add(tableStyles);
        records.Add(new FixedCodeProvider());
    }

    private static void WriteColors(int[] colors, CellElementMap map, IList<RecordBase4> records)
    {
        // The colour block is skipped only when there are no indexed colours and the map is
        // missing or holds no records for this key.
        if (colors == null)
        {
            if (map == null || map[StringTable.GetLabel(-535155749)].Count == 0)
                return;
        }

        // From here the block is always written: indexed colours when present, then any stored map
        // records for the key, between the opening and closing records.
        records.Add(new krb());

        if (colors != null)
            WriteIndexedColors(colors, records);

        CollectionExtensions.AddAll<RecordBase4>(records, map?[StringTable.GetLabel(-535155749)]);
        records.Add(new bek());
    }

    private static void WriteIndexedColors(int[] colors, IList<RecordBase4> records)
    {
        records.Add(new LineTypeRecord());

        foreach (int color in colors)
        {
            var record = new lfv();
            // Each packed colour value is split by ColorMath into three components, each truncated
            // to a byte.
            record.clvs((byte)ColorMath.avbs(color));
            record.clvu((byte)ColorMath.avbt(color));
            record.clvw((byte)ColorMath.avbu(color));
            records.Add(record);
        }

        records.Add(new kko());
    }
}

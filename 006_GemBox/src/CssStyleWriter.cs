/*
 * Turns paragraph, character, table, row, cell, text box and drawing group formatting into style
 * strings, and writes each one as an attribute through XmlContentWriter. Each writer gets a
 * StringBuilder from StringBuilderPool.btwh and appends fragments whose format strings come from
 * ResourceStrings. Numbers are formatted with the invariant culture, and btwj turns the builder
 * into the final string. Border and color text is delegated to ColorFormatter. The form text field
 * path instead picks an input type attribute and hands a value format back to its caller.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;

internal static class CssStyleWriter
{
    /// <summary>
    /// Builds one style string for a paragraph and writes it when non-empty. Each margin is the
    /// indentation or spacing minus the matching border's Space, and that Space is written
    /// separately when nonzero, so the two add back to the original value. skipStartIndentation
    /// zeroes only the start-side margin and drops the cmcb fragment, and suppressSpaceAfter zeroes
    /// only the bottom margin. fontSize matters only for the Multiple line-spacing rule, and hidden
    /// adds one fixed fragment.
    /// </summary>
    public static void WriteParagraphStyle(XmlContentWriter writer, Paragraph paragraph, bool includeBorders, bool skipStartIndentation, bool suppressSpaceAfter, double fontSize, bool hidden)
    {
        ParagraphFormat paragraphFormat = paragraph.ParagraphFormat;
        StringBuilder sb = StringBuilderPool.btwh(16);
        // clsm can yield null for a side; the ?. and ?? operators then give that side a Space of
        // 0, so it neither shrinks the margin nor emits a Space fragment.
        double leftSpace = paragraphFormat.Borders.clsm(SingleBorderType.Left)?.Space ?? 0.0;
        double rightSpace = paragraphFormat.Borders.clsm(SingleBorderType.Right)?.Space ?? 0.0;
        double topSpace = paragraphFormat.Borders.clsm(SingleBorderType.Top)?.Space ?? 0.0;
        double bottomSpace = paragraphFormat.Borders.clsm(SingleBorderType.Bottom)?.Space ?? 0.0;
        bool rightToLeft = paragraphFormat.RightToLeft;
        // In right-to-left paragraphs the sources swap: RightIndentation feeds the left margin and
        // cmbz feeds the right one.
        double leftIndentation = (rightToLeft ? paragraphFormat.RightIndentation : paragraphFormat.cmbz());
        double rightIndentation = (rightToLeft ? paragraphFormat.cmbz() : paragraphFormat.RightIndentation);
        // Example: left-to-right, cmbz 36 and left Space 4 give marginLeft 32. With
        // skipStartIndentation set it becomes 0, while marginRight keeps its value, because in a
        // left-to-right paragraph the left is the start side.
        double marginLeft = ((skipStartIndentation && !rightToLeft) ? 0.0 : (leftIndentation - leftSpace));
        double marginRight = ((skipStartIndentation && rightToLeft) ? 0.0 : (rightIndentation - rightSpace));
        // Top and bottom margins drop to 0 when SuppressesSpacing finds a same-style neighbour on
        // that side. Otherwise they are SpaceBefore or SpaceAfter minus the border Space; for
        // example, SpaceAfter 10 with bottom Space 2 gives 8.
        double marginTop = (SuppressesSpacing(paragraph, next: false) ? 0.0 : (paragraphFormat.SpaceBefore - topSpace));
        double marginBottom = ((suppressSpaceAfter || SuppressesSpacing(paragraph, next: true)) ? 0.0 : (paragraphFormat.SpaceAfter - bottomSpace));
        // All four margins are written even when zero, unlike the border spaces below, which are
        // skipped at 0.
        sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346086), marginLeft);
        sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346511), marginRight);
        sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346537), marginTop);
        sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346545), marginBottom);
        if (leftSpace != 0.0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346460), leftSpace);
        }
        if (rightSpace != 0.0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346470), rightSpace);
        }
        if (topSpace != 0.0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346369), topSpace);
        }
        if (bottomSpace != 0.0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346410), bottomSpace);
        }
        // abbg receives the value from cmbv().aong() together with the direction flag; a null or
        // empty result adds nothing.
        string text = ColorFormatter.abbg(paragraphFormat.cmbv().aong(), paragraphFormat.RightToLeft);
        if (!string.IsNullOrEmpty(text))
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346422), text);
        }
        // The cmcb value is written negated, so 18 becomes -18, and it is left out entirely when
        // the start indentation is skipped.
        if (paragraphFormat.cmcb() != 0.0 && !skipStartIndentation)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346332), 0.0 - paragraphFormat.cmcb());
        }
        // AtLeast and Exactly write LineSpacing unchanged unless it is 0. Multiple writes
        // LineSpacing times 100 plus the font size (1.5 becomes 150), and writes nothing when
        // fontSize is 0. Any other rule adds nothing.
        switch (paragraphFormat.LineSpacingRule)
        {
            case LineSpacingRule.AtLeast:
                if (paragraphFormat.LineSpacing != 0.0)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346341), paragraphFormat.LineSpacing);
                }
                break;
            case LineSpacingRule.Exactly:
                if (paragraphFormat.LineSpacing != 0.0)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346758), paragraphFormat.LineSpacing);
                }
                break;
            case LineSpacingRule.Multiple:
                if (fontSize != 0.0)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346700), paragraphFormat.LineSpacing * 100.0);
                    sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346729), fontSize);
                }
                break;
        }
        if (!paragraphFormat.BackgroundColor.IsEmpty)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346752), ColorFormatter.abbn(paragraphFormat.BackgroundColor));
        }
        if (includeBorders)
        {
            // Null for the second border set and true for every flag is the same call shape the
            // table writer uses for its own borders.
            string text2 = ColorFormatter.abbj(paragraphFormat.Borders, null, true, true, true, true, true);
            if (!string.IsNullOrEmpty(text2))
            {
                sb.Append(text2);
            }
        }
        if (paragraphFormat.KeepWithNext)
        {
            sb.Append(ResourceStrings.GetString(-1865346653));
        }
        if (paragraphFormat.KeepLinesTogether)
        {
            sb.Append(ResourceStrings.GetString(-1865346683));
        }
        if (hidden)
        {
            sb.Append(ResourceStrings.GetString(-1865346600));
        }
        if (paragraphFormat.PageBreakBefore)
        {
            sb.Append(ResourceStrings.GetString(-1865347020));
        }
        if (paragraphFormat.OutlineLevel != 0)
        {
            // The int cast puts the outline level's numeric value between resource fragments;
            // level 0 adds nothing.
            sb.Append(CultureInfo.InvariantCulture, $"{ResourceStrings.GetString(-1865344283)}{ResourceStrings.GetString(-1865223597)}{(int)paragraphFormat.OutlineLevel}{ResourceStrings.GetString(-1865223504)}");
        }
        string text3 = StringBuilderPool.btwj(sb);
        if (text3.Length > 0)
        {
            writer.WriteAttribute<string>(ResourceStrings.GetString(-1865410237), text3);
        }
    }

    /// <summary>
    /// True only when para has NoSpaceBetweenParagraphsOfSameStyle set and its neighbour in the
    /// parent collection is a Paragraph with the same Style. The neighbour is the previous element
    /// when next is false and the following one when next is true. Example: the first element asked
    /// with next false returns false because its index is 0. A non-paragraph neighbour also returns
    /// false.
    /// </summary>
    private static bool SuppressesSpacing(Paragraph para, bool next)
    {
        if (!para.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle)
        {
            return false;
        }
        int index = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(para).IndexOf(para);
        if (index == (next ? (dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(para).Count - 1) : 0))
        {
            return false;
        }
        if (!(dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(para)[index + (next ? 1 : (-1))] is Paragraph paragraph))
        {
            return false;
        }
        return paragraph.ParagraphFormat.Style == para.ParagraphFormat.Style;
    }

    /// <summary>
    /// Writes only when BuildCharacterCss produced text. paragraphFormat and saveOptions pass
    /// straight through, so their null handling is that of the four-argument builder.
    /// </summary>
    public static void WriteCharacterStyle(XmlContentWriter writer, CharacterFormat format, CharacterFormat defaultFormat, HtmlSaveOptions saveOptions, ParagraphFormat paragraphFormat)
    {
        string text = BuildCharacterCss(format, defaultFormat, paragraphFormat, saveOptions);
        if (text.Length > 0)
        {
            writer.WriteAttribute<string>(ResourceStrings.GetString(-1865410237), text);
        }
    }

    /// <summary>
    /// With both extra arguments null, semantic elements count as off and the text-box rotation
    /// check is skipped.
    /// </summary>
    public static string BuildCharacterCss(CharacterFormat format, CharacterFormat defaultFormat)
    {
        return BuildCharacterCss(format, defaultFormat, null, null);
    }

    /// <summary>
    /// Builds a run's style string in a fixed fragment order. defaultFormat is consulted only to
    /// skip a font color equal to the default one. Most checks skip empty, zero or false values.
    /// </summary>
    public static string BuildCharacterCss(CharacterFormat format, CharacterFormat defaultFormat, ParagraphFormat paragraphFormat, HtmlSaveOptions saveOptions)
    {
        bool useSemanticElements = saveOptions?.UseSemanticElements ?? false;
        StringBuilder stringBuilder = StringBuilderPool.btwh(16);
        if (!string.IsNullOrEmpty(format.FontName))
        {
            // When cviw(name, ' ') is true, the name is wrapped between two copies of the same
            // resource fragment; other names go in unchanged.
            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865347052), (!StringExtensions.cviw(format.FontName, ' ')) ? format.FontName : (ResourceStrings.GetString(-1865221059) + format.FontName + ResourceStrings.GetString(-1865221059)));
        }
        if (format.Size > 0.0)
        {
            // Superscript and subscript text gets 75% of the size, rounded by Convert.ToInt32 with
            // ties to even: 12 gives 9, and 14 gives 10 because 10.5 rounds down. With semantic
            // elements on, no size is written for such text at all.
            if (!format.Superscript && !format.Subscript)
            {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346729), format.Size);
            }
            else if (!useSemanticElements)
            {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346729), Convert.ToInt32(format.Size * 0.75));
            }
        }
        if (format.Bold)
        {
            stringBuilder.Append(ResourceStrings.GetString(-1865347059));
        }
        if (format.Italic)
        {
            stringBuilder.Append(ResourceStrings.GetString(-1865346971));
        }
        if (!format.FontColor.IsEmpty && !format.FontColor.Equals(defaultFormat.FontColor))
        {
            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346980), ColorFormatter.abbn(format.FontColor));
        }
        // Every underline style other than None maps to one fragment, and both strikethrough kinds
        // share another, so the kind of line is not carried over.
        if (format.UnderlineStyle != UnderlineType.None)
        {
            stringBuilder.Append(ResourceStrings.GetString(-1865346998));
        }
        if (format.AllCaps)
        {
            stringBuilder.Append(ResourceStrings.GetString(-1865346903));
        }
        if (format.SmallCaps)
        {
            stringBuilder.Append(ResourceStrings.GetString(-1865346935));
        }
        if (format.Strikethrough || format.DoubleStrikethrough)
        {
            stringBuilder.Append(ResourceStrings.GetString(-1865346838));
        }
        if (format.Hidden)
        {
            stringBuilder.Append(ResourceStrings.GetString(-1865346600));
        }
        // A non-empty cjkd color uses the same fragment the paragraph and cell backgrounds use.
        Color color = format.cjkd();
        if (!color.IsEmpty)
        {
            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346752), ColorFormatter.abbn(color));
        }
        // The abbo result is appended unconditionally. abbk then writes border text for
        // format.Border straight into the builder, with an empty first argument.
        stringBuilder.Append(ColorFormatter.abbo(format, useSemanticElements));
        if (format.Spacing != 0.0)
        {
            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345226), format.Spacing);
        }
        ColorFormatter.abbk(string.Empty, stringBuilder, format.Border);
        // The extra fragment needs the paragraph reached through cmbs to have a TextBox as its
        // direct Parent, with direction Rotate90. A null paragraphFormat or any other owner skips
        // it.
        if (paragraphFormat != null && paragraphFormat.cmbs is Paragraph paragraph && paragraph.Parent is TextBox textBox && textBox.TextBoxFormat.TextDirection == TextDirection.Rotate90)
        {
            stringBuilder.Append(ResourceStrings.GetString(-1865345238));
        }
        return StringBuilderPool.btwj(stringBuilder);
    }

    /// <summary>
    /// Writes preferred width with its unit, then branches on cmxe(). When it is false, one fixed
    /// fragment is written; when it is true, the default cell spacing and the table borders are
    /// written. Alignment follows, then a fixed fragment when auto-resize is off.
    /// </summary>
    public static void WriteTableStyle(XmlContentWriter writer, TableFormat tableFormat)
    {
        StringBuilder sb = StringBuilderPool.btwh(16);
        if (tableFormat.PreferredWidth.Value > 0.0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345270), tableFormat.PreferredWidth.Value, ColorFormatter.abbf(tableFormat.PreferredWidth.Unit));
        }
        if (!tableFormat.cmxe())
        {
            sb.Append(ResourceStrings.GetString(-1865345178));
        }
        else
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345210), tableFormat.DefaultCellSpacing);
            string text = ColorFormatter.abbj(tableFormat.Borders, null, true, true, true, true, true);
            if (!string.IsNullOrEmpty(text))
            {
                sb.Append(text);
            }
        }
        // Center and Right use fixed fragments. Left writes IndentFromLeft, only when nonzero,
        // through the same fragment the paragraph writer uses for its left margin. Other
        // alignments add nothing.
        switch (tableFormat.Alignment)
        {
            case HorizontalAlignment.Center:
                sb.Append(ResourceStrings.GetString(-1865345094));
                break;
            case HorizontalAlignment.Right:
                sb.Append(ResourceStrings.GetString(-1865345152));
                break;
            case HorizontalAlignment.Left:
                if (tableFormat.IndentFromLeft != 0.0)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346086), tableFormat.IndentFromLeft);
                }
                break;
        }
        if (!tableFormat.AutomaticallyResizeToFitContents)
        {
            sb.Append(ResourceStrings.GetString(-1865345032));
        }
        string text2 = StringBuilderPool.btwj(sb);
        if (text2.Length > 0)
        {
            writer.WriteAttribute<string>(ResourceStrings.GetString(-1865410237), text2);
        }
    }

    public static void WriteTableRowStyle(XmlContentWriter writer, TableRowFormat rowFormat)
    {
        StringBuilder sb = StringBuilderPool.btwh(16);
        // Height.Value is written whenever the rule is not the enum's zero value; the rule itself
        // is never written.
        if (rowFormat.Height.Rule != 0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345058), rowFormat.Height.Value);
        }
        if (!rowFormat.AllowBreakAcrossPages)
        {
            sb.Append(ResourceStrings.GetString(-1865345078));
        }
        if (rowFormat.Hidden)
        {
            // Hidden rows reuse the fragment that hidden paragraphs and runs use.
            sb.Append(ResourceStrings.GetString(-1865346600));
        }
        string text = StringBuilderPool.btwj(sb);
        if (text.Length > 0)
        {
            writer.WriteAttribute<string>(ResourceStrings.GetString(-1865410237), text);
        }
    }

    /// <summary>
    /// Unlike the paragraph and table writers, abbj receives both the table and cell borders, the
    /// caller's four side flags, and the negated cmxe() result.
    /// </summary>
    public static void WriteTableCellStyle(XmlContentWriter writer, TableCellFormat cellFormat, TableFormat tableFormat, bool allowLeft, bool allowRight, bool allowTop, bool allowBottom)
    {
        StringBuilder sb = StringBuilderPool.btwh(16);
        string text = ColorFormatter.abbj(tableFormat.Borders, cellFormat.Borders, allowLeft, allowRight, allowTop, allowBottom, !tableFormat.cmxe());
        if (!string.IsNullOrEmpty(text))
        {
            sb.Append(text);
        }
        // Each side is a separate call with its own side name; AppendPadding drops zero sides, so
        // a cell with no padding adds nothing here.
        AppendPadding(ResourceStrings.GetString(-1865406415), cellFormat.Padding.Left, sb);
        AppendPadding(ResourceStrings.GetString(-1865406365), cellFormat.Padding.Right, sb);
        AppendPadding(ResourceStrings.GetString(-1865406271), cellFormat.Padding.Top, sb);
        AppendPadding(ResourceStrings.GetString(-1865404617), cellFormat.Padding.Bottom, sb);
        if (cellFormat.PreferredWidth.Value > 0.0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345270), cellFormat.PreferredWidth.Value, ColorFormatter.abbf(cellFormat.PreferredWidth.Unit));
        }
        if (!cellFormat.BackgroundColor.IsEmpty)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346752), ColorFormatter.abbn(cellFormat.BackgroundColor));
        }
        // A null or empty result from abbh or abbi adds no fragment.
        string text2 = ColorFormatter.abbh(cellFormat.VerticalAlignment);
        if (!string.IsNullOrEmpty(text2))
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345493), text2);
        }
        string text3 = ColorFormatter.abbi(cellFormat.TextDirection);
        if (!string.IsNullOrEmpty(text3))
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345535), text3);
        }
        string text4 = StringBuilderPool.btwj(sb);
        if (text4.Length > 0)
        {
            writer.WriteAttribute<string>(ResourceStrings.GetString(-1865410237), text4);
        }
    }

    /// <summary>
    /// Formats the side name and value through one shared format. A value of 0 is skipped, and
    /// negative values are still written.
    /// </summary>
    private static void AppendPadding(string title, double val, StringBuilder sb)
    {
        if (val != 0.0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345413), title, val);
        }
    }

    /// <summary>
    /// Maps a date format onto an input type and may rewrite format through the ref parameter. The
    /// third known format is replaced by the second and shares its type. Any unmatched format is
    /// reset to the first known format and gets that type. As a result, the format leaving this
    /// method always equals one of the strings compared here.
    /// </summary>
    private static string GetDateInputType(ref string format)
    {
        string value = format;
        if (value == ResourceStrings.GetString(-1865343886))
        {
            return ResourceStrings.GetString(-1865400165);
        }
        if (value == ResourceStrings.GetString(-1865343903))
        {
            return ResourceStrings.GetString(-1865343547);
        }
        if (value == ResourceStrings.GetString(-1865343910))
        {
            format = ResourceStrings.GetString(-1865343903);
            return ResourceStrings.GetString(-1865343547);
        }
        if (value == ResourceStrings.GetString(-1865343821))
        {
            return ResourceStrings.GetString(-1865343536);
        }
        if (value == ResourceStrings.GetString(-1865343833))
        {
            return ResourceStrings.GetString(-1865343964);
        }
        format = ResourceStrings.GetString(-1865343886);
        return ResourceStrings.GetString(-1865400165);
    }

    /// <summary>
    /// Returns the first type only when the field's own format is hidden and every result element
    /// is a hidden Run or hidden SpecialCharacter. Any other element kind, or any visible one,
    /// gives the second type. An empty result list passes All, so a hidden field with no result
    /// also gets the first type.
    /// </summary>
    private static string GetTextInputType(Field field)
    {
        if (field.CharacterFormat.Hidden && field.ResultElements.All((Element e) => (e.ElementType == ElementType.Run && ((Run)e).CharacterFormat.Hidden) || (e.ElementType == ElementType.SpecialCharacter && ((SpecialCharacter)e).CharacterFormat.Hidden)))
        {
            return ResourceStrings.GetString(-1865410171);
        }
        return ResourceStrings.GetString(-1865258864);
    }

    /// <summary>
    /// Writes the input type attribute and returns the value format for the caller. Numbers get a
    /// fixed format, dates get ValueFormat possibly rewritten by GetDateInputType, and every other
    /// text type returns null.
    /// </summary>
    public static string WriteFormTextField(XmlContentWriter writer, Field field)
    {
        string format = null;
        string inputType = null;
        FormTextData textData = (FormTextData)field.FormData;
        FormTextType textType = textData.TextType;
        if (textType != FormTextType.Number)
        {
            if (textType != FormTextType.Date)
            {
                inputType = GetTextInputType(field);
            }
            else
            {
                format = textData.ValueFormat;
                inputType = GetDateInputType(ref format);
            }
        }
        else
        {
            format = ResourceStrings.GetString(-1865224156);
            inputType = ResourceStrings.GetString(-1865343960);
        }
        writer.WriteAttribute<string>(ResourceStrings.GetString(-1865214328), inputType);
        return format;
    }

    /// <summary>
    /// Width, two fixed fragments and the internal margins are always appended, and the builder is
    /// passed to the writer directly with no emptiness check. Height is left out only when cnhl()
    /// is true and height is 0.
    /// </summary>
    public static void WriteTextBoxStyle(XmlContentWriter writer, TextBox textBox, int width, int height, bool wrapSquare)
    {
        StringBuilder sb = StringBuilderPool.btwh(16);
        sb.Append(ResourceStrings.GetString(-1865345454));
        sb.Append(ResourceStrings.GetString(-1865345355));
        sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345362), width);
        if (!textBox.cnhl() || height != 0)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345381), height);
        }
        // Square wrapping needs all three conditions: the caller's wrapSquare flag, a floating
        // layout, and TextWrappingStyle.Square.
        if (wrapSquare && textBox.Layout.IsFloating && ((FloatingLayout)textBox.Layout).WrappingStyle == TextWrappingStyle.Square)
        {
            sb.Append(ResourceStrings.GetString(-1865345289));
            sb.Append(ResourceStrings.GetString(-1865345312));
        }
        // Only solid-color brushes are written, and other brushes are skipped. The outline also
        // needs a nonzero width and goes out as width plus color in one fragment.
        if (!textBox.Fill.IsEmpty && textBox.Fill is SolidColorBrush fillBrush)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346752), ColorFormatter.abbn(fillBrush.Color));
        }
        if (!textBox.Outline.Fill.IsEmpty && textBox.Outline.Width != 0.0 && textBox.Outline.Fill is SolidColorBrush outlineBrush)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345314), textBox.Outline.Width, ColorFormatter.abbn(outlineBrush.Color));
        }
        Padding margin = textBox.TextBoxFormat.InternalMargin;
        // Margins are passed in top, right, bottom, left order to match the format string's
        // placeholder indexes.
        sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345733), margin.Top, margin.Right, margin.Bottom, margin.Left);
        string text2 = ColorFormatter.abbh(textBox.TextBoxFormat.VerticalAlignment);
        if (text2 != null)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345493), text2);
        }
        writer.WriteAttribute<StringBuilder>(ResourceStrings.GetString(-1865410237), sb);
    }

    /// <summary>
    /// Writes the group's size and, when picture is non-null, the picture's size, its floating
    /// offsets and fragments built from the string getPictureValue returns.
    /// </summary>
    public static void WriteDrawingGroupStyle(XmlContentWriter writer, Group group, Picture picture, Func<Picture, string> getPictureValue)
    {
        StringBuilder sb = StringBuilderPool.btwh(16);
        Size size = group.Layout.Size;
        // Layout sizes and positions are in points; each value goes through LengthUnitConverter
        // before formatting, so the written numbers are pixels.
        double groupWidth = LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Pixel);
        size = group.Layout.Size;
        double groupHeight = LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Pixel);
        sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345362), groupWidth);
        sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345381), groupHeight);
        if (picture != null)
        {
            size = picture.Layout.Size;
            double pictureWidth = LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Pixel);
            size = picture.Layout.Size;
            double pictureHeight = LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Pixel);
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345676), pictureWidth, pictureHeight);
            // Only floating pictures get offsets, written when either converted position is
            // nonzero, so an inline picture or one at (0, 0) gets none.
            if (picture.Layout is FloatingLayout floatingLayout)
            {
                double horizontalPosition = LengthUnitConverter.Convert(floatingLayout.HorizontalPosition.Value, LengthUnit.Point, LengthUnit.Pixel);
                double verticalPosition = LengthUnitConverter.Convert(floatingLayout.VerticalPosition.Value, LengthUnit.Point, LengthUnit.Pixel);
                if (horizontalPosition != 0.0 || verticalPosition != 0.0)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345711), horizontalPosition, verticalPosition);
                }
            }
            string text = getPictureValue(picture);
            if (!string.IsNullOrEmpty(text))
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345606), text);
            }
            sb.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345634), text);
        }
        string text2 = StringBuilderPool.btwj(sb);
        if (text2.Length > 0)
        {
            writer.WriteAttribute<string>(ResourceStrings.GetString(-1865410237), text2);
        }
    }
}

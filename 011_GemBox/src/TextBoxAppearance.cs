/*
 * Renders the normal appearance of a text field or list box from the owning field's value, flags
 * and style. GenerateContent first asks BuildContainer for a drawing group sized to the field's
 * rotated rectangle. BuildContainer reuses the existing normal/default appearance, or creates one
 * and draws its background, border and comb separators. GenerateContent then lays out the value
 * with TextLayout and fits it to the box: unrotated multiline text gets a font-size and
 * line-height search, unrotated single-line text is scaled uniformly, and rotated DoNotScroll
 * boxes are truncated. The text is then aligned and placed in the group. On every rebuild, content
 * between a pair of markers tagged MarkTag is replaced, while anything outside them is kept.
 */
using System;
using System.Collections.Generic;

#pragma warning disable IDE0057 // Use range operator

internal sealed partial class TextBoxAppearance : ToolItemBase
{
    /// <summary>
    /// Exposed through GetPadding and SetPadding, yet GenerateContent uses it as the multiline line
    /// height and as the first step of the line-height search; SetPadding keeps it non-negative.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double spacing;

    /// <summary>
    /// The field kept in ownerField is what GetStore hands to the base class, and what
    /// GenerateContent and BuildContainer read the value, flags, maximum length and rectangle from.
    /// </summary>
    internal TextBoxAppearance(FieldBase field) : base(field)
    {
        ownerField = field;
    }

    /// <summary>
    /// Tag on the start marker that BuildContainer inserts; later rebuilds look for a start marker
    /// carrying this tag and replace only the elements between it and its end marker.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly BinarySequence MarkTag = BinarySequence.Intern(StringTable.GetString(-1061111534));

    [System.Runtime.CompilerServices.SpecialName]
    private protected override FieldSnapshot GetStore()
    {
        return ownerField;
    }

    /// <summary>
    /// Each of these accessor pairs forwards to a Core member of the base class; GenerateContent
    /// and BuildContainer read the values back through the getters every time they run.
    /// </summary>
    public double GetFontSize()
    {
        return GetFontSizeCore();
    }

    public void SetFontSize(double value)
    {
        SetFontSizeCore(value);
    }

    public BorderStyle GetBorderStyle()
    {
        return GetBorderStyleCore();
    }

    public void SetBorderStyle(BorderStyle value)
    {
        SetBorderStyleCore(value);
    }

    public CellValue GetDashPattern()
    {
        return GetDashPatternCore();
    }

    public void SetDashPattern(CellValue value)
    {
        SetDashPatternCore(value);
    }

    public System.Nullable<ColorSpecification2> GetFillColor()
    {
        return GetFillColorCore();
    }

    public void SetFillColor(System.Nullable<ColorSpecification2> value)
    {
        SetFillColorCore(value);
    }

    public System.Nullable<ColorSpecification2> GetBorderColor()
    {
        return GetBorderColorCore();
    }

    public void SetBorderColor(System.Nullable<ColorSpecification2> value)
    {
        SetBorderColorCore(value);
    }

    public ColorSpecification2 GetTextColor()
    {
        return GetTextColorCore();
    }

    public void SetTextColor(ColorSpecification2 value)
    {
        SetTextColorCore(value);
    }

    public double GetRotation()
    {
        return GetRotationCore();
    }

    public void SetRotation(double value)
    {
        SetRotationCore(value);
    }

    public FontDescriptor2 GetFont()
    {
        return GetFontCore();
    }

    public void SetFont(FontDescriptor2 value)
    {
        SetFontCore(value);
    }

    public TextAlignment GetTextAlignment()
    {
        return GetTextAlignmentCore();
    }

    public void SetTextAlignment(TextAlignment value)
    {
        SetTextAlignmentCore(value);
    }

    /// <summary>
    /// Plain field access: unlike SetPadding, assigning either brush does not call Invalidate.
    /// </summary>
    public Brush6 NormalAppearance
    {
        get
        {
            return normalAppearance;
        }

        set
        {
            normalAppearance = value;
        }
    }

    public Brush6 RolloverAppearance
    {
        get
        {
            return rolloverAppearance;
        }

        set
        {
            rolloverAppearance = value;
        }
    }

    public double GetPadding()
    {
        return spacing;
    }

    /// <summary>
    /// Negative values throw ArgumentOutOfRangeException before anything changes. The comparison
    /// runs before the assignment, so Invalidate fires only on a real change: setting 2 when the
    /// padding is already 2 stores it without invalidating.
    /// </summary>
    public void SetPadding(double value)
    {
        if (value < 0d)
        {
            throw new System.ArgumentOutOfRangeException(StringTable.GetString(-1061111445), value, StringTable.GetString(-1060900555));
        }

        if (GetPadding() != value)
        {
            Invalidate();
        }

        spacing = value;
    }

    /// <summary>
    /// ClearAppearances runs first, so BuildContainer finds no normal appearance and builds a fresh
    /// one with background, border and comb separators; passing false means a lock never defers
    /// this rebuild.
    /// </summary>
    private protected override void RefreshAppearance()
    {
        ClearAppearances();
        GenerateContent(false);
    }

    /// <summary>
    /// With deferIfLocked set and the field locked, only SetNeedsUpdate(false) is called and no
    /// content is touched.
    /// </summary>
    internal void GenerateContent(bool deferIfLocked)
    {
        if (deferIfLocked && IsLocked())
        {
            SetNeedsUpdate(false);
            return;
        }

        FieldFlags flags = ownerField.GetFlags();
        string value = ownerField.Value;
        Size3 size;
        // BuildContainer runs before the value check, so an empty value still clears the old text
        // between the markers, and the update begun there is closed by EndUpdate at the end.
        ElementGroup group = BuildContainer(out size);
        if (!string.IsNullOrEmpty(value))
        {
            string text = value;
            System.Nullable<int> maxLength = ownerField.GetMaxLength();
            // A positive maximum length cuts the text: with a limit of 5, "abcdefgh" becomes
            // "abcde", and that shorter string is written back to Value at the end.
            if (maxLength.HasValue && maxLength.Value > 0 && text.Length > maxLength.Value)
            {
                text = text.Substring(0, maxLength.Value);
            }

            bool isListBox = ownerField.ControlType() == ControlKind.ListBox;
            // List boxes are always laid out as multiline, whatever the Multiline flag says.
            bool multiline = isListBox || FlagExtensions.ContainsFlags(flags, FieldFlags.Multiline);
            if (!multiline)
            {
                // Single-line text has every TokenPattern match replaced by a fixed string;
                // multiline text is split on the same pattern further down instead.
                text = TextBreaking.TokenPattern.Replace(text, StringTable.GetString(-1060707010));
            }

            FontDescriptor2 font = GetFont();
            string maskedText = null;
            if (FlagExtensions.ContainsFlags(flags, FieldFlags.Password))
            {
                // The mask uses U+2022 when the font has that glyph, otherwise '*', one per
                // character; only single-line layout uses the mask, and multiline layout draws
                // text itself.
                maskedText = new string(font.HasCharacter(8226) ? '•' : '*', text.Length);
            }

            Padding padding = GetTextStyle().GetPadding();
            double offsetX = padding.GetLeft();
            // scale stays 1 except for unrotated single-line text, and cellWidth stays 0 unless a
            // comb layout sets it; the centering step below relies on both defaults.
            double scale = 1d;
            double availableWidth = size.GetWidth() - (padding.GetLeft() + padding.GetRight());
            double cellWidth = 0d;
            TextAlignment alignment = GetTextAlignment();
            double offsetY;
            int fitLength;
            using (TextLayout layout = new TextLayout())
            {
                GetTextStyle().ApplyTo(layout);
                string[] lines = null;
                if (multiline)
                {
                    // Multiline text wraps at the inner width, aligns inside the layout and uses
                    // spacing as line height; lines is kept because the font-size search appends
                    // it again.
                    layout.SetWrapWidth(availableWidth);
                    layout.SetAlignment(alignment);
                    layout.SetLineHeight(spacing);
                    lines = TextBreaking.TokenPattern.Split(text);
                    layout.AppendLines(lines);
                }
                else
                {
                    layout.AppendText(maskedText ?? text);
                }

                double textWidth = layout.GetWidth();
                if (multiline)
                {
                    if (isListBox)
                    {
                        ListBoxControl listBox = (ListBoxControl)ownerField;
                        int selectedIndex = listBox.GetSelectedIndex();
                        TextLayout.LineCollection layoutLines = layout.GetLines();
                        // offsetY is the inner top edge (height minus top padding) less
                        // layoutLines.GetHeightFrom(selectedIndex), so the vertical position of
                        // the list depends on the selected index.
                        offsetY = size.GetHeight() - padding.GetTop() - layoutLines.GetHeightFrom(selectedIndex);
                        ICollection<int> selected = listBox.SelectedIndices;
                        if (selected.Count > 0)
                        {
                            double highlightX = padding.GetLeft() / 2d;
                            double highlightWidth = size.GetWidth() - (padding.GetLeft() + padding.GetRight()) / 2d;
                            ColorSpecification2 highlight = ColorSpecification2.FromRgb(0.600006, 0.756866, 0.854904);
                            // Each selected index gets its own filled rectangle in a fixed
                            // highlight color, positioned with GetHeightFrom(index + 1) and sized
                            // to that line's height; the rectangles go into the group before the
                            // text is placed.
                            foreach (int index in selected)
                            {
                                List<PathSegment> segments = new List<PathSegment>(1)
                                {
                                    new PathSegment(new Point4(highlightX, offsetY + layoutLines.GetHeightFrom(index + 1)), highlightWidth, layoutLines.GetLine(index).GetHeight(), true)
                                };
                                group.Children().AddPath(segments, FillRule2.Fill).Stroke(highlight);
                            }
                        }
                    }
                    else
                    {
                        double availableHeight = size.GetHeight() - (padding.GetTop() + padding.GetBottom());
                        double textHeight = layout.GetHeight();
                        // Only unrotated multiline boxes are auto-fitted; rotated ones are only
                        // truncated, and only when DoNotScroll is set.
                        if (GetRotation() == 0d)
                        {
                            // With a positive spacing, the line height is zeroed during the
                            // font-size search so it does not count, then restored for a second
                            // search on line height.
                            bool hasSpacing = spacing > 0d;
                            if (hasSpacing)
                            {
                                layout.SetLineHeight(0d);
                                textHeight = layout.GetHeight();
                            }

                            // Binary search on font size: the step starts at the current size and
                            // halves on each pass, and the size moves up while the text fits
                            // (remaining > 0) and down while it overflows. With size 12, minStep
                            // is min(0.12, 0.1) = 0.1 and the steps run 6, 3, 1.5 … 0.09375,
                            // ending after 7 passes once the text fits. An overflow with a
                            // positive available height keeps the loop going regardless of the
                            // iteration count.
                            int iteration = 0;
                            double step = layout.GetFontSize();
                            double minStep = System.Math.Min(step / 100d, 0.1);
                            double remaining;
                            while (((remaining = availableHeight - textHeight) < 0d && availableHeight > 0d) || step > minStep && iteration < 10)
                            {
                                layout.AppendSpace();
                                step = step / 2d;
                                layout.SetFontSize(layout.GetFontSize() + System.Math.Sign(remaining) * step);
                                layout.AppendLines(lines);
                                textHeight = layout.GetHeight();
                                iteration++;
                            }

                            // Same search on line height, starting from spacing: with spacing 4,
                            // minStep is 0.04 and the steps run 2, 1, 0.5 … 0.03125, again 7
                            // passes once the text fits.
                            if (hasSpacing)
                            {
                                layout.SetLineHeight(spacing);
                                textHeight = layout.GetHeight();
                                iteration = 0;
                                step = spacing;
                                minStep = System.Math.Min(step / 100d, 0.1);
                                while (((remaining = availableHeight - textHeight) < 0d && availableHeight > 0d) || step > minStep && iteration < 10)
                                {
                                    step = step / 2d;
                                    layout.SetLineHeight(layout.GetLineHeight() + System.Math.Sign(remaining) * step);
                                    textHeight = layout.GetHeight();
                                    iteration++;
                                }
                            }

                            // Width is measured again because the fitted font size changed it.
                            textWidth = layout.GetWidth();
                        }
                        else if (FlagExtensions.ContainsFlags(flags, FieldFlags.DoNotScroll) && !layout.GetLines().TryFitWidth(availableHeight, out fitLength))
                        {
                            // TryFitWidth reports how much fits; a result of zero falls back to
                            // the length of the first line.
                            if (fitLength == 0)
                            {
                                fitLength = layout.GetLines().GetLine(0).GetLength();
                            }

                            // The cut keeps fitLength - 1 characters of the laid-out string and
                            // turns U+2028 separators back into '\r' before the text is re-split
                            // and appended line by line.
                            text = layout.ToString().Substring(0, fitLength - 1).Replace('\u2028', '\r');
                            layout.AppendSpace();
                            string[] parts = TextBreaking.TokenPattern.Split(text);
                            if (parts[0].Length > 0)
                            {
                                layout.AppendText(parts[0]);
                            }

                            // Every part after the first starts with a line break even when empty,
                            // so blank lines survive the rebuild.
                            for (int partIndex = 1; partIndex < parts.Length; partIndex++)
                            {
                                layout.AppendLineBreak();
                                if (parts[partIndex].Length > 0)
                                {
                                    layout.AppendText(parts[partIndex]);
                                }
                            }

                            textWidth = layout.GetWidth();
                            textHeight = layout.GetHeight();
                        }

                        TextLayout.LineCollection layoutLines = layout.GetLines();
                        double lastLineHeight = layoutLines.GetLine(layoutLines.GetCount() - 1).GetHeight();
                        offsetY = size.GetHeight() - padding.GetTop() - scale * (textHeight - lastLineHeight + layout.GetAscent());
                    }
                }
                else
                {
                    double availableHeight = size.GetHeight() - (padding.GetBottom() + padding.GetTop());
                    double textHeight = layout.GetHeight();
                    if (GetRotation() == 0d)
                    {
                        // Unrotated single-line text is scaled uniformly by the smaller of the two
                        // fits, and a zero measurement counts as a ratio of 1. An inner box of 100
                        // by 20 with text of 50 by 10 gives min(2, 2) = 2, so the text grows; text
                        // of 200 by 10 gives min(0.5, 2) = 0.5.
                        double widthScale = textWidth != 0d ? availableWidth / textWidth : 1d;
                        double heightScale = textHeight != 0d ? availableHeight / textHeight : 1d;
                        scale = System.Math.Min(widthScale, heightScale);
                    }
                    else if (FlagExtensions.ContainsFlags(flags, FieldFlags.DoNotScroll) && !layout.GetLines().TryFitHeight(availableWidth, out fitLength))
                    {
                        // When masked, the layout holds mask characters, so the unmasked text is
                        // cut to fitLength and the same number of mask characters is laid out
                        // again.
                        text = (maskedText != null ? text : layout.ToString()).Substring(0, fitLength);
                        layout.AppendSpace();
                        if (text.Length > 0)
                        {
                            layout.AppendText(maskedText?.Substring(0, text.Length) ?? text);
                        }

                        textWidth = layout.GetWidth();
                        textHeight = layout.GetHeight();
                    }

                    // Comb boxes split the inner width into maxLength cells, and spreadWidth is
                    // divided by scale because the whole layout is scaled when placed. Inner width
                    // 100, 10 cells and scale 2 give cellWidth 10 and spreadWidth 5, so 4 spread
                    // characters give textWidth 20, which is 40 after scaling; a full comb takes
                    // the whole width.
                    if (maxLength.HasValue && maxLength.GetValueOrDefault() > 0 && FlagExtensions.ContainsFlags(flags, FieldFlags.Comb))
                    {
                        cellWidth = availableWidth / maxLength.GetValueOrDefault();
                        double spreadWidth = cellWidth / scale;
                        int spreadCount = layout.GetLines().SpreadSpacing(spreadWidth);
                        if (spreadCount < maxLength.GetValueOrDefault())
                        {
                            textWidth = spreadCount * spreadWidth;
                        }
                        else
                        {
                            textWidth = availableWidth / scale;
                        }
                    }

                    // Vertical centering adds half of the inner height plus top padding less the
                    // scaled text height to the bottom padding. Bottom and top padding 2, inner
                    // height 16 and scaled text 10 give a gap of 8 and offsetY 6.
                    offsetY = padding.GetBottom();
                    double gap = availableHeight + padding.GetTop() - scale * textHeight;
                    if (gap != 0d)
                    {
                        offsetY += gap / 2d;
                    }
                }

                // For multiline text the slack is availableWidth times (1 - scale), which is 0
                // because scale stays 1 there, so only single-line text is shifted here; multiline
                // alignment comes from the layout itself.
                double slack = availableWidth - scale * (multiline ? availableWidth : textWidth);
                if (slack > 0d)
                {
                    if (alignment == TextAlignment.Right)
                    {
                        offsetX += slack;
                    }
                    else if (alignment == TextAlignment.Center)
                    {
                        if (cellWidth == 0d)
                        {
                            offsetX += slack / 2d;
                        }
                        else
                        {
                            // Comb centering shifts by whole cells. Slack 60 with cells of 10
                            // gives 6 cells and a shift of 30. Slack 50 gives 5 cells and, by
                            // integer division, a shift of 2 cells, or 20, which keeps characters
                            // on cell boundaries.
                            int cells = (int)(slack / cellWidth + 0.5);
                            offsetX += cells / 2 * cellWidth;
                        }
                    }
                }

                // The layout is placed with a uniform scale and a translation to (offsetX,
                // offsetY).
                group.Place(layout, new AffineTransform2(scale, 0d, 0d, scale, offsetX, offsetY));
                // With RadiosInUnison set, the laid-out text is also stored on the field as
                // rich-text XML with its default style; for an empty value, an empty layout with
                // the same text style is stored the same way below.
                if (FlagExtensions.ContainsFlags(flags, FieldFlags.RadiosInUnison))
                {
                    string style;
                    ownerField.SetRichText(RichTextXml.ToXml(layout, out style));
                    ownerField.SetDefaultStyle(style);
                }
            }

            // Value gets back any max-length cut, single-line replacement or DoNotScroll
            // truncation, and it is written only when the text actually differs.
            if (text != value)
            {
                ownerField.Value = text;
            }
        }
        else if (FlagExtensions.ContainsFlags(flags, FieldFlags.RadiosInUnison))
        {
            using (TextLayout emptyLayout = new TextLayout())
            {
                string style;
                GetTextStyle().ApplyTo(emptyLayout);
                ownerField.SetRichText(RichTextXml.ToXml(emptyLayout, out style));
                ownerField.SetDefaultStyle(style);
            }
        }

        // Closes the update begun by BeginUpdate in BuildContainer; every path past the lock check
        // reaches this line.
        group.Root.EndUpdate(false, false);
    }

    /// <summary>
    /// The angle from GetWeight is normalized, the rectangle's size is rotated by it, and an
    /// inverse rotation matrix is set on the appearance. An existing normal/default appearance is
    /// resized and searched for the tagged start marker. Otherwise a new appearance is created and
    /// its background, border and comb separators are drawn once. The old content between the
    /// markers is removed, and InsertGroup then adds the returned group at the start marker.
    /// </summary>
    private ElementGroup BuildContainer(out Size3 size)
    {
        Element6 startMarker;
        ChildGroup content;
        FormField form;
        BoundingBox3 bounds = ownerField.GetRectangle();
        int angle = AffineTransform2.NormalizeAngle(GetWeight());
        size = Size3.FromRotated(bounds.Size(), angle, 1d);
        AffineTransform2 matrix = AffineTransform2.CreateRotationInverse(angle, bounds);
        form = GetAppearance(AppearanceType.Normal, AppearanceState.Default);
        if (form == null)
        {
            ClearAppearances();
            FormField created = new FormField(Document, size);
            created.SetMatrix(matrix);
            form = created;
            SetAppearance(AppearanceType.Normal, AppearanceState.Default, created);
            content = form.FieldWidget;
            content.BeginUpdate();
            startMarker = null;
            ShapeElementBase.DrawBackground(content, size, GetBorderColor(), GetBackgroundOpacity(), false);
            ShapeElementBase.DrawBorder(content, size, GetFillColor(), GetFontSize(), GetBorderStyle(), GetDashPattern(), GetBorderOpacity(), GetBorderColor() ?? ColorConstants.DefaultColor, false);
            System.Nullable<int> maxLength = ownerField.GetMaxLength();
            if (maxLength.HasValue && FlagExtensions.ContainsFlags(ownerField.GetFlags(), FieldFlags.Comb))
            {
                DrawCombSeparators(content, size, GetFillColor(), GetFontSize(), GetBorderStyle(), GetDashPattern(), GetBorderOpacity(), GetTextStyle().GetPadding(), maxLength.GetValueOrDefault());
            }
        }
        else
        {
            form.SetRectangleValues(0d, 0d, size.GetWidth(), size.GetHeight());
            form.SetMatrix(matrix);
            content = form.FieldWidget ?? form.GetOrCreateWidget((FallbackBrush)ownerField.Resources, true);
            content.BeginUpdate();
            startMarker = null;
            // Every tagged start marker is visited and the last one found wins; the finally block
            // disposes the enumerator even if iteration throws.
            ContentElementCollection.DescendantEnumerator items = content.Children().Descendants(false).GetEnumerator();
            try
            {
                while (items.MoveNext())
                {
                    CloneResult item = items.Current;
                    if (item.Kind() == PageElementKind.Mark)
                    {
                        Element6 marker = (Element6)item;
                        if (marker.GetMarkerKind() == MarkerKind.Start && MarkTag.Equals(marker.GetInfo().GetTag()))
                        {
                            startMarker = marker;
                        }
                    }
                }
            }
            finally
            {
                items.Dispose();
            }
        }

        if (startMarker != null)
        {
            Element6 endMarker = startMarker.GetEndMarker();
            CloneResult next = startMarker.GetNext();
            // Removes the siblings after the start marker up to the end marker, or to the end of
            // the chain when no end marker comes; next is read before each removal.
            while (!ReferenceEquals(next, endMarker) && next != null)
            {
                CloneResult removed = next;
                next = removed.GetNext();
                removed.Container.Remove(removed);
            }

            // A start marker without an end marker gets one inserted through InsertMarker next to
            // the start marker.
            if (endMarker == null)
            {
                startMarker.Container.InsertMarker(startMarker, MarkerKind.End);
            }
        }
        else
        {
            // New markers are appended after whatever the content already holds, so the background
            // and border drawn at creation sit outside them and survive every later rebuild.
            startMarker = content.Children().AddMarker(MarkerKind.Start);
            startMarker.Info = new ElementInfo(MarkTag);
            content.Children().AddMarker(MarkerKind.End);
        }

        ElementGroup group = startMarker.Container.InsertGroup(startMarker);
        ShapeElementBase.FinishContent(group, size, GetContentMatrix(true));
        return group;
    }

    /// <summary>
    /// Draws cellCount - 1 vertical separators between comb cells. Nothing is drawn with fewer than
    /// 2 cells, a non-positive width, no color, or a style other than Solid or Dashed. An inner
    /// width of 100 with 4 cells gives cells of 25 and lines at 25, 50 and 75, each running from
    /// height - width down to width / 2.
    /// </summary>
    private static void DrawCombSeparators(ElementGroup group, Size3 size, System.Nullable<ColorSpecification2> color, double width, BorderStyle style, CellValue dashPattern, double opacity, Padding padding, int cellCount)
    {
        if (cellCount > 1 && width > 0d && color.HasValue)
        {
            if (style == BorderStyle.Solid || style == BorderStyle.Dashed)
            {
                double x;
                ShapePath path;
                List<PathSegment> segments;
                int index;
                double cellWidth = (size.GetWidth() - (padding.GetLeft() + padding.GetRight())) / cellCount;
                x = padding.GetLeft() + cellWidth;
                double bottom = width / 2d;
                double top = size.GetHeight() - width;
                segments = new List<PathSegment>(cellCount - 1);
                // The capacity was set to cellCount - 1, and a List<T> created with a positive
                // capacity reports exactly that value, so the loop adds one segment per separator.
                for (index = 0; index < segments.Capacity; index++)
                {
                    segments.Add(new PathSegment(new Point4(x, top), new Point4(x, bottom)));
                    x += cellWidth;
                }

                // The path gets its color, stroke width, dash pattern (for Dashed only) and
                // opacity through Background, Y, DashPattern and X.
                path = group.Children().AddPath(segments, FillRule2.Stroke);
                path.Background(color.GetValueOrDefault());
                path.Y(width);
                if (style == BorderStyle.Dashed)
                {
                    path.DashPattern(dashPattern);
                }

                path.X(opacity);
            }
        }
    }
}

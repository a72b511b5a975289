
internal sealed partial class TextBoxPainter : FormFieldAppearance
{
    internal TextBoxPainter(FormFieldBase field) : base(field)
    {
        owner = field;
    }

    static TextBoxPainter()
    {
        markerName = PdfName.Create(StringTable.GetLabel(-535431954));
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override FieldSnapshot GetOwner()
    {
        return owner;
    }

    public double GetRotation()
    {
        return GetRotationCore();
    }

    public void SetRotation(double value)
    {
        SetRotationCore(value);
    }

    public BorderStyle GetBorderStyle()
    {
        return GetBorderStyleCore();
    }

    public void SetBorderStyle(BorderStyle value)
    {
        SetBorderStyleCore(value);
    }

    public FontDescriptor2 GetFillBrush()
    {
        return GetFillBrushCore();
    }

    public void SetFillBrush(FontDescriptor2 value)
    {
        SetFillBrushCore(value);
    }

    public System.Nullable<ColorValue2> GetFillColor()
    {
        return GetFillColorCore();
    }

    public void SetFillColor(System.Nullable<ColorValue2> value)
    {
        SetFillColorCore(value);
    }

    public System.Nullable<ColorValue2> GetBorderColor()
    {
        return GetBorderColorCore();
    }

    public void SetBorderColor(System.Nullable<ColorValue2> value)
    {
        SetBorderColorCore(value);
    }

    public ColorValue2 GetTextColor()
    {
        return GetTextColorCore();
    }

    public void SetTextColor(ColorValue2 value)
    {
        SetTextColorCore(value);
    }

    public double GetIndent()
    {
        return GetIndentCore();
    }

    public void SetIndent(double value)
    {
        SetIndentCore(value);
    }

    public PackageRelationship GetTextFont()
    {
        return GetTextFontCore();
    }

    public void SetTextFont(PackageRelationship value)
    {
        SetTextFontCore(value);
    }

    public HorizontalTextAlignment GetAlignment()
    {
        return GetAlignmentCore();
    }

    public void SetAlignment(HorizontalTextAlignment value)
    {
        SetAlignmentCore(value);
    }

    public StrokeOptions LeadingDecoration
    {
        get
        {
            return leadingDecoration;
        }
        set
        {
            leadingDecoration = value;
        }
    }

    public StrokeOptions TrailingDecoration
    {
        get
        {
            return trailingDecoration;
        }
        set
        {
            trailingDecoration = value;
        }
    }

    public double GetLineSpacing()
    {
        return lineSpacing;
    }

    /// <summary>
    /// Negative spacing throws. Setting the same value again does not invalidate the appearance.
    /// </summary>
    public void SetLineSpacing(double value)
    {
        if (value < 0d)
        {
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535431961), value, StringTable.GetLabel(-535383723));
        }

        if (GetLineSpacing() != value)
        {
            Invalidate();
        }

        lineSpacing = value;
    }

    private protected override void RefreshLayout()
    {
        ClearAppearance();
        PaintContent(false);
    }

    /// <summary>
    /// Repaints the field's normal appearance from its current value. When the field's value had to
    /// be cut to fit (max length, single-line joining, or the do-not-scroll trimming below), the
    /// shortened text is written back to the field at the end, so painting can change the value.
    /// </summary>
    internal void PaintContent(bool deferred)
    {
        // A deferred request made while updates are suspended only records that a repaint is
        // pending and draws nothing.
        if (deferred && IsUpdateSuspended())
        {
            SetNeedsRepaint(false);
            return;
        }

        FieldFlag flags = owner.GetFlags();
        string originalValue = owner.Value;
        string fontName;
        NonNegativeSize size;
        ContentGroup group = CreateAppearance(out size);
        // An empty or null value draws no text; only the default font may still be resolved in the
        // branch at the end.
        if (!string.IsNullOrEmpty(originalValue))
        {
            string text = originalValue;
            System.Nullable<int> maxLength = owner.GetMaxLength();
            // A max length of zero or less means no limit. With a limit of 5, "abcdefgh" becomes
            // "abcde" and that is what gets stored back.
            if (maxLength.HasValue && maxLength.Value > 0 && text.Length > maxLength.Value)
            {
                text = text.Substring(0, maxLength.Value);
            }

            bool isListBox = owner.GetFieldType() == FormFieldType.ListBox;
            bool multiline = isListBox || FieldFlagOps.HasFlag(flags, FieldFlag.Multiline);
            // Single-line fields replace every line-break token, so a pasted multi-line value is
            // painted and stored as one line.
            if (!multiline)
            {
                text = GraphemeRules.TokenPattern.Replace(text, StringTable.GetLabel(-535622646));
            }

            PackageRelationship font = GetTextFont();
            string maskedText = null;
            // The mask has the same length as the text, one per character. It uses the bullet
            // U+2022 when the font has that glyph and '*' otherwise. Only the single-line branch
            // uses the mask; multiline text is laid out unmasked.
            if (FieldFlagOps.HasFlag(flags, FieldFlag.Password))
            {
                maskedText = new string(font.SupportsCharacter(8226) ? '•' : '*', text.Length);
            }

            ClipPath margins = GetTextContext().GetContentMargins();
            double left = margins.GetLeft();
            double scale = 1d;
            double availableWidth = size.GetWidth() - (margins.GetLeft() + margins.GetRight());
            double cellWidth = 0d;
            HorizontalTextAlignment alignment = GetAlignment();
            using (TextBlockBuilder layout = new TextBlockBuilder())
            {
                GetTextContext().ApplyTo(layout);
                string[] lines = null;
                if (multiline)
                {
                    layout.SetWidth(availableWidth);
                    layout.SetAlignment(alignment);
                    layout.SetLineSpacing(lineSpacing);
                    // The split lines are kept so the font-size search below can rebuild the
                    // layout after each Clear.
                    layout.AppendLines(lines = GraphemeRules.TokenPattern.Split(text));
                }
                else
                {
                    layout.Append(maskedText ?? text);
                }

                double textWidth = layout.GetWidth();
                double top;
                if (multiline)
                {
                    if (isListBox)
                    {
                        ListBoxField listBox = (ListBoxField)(object)owner;
                        int topIndex = listBox.GetTopIndex();
                        TextBlockBuilder.LineCollection lineInfo = layout.GetLines();
                        top = size.GetHeight() - margins.GetTop() - lineInfo.GetLineOffset(topIndex);
                        System.Collections.Generic.ICollection<int> selected = listBox.SelectedIndices;
                        if (selected.Count > 0)
                        {
                            double highlightLeft = margins.GetLeft() / 2d;
                            double highlightWidth = size.GetWidth() - (margins.GetLeft() + margins.GetRight()) / 2d;
                            ColorValue2 highlightColor = ColorValue2.FromRgb(0.600006, 0.756866, 0.854904);
                            foreach (int index in selected)
                            {
                                // Each band is placed using the offset of the next line, so it
                                // lines up with the row's lower edge in the flipped y-axis.
                                group.GetElements().AddShape(new System.Collections.Generic.List<ShapeItem>(1) { new ShapeItem(new ColorValue(highlightLeft, top + lineInfo.GetLineOffset(index + 1)), highlightWidth, lineInfo.GetLine(index).GetHeight(), true) }, PaintMode.Fill).SetFillColor(highlightColor);
                            }
                        }
                    }
                    else
                    {
                        double availableHeight = size.GetHeight() - (margins.GetTop() + margins.GetBottom());
                        double textHeight = layout.GetHeight();
                        int cutIndex;
                        // An indent of zero triggers auto-sizing. The font size is searched so
                        // that the wrapped text height fits the available height.
                        if (GetIndent() == 0d)
                        {
                            // Line spacing is set to zero during the font search so the search
                            // sees only the glyph height. The spacing is restored and searched
                            // separately afterwards.
                            bool hasLineSpacing = lineSpacing > 0d;
                            if (hasLineSpacing)
                            {
                                layout.SetLineSpacing(0d);
                                textHeight = layout.GetHeight();
                            }

                            // This is a bisection. The step halves on every pass, and the font
                            // grows while there is room and shrinks while the text overflows. For
                            // example, with a 12pt font the steps are 6, 3, 1.5 and so on, and the
                            // tolerance is min(0.12, 0.1) = 0.1. The loop stops after 10 passes or
                            // once the step reaches the tolerance, but it keeps going while the
                            // text still overflows.
                            int iterations = 0;
                            double step = layout.GetFontSize();
                            double tolerance = System.Math.Min(step / 100d, 0.1);
                            double remaining;
                            while (((remaining = availableHeight - textHeight) < 0d && availableHeight > 0d) || step > tolerance && iterations < 10)
                            {
                                // The layout is rebuilt from the saved lines because changing the
                                // font size alone would not re-wrap the text.
                                layout.Clear();
                                layout.SetFontSize(layout.GetFontSize() + System.Math.Sign(remaining) * (step = step / 2d));
                                layout.AppendLines(lines);
                                textHeight = layout.GetHeight();
                                iterations++;
                            }

                            // The same bisection is then applied to line spacing, starting from
                            // the requested spacing, at the font size just found.
                            if (hasLineSpacing)
                            {
                                layout.SetLineSpacing(lineSpacing);
                                textHeight = layout.GetHeight();
                                iterations = 0;
                                step = lineSpacing;
                                tolerance = System.Math.Min(step / 100d, 0.1);
                                while (((remaining = availableHeight - textHeight) < 0d && availableHeight > 0d) || step > tolerance && iterations < 10)
                                {
                                    layout.SetLineSpacing(layout.GetLineSpacing() + System.Math.Sign(remaining) * (step = step / 2d));
                                    textHeight = layout.GetHeight();
                                    iterations++;
                                }
                            }

                            textWidth = layout.GetWidth();
                        }
                        else if (FieldFlagOps.HasFlag(flags, FieldFlag.DoNotScroll) && !layout.GetLines().FitsHeight(availableHeight, out cutIndex))
                        {
                            if (cutIndex == 0)
                            {
                                cutIndex = layout.GetLines().GetLine(0).GetEnd();
                            }

                            // The cut ends one character early, and U+2028 line separators from
                            // the layout are turned back into '\r' so the stored value splits
                            // again the same way.
                            text = layout.ToString().Substring(0, cutIndex - 1).Replace('\u2028', '\r');
                            layout.Clear();
                            string[] parts = GraphemeRules.TokenPattern.Split(text);
                            // Empty parts still produce a line break, which keeps blank lines;
                            // only their empty text is skipped.
                            if (parts[0].Length > 0)
                            {
                                layout.Append(parts[0]);
                            }

                            for (int part = 1; part < parts.Length; part++)
                            {
                                layout.AppendLineBreak();
                                if (parts[part].Length > 0)
                                {
                                    layout.Append(parts[part]);
                                }
                            }

                            textWidth = layout.GetWidth();
                            textHeight = layout.GetHeight();
                        }

                        // The baseline of the first line goes at the top margin. The total height
                        // minus the last line's height plus the descent gives how far the first
                        // baseline sits above the block's bottom.
                        top = size.GetHeight() - margins.GetTop() - scale * (textHeight - layout.GetLines().GetLine(layout.GetLines().GetCount() - 1).GetHeight() + layout.GetDescent());
                    }
                }
                else
                {
                    double availableHeight = size.GetHeight() - (margins.GetBottom() + margins.GetTop());
                    double textHeight = layout.GetHeight();
                    int fitCount;
                    if (GetIndent() == 0d)
                    {
                        // A single line is scaled uniformly by the tighter of the width and height
                        // ratios, which can enlarge as well as shrink it. A zero dimension counts
                        // as ratio 1 so there is no division by zero. For example, 100 wide by 10
                        // high in a 50 by 20 box gives min(0.5, 2) = 0.5.
                        scale = System.Math.Min(textWidth != 0d ? availableWidth / textWidth : 1d, textHeight != 0d ? availableHeight / textHeight : 1d);
                    }
                    else if (FieldFlagOps.HasFlag(flags, FieldFlag.DoNotScroll) && !layout.GetLines().FitsWidth(availableWidth, out fitCount))
                    {
                        text = (maskedText != null ? text : layout.ToString()).Substring(0, fitCount);
                        layout.Clear();
                        if (text.Length > 0)
                        {
                            layout.Append(maskedText?.Substring(0, text.Length) ?? text);
                        }

                        textWidth = layout.GetWidth();
                        textHeight = layout.GetHeight();
                    }

                    // In a comb field, the width is split into max-length equal cells. The text
                    // width is rounded to whole cells so that the alignment below moves text by
                    // whole cells. For example, a width of 100 with a max length of 5 gives 20 per
                    // cell.
                    if (maxLength.HasValue && maxLength.GetValueOrDefault() > 0 && FieldFlagOps.HasFlag(flags, FieldFlag.Comb))
                    {
                        cellWidth = availableWidth / maxLength.GetValueOrDefault();
                        // Cell width is divided by the scale because the layout is measured before
                        // scaling.
                        double scaledCellWidth = cellWidth / scale;
                        int fittingCells = layout.GetLines().CountFitting(scaledCellWidth);
                        if (fittingCells < maxLength.GetValueOrDefault())
                        {
                            textWidth = fittingCells * scaledCellWidth;
                        }
                        else
                        {
                            textWidth = availableWidth / scale;
                        }
                    }

                    top = margins.GetBottom();
                    // Vertical centring: half of the free height (the top margin included) goes
                    // below the text.
                    double extraHeight = availableHeight + margins.GetTop() - scale * textHeight;
                    if (extraHeight != 0d)
                    {
                        top += extraHeight / 2d;
                    }
                }

                if (alignment != HorizontalTextAlignment.Left)
                {
                    // Multiline text is aligned inside the layout itself, where the width and
                    // alignment were set. Here it uses the full available width, so the slack is
                    // zero at scale 1.
                    double slack = availableWidth - scale * (multiline ? availableWidth : textWidth);
                    if (slack > 0d)
                    {
                        switch (alignment)
                        {
                            case HorizontalTextAlignment.Right:
                                left += slack;
                                break;
                            case HorizontalTextAlignment.Center:
                                if (cellWidth == 0d)
                                {
                                    left += slack / 2d;
                                }
                                else
                                {
                                    // For comb fields, centring moves by whole cells. The empty
                                    // cell count is rounded to the nearest whole number and then
                                    // halved with integer division. For example, a slack of 50
                                    // with cells of 20 gives 3 empty cells and a shift of one
                                    // cell, 20.
                                    int emptyCells = (int)(slack / cellWidth + 0.5);
                                    left += emptyCells / 2 * cellWidth;
                                }

                                break;
                        }
                    }
                }

                // Scaling is applied by the transform, not by the font size, so the layout's
                // measurements stay unscaled.
                group.DrawTextBlock(layout, new AffineTransform(scale, 0d, 0d, scale, left, top));
                // When this flag is set, the font actually resolved for the layout becomes the
                // field's default font and default font name.
                if (FieldFlagOps.HasFlag(flags, FieldFlag.RadiosInUnison))
                {
                    owner.SetDefaultFont(FontResolver.Resolve(layout, out fontName));
                    owner.SetDefaultFontName(fontName);
                }
            }

            if (text != originalValue)
            {
                owner.Value = text;
            }
        }
        else if (FieldFlagOps.HasFlag(flags, FieldFlag.RadiosInUnison))
        {
            using (TextBlockBuilder emptyLayout = new TextBlockBuilder())
            {
                GetTextContext().ApplyTo(emptyLayout);
                owner.SetDefaultFont(FontResolver.Resolve(emptyLayout, out fontName));
                owner.SetDefaultFontName(fontName);
            }
        }

        group.View.EndRebuild(false, false);
    }

    /// <summary>
    /// Returns an empty group for the text in the normal appearance page, along with the rotated
    /// size. A new page gets its background, border and comb lines drawn. A reused page keeps
    /// everything outside the marked region and only loses the old text between the marks.
    /// </summary>
    private ContentGroup CreateAppearance(out NonNegativeSize size)
    {
        MarkItem startMark;
        ElementView view;
        PdfPage page;
        BoundingRect2 bounds = owner.GetBounds();
        int rotation = AffineTransform.NormalizeAngle(GetRotationAngle());
        size = NonNegativeSize.ScaleAndRotate(bounds.Size(), rotation, 1d);
        AffineTransform transform = AffineTransform.CreateRotationBoundsInverse(rotation, bounds);
        page = GetAppearancePage(ButtonState.Normal, ValueKey.Empty);
        if (page == null)
        {
            // The old appearance is cleared before the new page is set.
            ClearAppearance();
            PdfPage newPage = new PdfPage(OwnerDocument, size);
            newPage.SetCropBox(transform);
            page = newPage;
            SetAppearancePage(ButtonState.Normal, ValueKey.Empty, newPage);
            view = page.Annotations;
            view.BeginRebuild();
            startMark = null;
            CacheEntry.DrawBackground(view, size, GetBorderColor(), GetBorderEffect(), false);
            System.Nullable<ColorValue2> fallbackColor;
            // The fallback colour is used when no border colour is set.
            CacheEntry.DrawBorder(view, size, GetFillColor(), GetRotation(), GetBorderStyle(), GetFillBrush(), GetBorderOpacity(), (fallbackColor = GetBorderColor()).HasValue ? fallbackColor.GetValueOrDefault() : DefaultColors.None, false);
            System.Nullable<int> maxLength = owner.GetMaxLength();
            if (maxLength.HasValue && FieldFlagOps.HasFlag(owner.GetFlags(), FieldFlag.Comb))
            {
                DrawCombSeparators(view, size, GetFillColor(), GetRotation(), GetBorderStyle(), GetFillBrush(), GetBorderOpacity(), GetTextContext().GetContentMargins(), maxLength.GetValueOrDefault());
            }
        }
        else
        {
            page.SetMediaBoxFromCoords(0d, 0d, size.GetWidth(), size.GetHeight());
            page.SetCropBox(transform);
            view = page.Annotations ?? page.GetOrCreateAnnotations(owner.FontSource, true);
            view.BeginRebuild();
            startMark = null;
            // All descendants are scanned for start marks whose tag equals the marker name. If
            // several match, the last one found is used.
            Document.TokenStream stream = view.GetElements().GetDescendants(false).CreateStream();
            try
            {
                while (stream.MoveNext())
                {
                    Element3 element = stream.Current;
                    if (element.GetKind() == ElementKind.Mark)
                    {
                        MarkItem mark = (MarkItem)(object)element;
                        if (mark.GetMarkKind() == 0)
                        {
                            if (markerName.Equals(mark.GetTag().Unwrap()))
                            {
                                startMark = mark;
                            }
                        }
                    }
                }
            }
            finally
            {
                stream.Dispose();
            }
        }

        if (startMark != null)
        {
            Element3 endMark = startMark.GetEndMark();
            Element3 current = startMark.GetNextSibling();
            // Everything between the start mark and its end mark is removed. Each next sibling is
            // read before the current element is removed. If the end mark is missing, the loop
            // runs to the last sibling and a new end mark is added.
            while ((object)current != endMark && current != null)
            {
                Element3 removed = current;
                current = removed.GetNextSibling();
                removed.Parent.Remove(removed);
            }

            if (endMark == null)
            {
                startMark.Parent.InsertMark(startMark, AnchorPoint.End);
            }
        }
        else
        {
            // A first paint brackets the text region with a tagged start mark and an end mark, so
            // the next paint can find it and replace it.
            startMark = view.GetElements().AddMark(AnchorPoint.Start);
            startMark.Tag = new TextWrapper(markerName);
            view.GetElements().AddMark(AnchorPoint.End);
        }

        // The group goes right after the start mark, so it sits inside the marked region, and it
        // is clipped to the content area.
        ContentGroup group = startMark.Parent.InsertGroupAfter(startMark);
        CacheEntry.ApplyClip(group, size, GetContentClip(true));
        return group;
    }

    /// <summary>
    /// Draws cellCount minus one vertical lines between comb cells. Nothing is drawn for a single
    /// cell, for a non-positive width, or when no colour is given. Only the solid and dashed styles
    /// draw.
    /// </summary>
    private static void DrawCombSeparators(ContentGroup group, NonNegativeSize size, System.Nullable<ColorValue2> color, double width, BorderStyle style, FontDescriptor2 dash, double opacity, ClipPath margins, int cellCount)
    {
        if (cellCount > 1 && width > 0d && color.HasValue)
        {
            if (style == BorderStyle.Solid || style == BorderStyle.Dashed)
            {
                double cellWidth = (size.GetWidth() - (margins.GetLeft() + margins.GetRight())) / cellCount;
                // The first line sits one cell to the right of the left margin. The lines run from
                // half the width above the bottom to one width below the top.
                double x = margins.GetLeft() + cellWidth;
                double bottom = width / 2d;
                double top = size.GetHeight() - width;
                System.Collections.Generic.List<ShapeItem> separators = new System.Collections.Generic.List<ShapeItem>(cellCount - 1);
                // The loop runs to the list's capacity, which was set to cellCount minus one.
                for (int index = 0; index < separators.Capacity; index++)
                {
                    separators.Add(new ShapeItem(new ColorValue(x, top), new ColorValue(x, bottom)));
                    x += cellWidth;
                }

                ShapeElement shape = group.GetElements().AddShape(separators, PaintMode.Stroke);
                shape.SetStrokeColor(color.GetValueOrDefault());
                shape.SetStrokeWidth(width);
                if (style == BorderStyle.Dashed)
                {
                    shape.SetDashStyle(dash);
                }

                shape.SetStrokeOpacity(opacity);
            }
        }
    }
}

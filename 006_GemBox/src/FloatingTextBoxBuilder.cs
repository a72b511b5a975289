internal sealed partial class FloatingTextBoxBuilder {
    /// <summary>
    /// Page whose content tree, annotations, transform and rectangle supply every run that is
    /// collected.
    /// </summary>
    private readonly PdfPage page;
    /// <summary>
    /// Font table shared with the caller and keyed by font name; RegisterFont adds entries and
    /// fills their embedded data, so the caller sees the additions after Build returns.
    /// </summary>
    private readonly System.Collections.Generic.IDictionary<string, GemBox.Document.FontInfo> fontInfos;
    /// <summary>
    /// Supplies the shape records that every run is handed to and that later decide whether a
    /// paragraph mark is underlined.
    /// </summary>
    private readonly FloatingObjectBuilder objectBuilder;
    /// <summary>
    /// Lines built up by PlaceRun while the runs are being collected; CreateTextBoxes turns each
    /// line into one text box.
    /// </summary>
    private readonly System.Collections.Generic.List<TextLine> lines;
    /// <summary>
    /// Cache for GetSpaceWidth, keyed by the effects object, so each distinct effects value is
    /// measured only once per builder.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<EffectCollection, double> spaceWidths;
    /// <summary>
    /// Private because each builder is single-use: Build creates it, runs Execute once and discards
    /// it, so the lines list always starts empty.
    /// </summary>
    private FloatingTextBoxBuilder(PdfPage page, GemBox.Document.Paragraph paragraph, System.Collections.Generic.IDictionary<string, GemBox.Document.FontInfo> fontInfos, FloatingObjectBuilder objectBuilder) {
        lines = new System.Collections.Generic.List<TextLine>();
        spaceWidths = new System.Collections.Generic.Dictionary<EffectCollection, double>();
        this.page = page;
        this.paragraph = paragraph;
        this.fontInfos = fontInfos;
        this.objectBuilder = objectBuilder;
    }
    private GemBox.Document.DocumentModel GetDocument() {
        return paragraph.Document;
    }
    /// <summary>
    /// Entry point: collects the positioned text of the page, groups it into lines and appends one
    /// floating text box per line to the paragraph's inlines.
    /// </summary>
    public static void Build(PdfPage page, GemBox.Document.Paragraph paragraph, System.Collections.Generic.IDictionary<string, GemBox.Document.FontInfo> fontInfos, FloatingObjectBuilder objectBuilder) {
        new FloatingTextBoxBuilder(page, paragraph, fontInfos, objectBuilder).Execute();
    }
    /// <summary>
    /// Collection must finish before any box is created, because PlaceRun can still merge a later
    /// run into an earlier line.
    /// </summary>
    private void Execute() {
        CollectTextItems();
        CreateTextBoxes();
    }
    private void CollectTextItems() {
        // ToList takes a snapshot of every ContainerItem descendant before any Prepare call runs,
        // so the loop does not walk the tree while items are being prepared.
        foreach (ContentObject item in System.Linq.Enumerable.ToList<ContentObject>(System.Linq.Enumerable.Where<ContentObject>((System.Collections.Generic.IEnumerable<ContentObject>)page.GetContent().GetRoot().GetDescendants(false), candidate => candidate is ContainerItem))) {
            ((ContainerItem)item).Prepare();
        }
        // Collection starts at the content root with the page transform, so every run's bounds end
        // up in the same page-level coordinates.
        CollectRuns(page.GetContent().GetRoot(), page.GetPageTransform());
    }
    /// <summary>
    /// Walks one container in order. Anchored shapes and form nodes recurse with their own
    /// transform. Text items pass through IsMergeable before they are added. Every item with an
    /// opaque fill is then appended to occluders, so each item is tested only against the opaque
    /// items enumerated before it in this container. Each recursive call starts a new occluder
    /// list.
    /// </summary>
    private void CollectRuns(ContentContainer container, Matrix transform) {
        System.Collections.Generic.List<Element7> occluders = new System.Collections.Generic.List<Element7>();
        ContentObject item;
        Element7 element;
        AnchoredShape shape;
        ContainerItem textItem;
        FormNode form;
        using (ContentContainer.ContentEnumerator enumerator = container.GetItemEnumerator()) {
            while (enumerator.MoveNext()) {
                item = enumerator.Current;
                shape = item as AnchoredShape;
                if (shape != null) {
                    // A nested shape is entered only when FloatingObjectBuilder.CanPlaceFrame
                    // accepts it against the occluders gathered so far and the page rectangle; if
                    // it refuses, none of its text is collected.
                    if (FloatingObjectBuilder.CanPlaceFrame(shape, transform, occluders, page.GetRectangle(), null)) {
                        ShapeGeometry3.InvokeWithTransform(shape, transform, new System.Action<ContentContainer, Matrix>(CollectRuns));
                    }
                } else {
                    textItem = item as ContainerItem;
                    if (textItem != null) {
                        if (IsMergeable(textItem, transform, occluders, page.GetRectangle())) {
                            AddTextItem(textItem, transform);
                        }
                    } else {
                        form = item as FormNode;
                        if (form != null && FloatingObjectBuilder.CanPlaceFrame(form, transform, occluders, page.GetRectangle(), null)) {
                            ShapeGeometry3.InvokeForNode(form, transform, new System.Action<ContentContainer, Matrix>(CollectRuns));
                        }
                    }
                }
                // This check runs for every item, including shapes and text that were just
                // skipped, so an opaque item hides later items even when it produced no text
                // itself.
                element = item as Element7;
                if (element != null && element.GetGraphicsState().GetFillStyle().IsOpaque()) {
                    occluders.Add(element);
                }
            }
        }
    }
    /// <summary>
    /// Builds a PositionedRun whose left and right come from the transformed glyph quad, whose
    /// bottom is the transformed origin Y and whose top is that Y plus the computed ascent. It is
    /// placed into a line and then handed to the shape records.
    /// </summary>
    private void AddTextItem(ContainerItem item, Matrix transform) {
        // Text whose text state is not visible is dropped before any geometry is computed.
        if (!item.GetGraphicsState().GetTextState().IsVisible()) {
            return;
        }
        Point2D origin = item.GetOrigin();
        origin = transform.Transform(origin);
        Quad quad = item.GetBounds();
        transform.Transform(ref quad);
        PositionedRun run;
        double fontSize;
        // ComputeAscent also returns the adjusted font size through its out argument, and that
        // value is stored in the run. Example: origin Y 700 and ascent 9 give a vertical span from
        // 700 to 709.
        run = new PositionedRun(item, BoundingBox2.FromEdges(quad.MinX(), origin.Y(), quad.MaxX(), origin.Y() + ComputeAscent(item, transform, out fontSize)), FindHyperlink(quad, transform), fontSize);
        PlaceRun(run);
        RegisterRun(run);
    }
    /// <summary>
    /// Returns the hyperlink of the first link annotation whose transformed rectangle is near the
    /// run bounds. The search stops at that annotation even if it holds no HyperlinkField, and
    /// returns null in that case too.
    /// </summary>
    private HyperlinkField FindHyperlink(Quad bounds, Matrix transform) {
        foreach (LinkAnnotation annotation in System.Linq.Enumerable.Where<Annotation>((System.Collections.Generic.IEnumerable<Annotation>)page.GetAnnotations(), candidate => candidate is LinkAnnotation)) {
            DoubleRect rect = (DoubleRect)annotation.GetRect();
            transform.Transform(ref rect);
            if (ShapeGeometry3.IsNearBounds(rect, bounds)) {
                return (HyperlinkField)System.Linq.Enumerable.FirstOrDefault<PdfObjectWrapper>((System.Collections.Generic.IEnumerable<PdfObjectWrapper>)annotation.GetBorder(), action => action is HyperlinkField);
            }
        }
        return null;
    }
    /// <summary>
    /// Text can be merged only if it is fully contained against the occluders and the page, has a
    /// paint alpha of exactly 1, has no active blend state, has zero translation both in its local
    /// transform and in the combined transform, and contains no glyph run whose text equals the
    /// resource string. Any single failure rejects the item.
    /// </summary>
    public static bool IsMergeable(ContainerItem item, Matrix transform, System.Collections.Generic.IEnumerable<Element7> occluders, PageDimensions pageSize) {
        if (!ShapeGeometry3.IsFullyContained(item, occluders, transform, pageSize, true)) {
            return false;
        }
        if (item.GetGraphicsState().GetPaint().GetAlpha() != 1d) {
            return false;
        }
        if (item.GetGraphicsState().GetBlendState().IsActive()) {
            return false;
        }
        // The text matrix is combined into the transform before the translation check below, so
        // that check covers the combined matrix.
        transform.Multiply(in item.TextMatrix);
        if (!ShapeGeometry3.HasZeroTranslation(item.GetLocalTransform()) || !ShapeGeometry3.HasZeroTranslation(transform)) {
            return false;
        }
        using (TextGlyphCollection.RunEnumerator runs = item.GetGlyphs().GetEnumerator()) {
            while (runs.MoveNext()) {
                if (runs.Current.Text == ResourceStrings.GetString(-1865222839)) {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Finds the ascent in page units and the effective font size. It tries, in order: line metrics
    /// from the embedded font file, then line metrics from a matched system face, then the Type3
    /// font box or ascent, and finally the descriptor box top or ascent divided by 1000. The result
    /// is multiplied by the adjusted font size.
    /// </summary>
    private static double ComputeAscent(ContainerItem item, Matrix transform, out double fontSize) {
        FontInfo3 metrics = null;
        FontObject font;
        double ascent;
        Type3Font type3Font;
        ElementLink fontFile;
        FontDescriptor5 descriptor;
        LocalizedNamedItem face;
        FontDescriptor5 fontDescriptor;
        TextState textState = item.GetGraphicsState().GetTextState();
        font = textState.GetFont(out fontSize);
        // With no font or a zero size the ascent is 0 and fontSize keeps the raw value from the
        // text state, so the run gets a zero-height box.
        if (font == null || fontSize == 0d) {
            return 0d;
        }
        TargetSet target;
        Matrix fontMatrix = item.GetFontMatrix();
        transform.Multiply(in fontMatrix);
        BoundingBox2 box;
        double scaleX, scaleY;
        transform.GetScale(out scaleX, out scaleY);
        if (scaleX != 0d && scaleY != 0d) {
            // Corrects the size for unequal axis scaling. Example: scaleX 2, scaleY 1 and size 12
            // give 12 × 1/2 = 6. A zero scale on either axis leaves the size unchanged, which
            // avoids dividing by zero.
            fontSize *= scaleY / scaleX;
        }
        target = font.GetEncoding() as TargetSet;
        if (target != null) {
            fontFile = target.GetFontFile();
            // Line metrics are read only when the head, OS/2 and hhea tables are all present.
            // Metrics whose first value is zero or less are discarded so that the next source is
            // tried.
            if (fontFile.HasTable(TableTag.head) && fontFile.HasTable(TableTag.OS2) && fontFile.HasTable(TableTag.hhea)) {
                metrics = fontFile.GetLineMetrics();
                if (metrics.GetMinX() <= 0) {
                    metrics = null;
                }
            }
        }
        if (metrics == null) {
            face = FaceUtilities.FindFace(textState.FontEffects.GetDescriptor());
            if ((object)face.GetInfo() != (object)ObjectFactory.GetEmpty() && !face.IsValid()) {
                metrics = ((CmapTable)face).GetLineMetrics();
                if (metrics.GetMinX() <= 0) {
                    metrics = null;
                }
            }
        }
        if (metrics != null) {
            // Metrics have been kept only when the value is positive. Example: 0.8 × (1000 / 1000)
            // × 12 = 9.6.
            return metrics.GetMinX() * (metrics.GetInterval() / 1000d) * fontSize;
        }
        type3Font = font as Type3Font;
        double value;
        System.Nullable<double> optionalValue;
        if (type3Font != null) {
            descriptor = font.GetFontDescriptor();
            // The Type3 box comes from the descriptor when one exists, otherwise from the font
            // itself. It is mapped through the font matrix, so no division by 1000 is applied on
            // this path.
            box = descriptor?.FontBoundingBox ?? type3Font.GetFontBox();
            if (box != null) {
                DoubleRect rect = (DoubleRect)box;
                fontMatrix = type3Font.GetFontMatrix();
                fontMatrix.Transform(ref rect);
                ascent = rect.GetBottom();
            } else {
                optionalValue = descriptor?.GetAscent();
                if (optionalValue.HasValue) {
                    value = optionalValue.GetValueOrDefault();
                    fontMatrix = type3Font.GetFontMatrix();
                    ascent = fontMatrix.Transform(new Point2D(0d, value)).Y();
                } else {
                    ascent = 0d;
                }
            }
        } else {
            // For other fonts the descriptor box top takes priority over the descriptor ascent.
            // Both are in units of 1/1000 of the font size. Example: top 750 at size 10 gives 0.75
            // × 10 = 7.5.
            ascent = 0d;
            fontDescriptor = font.GetFontDescriptor();
            if (fontDescriptor != null) {
                BoundingBox2 fontBox = fontDescriptor.FontBoundingBox;
                if (fontBox == null) {
                    optionalValue = fontDescriptor.GetAscent();
                } else {
                    optionalValue = new System.Nullable<double>(fontBox.GetTop());
                }
                if (optionalValue.HasValue) {
                    value = optionalValue.GetValueOrDefault();
                    ascent = value / 1000d;
                }
            }
        }
        return ascent * fontSize;
    }
    /// <summary>
    /// Order matters: first any existing group on any line that the run continues, then the first
    /// line it can join as a new group, and only otherwise a new line. As a result a run can join a
    /// line created earlier, even one that is not the last line.
    /// </summary>
    private void PlaceRun(PositionedRun run) {
        foreach (TextLine line in lines) {
            foreach (RunGroup group in line.GetRunGroups()) {
                if (group.IsNear(run)) {
                    group.InsertSorted(run);
                    return;
                }
            }
        }
        foreach (TextLine line in lines) {
            if (line.CanAppend(run)) {
                line.AddRun(run);
                return;
            }
        }
        lines.Add(new TextLine(run));
    }
    /// <summary>
    /// Every shape record receives the run. ApplyParagraphMarkFormat later uses ContainsRun to find
    /// the record that owns a run.
    /// </summary>
    private void RegisterRun(PositionedRun run) {
        foreach (ShapeRecord record in objectBuilder.GetShapeRecords()) {
            record.AddRun(run);
        }
    }
    /// <summary>
    /// One text box per line, added to the paragraph's inlines in the order the lines were created.
    /// </summary>
    private void CreateTextBoxes() {
        foreach (TextLine line in lines) {
            GemBox.Document.TextBox textBox = CreateTextBox(line);
            FillTextBox(textBox, line);
            paragraph.Inlines.Add(textBox);
        }
    }
    /// <summary>
    /// Positions a box at the line's scaled left and top, measured from the page. It has zero
    /// height, square wrapping, no internal margin, no fill and no outline.
    /// </summary>
    private GemBox.Document.TextBox CreateTextBox(TextLine line) {
        BoundingBox2 bounds = line.ComputeBounds();
        double width = ShapeGeometry3.ScaleByFactor(bounds.GetRight() - bounds.GetLeft(), page);
        // 20 points of slack are added, and lines with placeholder-encoded fonts are widened by a
        // further 20%. Example: scaled width 100 becomes 120, then 144.
        width += 20d;
        if (line.ContainsPlaceholder()) {
            width *= 1.2;
        }
        double left = ShapeGeometry3.ScaleByFactor(bounds.GetLeft(), page);
        double top = ShapeGeometry3.ScaleByFactor(ShapeGeometry3.ComputeGap(bounds.GetTop(), page), page);
        GemBox.Document.DocumentModel document = GetDocument();
        GemBox.Document.FloatingLayout layout = new GemBox.Document.FloatingLayout(new GemBox.Document.HorizontalPosition(left, GemBox.Document.LengthUnit.Point, GemBox.Document.HorizontalPositionAnchor.Page), new GemBox.Document.VerticalPosition(top, GemBox.Document.LengthUnit.Point, GemBox.Document.VerticalPositionAnchor.Page), new GemBox.Document.Size(width, 0d)){WrappingStyle = GemBox.Document.TextWrappingStyle.Square};
        layout.SetLocked(false);
        FloatingTableProperties properties = new FloatingTableProperties();
        properties.SetVerticalOffset((int)GemBox.Document.LengthUnitConverter.Convert(width, GemBox.Document.LengthUnit.Point, GemBox.Document.LengthUnit.Twip));
        properties.SetHorizontalOffset(0);
        properties.SetLeftDistance((int)GemBox.Document.LengthUnitConverter.Convert(left, GemBox.Document.LengthUnit.Point, GemBox.Document.LengthUnit.Twip));
        properties.SetRightDistance((int)GemBox.Document.LengthUnitConverter.Convert(top, GemBox.Document.LengthUnit.Point, GemBox.Document.LengthUnit.Twip));
        GemBox.Document.TextBox textBox = new GemBox.Document.TextBox(document, (GemBox.Document.Layout)layout, properties, System.Array.Empty<GemBox.Document.Block>());
        textBox.SetAutoCreated(true);
        textBox.TextBoxFormat.InternalMargin = new GemBox.Document.Padding(0d, 0d);
        textBox.TextBoxFormat.SetWrapText(true);
        textBox.Fill.SetEmpty();
        textBox.SetOutline(null);
        return textBox;
    }
    /// <summary>
    /// One paragraph per run group. Each group except the first receives its predecessor, so
    /// CreateParagraph can derive the vertical spacing from the gap between them.
    /// </summary>
    private void FillTextBox(GemBox.Document.TextBox textBox, TextLine line) {
        BoundingBox2 lineBounds = line.ComputeBounds();
        for (int index = 0; index < line.GetRunGroups().Count; index++) {
            textBox.Blocks.Add(CreateParagraph(line.GetRunGroups()[index], index > 0 ? line.GetRunGroups()[index - 1] : null, lineBounds));
        }
    }
    /// <summary>
    /// Builds a paragraph with exact line spacing and indentation taken from the BidiLayoutMap. Its
    /// inlines come from the runs in map order, and consecutive runs that share one hyperlink
    /// object are wrapped together in a single Hyperlink.
    /// </summary>
    private GemBox.Document.Paragraph CreateParagraph(RunGroup group, RunGroup previous, BoundingBox2 lineBounds) {
        GemBox.Document.Paragraph result;
        BidiLayoutMap layoutMap = new BidiLayoutMap(page, group.GetRuns());
        result = new GemBox.Document.Paragraph(GetDocument());
        result.ParagraphFormat.LineSpacingRule = GemBox.Document.LineSpacingRule.Exactly;
        // The first group keeps exact spacing of 0; only later groups receive a real spacing
        // computed from the previous group.
        result.ParagraphFormat.LineSpacing = 0d;
        result.ParagraphFormat.SpaceAfter = 0d;
        layoutMap.ApplyIndent(result, group.ComputeBounds(), lineBounds);
        int index;
        double spaceBefore;
        PositionedRun run;
        System.Collections.Generic.List<GemBox.Document.Inline> inlines;
        PositionedRun lastRun, nextRun;
        double reserve;
        if (previous != null) {
            // The gap from the previous group's bottom to this group's top is scaled and clamped
            // at 0, and up to 3 points are held back from it. Example: a gap of 10 gives a reserve
            // of 3 and SpaceBefore 7. The line spacing then becomes (previous bottom − this bottom
            // − 7) after scaling, also clamped at 0.
            spaceBefore = System.Math.Max(0d, ShapeGeometry3.ScaleByFactor(previous.ComputeBounds().GetBottom() - group.ComputeBounds().GetTop(), page));
            reserve = System.Math.Min(3d, spaceBefore);
            spaceBefore -= reserve;
            result.ParagraphFormat.SpaceBefore = spaceBefore;
            result.ParagraphFormat.LineSpacingRule = GemBox.Document.LineSpacingRule.Exactly;
            result.ParagraphFormat.LineSpacing = System.Math.Max(0d, ShapeGeometry3.ScaleByFactor(previous.ComputeBounds().GetBottom() - group.ComputeBounds().GetBottom() - spaceBefore, page));
        }
        lastRun = group.GetRuns()[group.GetRuns().Count - 1];
        ElementLink fontFile;
        // TryGetFont returns true only for a symbol font file. In that case the paragraph mark
        // keeps its default format; otherwise it copies the last run's format.
        if (!lastRun.TryGetFont(out fontFile)) {
            ApplyParagraphMarkFormat(lastRun, result.CharacterFormatForParagraphMark);
        }
        inlines = new System.Collections.Generic.List<GemBox.Document.Inline>();
        for (index = 0; index < layoutMap.GetRunCount(); index++) {
            run = layoutMap.GetRun(index);
            nextRun = index < layoutMap.GetRunCount() - 1 ? layoutMap.GetRun(index + 1) : null;
            // The inlines are added before the hyperlink check, so runs that share a link keep
            // accumulating in the same list until the link changes.
            inlines.AddRange(CreateInlines(run, layoutMap));
            if (run.Hyperlink != null) {
                // Hyperlinks are compared by reference. Two equal-looking but distinct link
                // objects produce separate Hyperlink elements.
                if ((object)run.Hyperlink == (object)nextRun?.Hyperlink) {
                    continue;
                }
            }
            if (run.Hyperlink == null) {
                CollectionHelper.AddRange<GemBox.Document.Inline>(result.Inlines, inlines);
            } else {
                result.Inlines.Add(new GemBox.Document.Hyperlink(GetDocument(), run.Hyperlink.GetAddress(), (System.Collections.Generic.IEnumerable<GemBox.Document.Inline>)inlines));
            }
            // A new list is needed because the previous list may now belong to a Hyperlink.
            inlines = new System.Collections.Generic.List<GemBox.Document.Inline>();
        }
        return result;
    }
    /// <summary>
    /// Returns a lazy iterator. Nothing is produced until the caller enumerates it, which AddRange
    /// in CreateParagraph does at once.
    /// </summary>
    private System.Collections.Generic.IEnumerable<GemBox.Document.Inline> CreateInlines(PositionedRun run, BidiLayoutMap layoutMap) {
        return new InlineIterator(-2){Owner = this, RunParameter = run, MapParameter = layoutMap};
    }
    /// <summary>
    /// Derives the font name, size, bold, italic and colour from the run's text state. A run that
    /// belongs to a shape record is also underlined, and when that record's owner uses a different
    /// paint object, the colour comes from the owner.
    /// </summary>
    private void ApplyParagraphMarkFormat(PositionedRun run, GemBox.Document.CharacterFormat format) {
        string fontName;
        ContainerItem item;
        FontObject font;
        bool bold, italic;
        FontDescriptor3 descriptor;
        fontName = null;
        bold = false;
        italic = false;
        TargetSet target;
        ShapeRecord record;
        CmapTable table;
        EffectCollection effects;
        double fontSize = run.GetFontSize();
        item = run.GetShape();
        effects = item.GetGraphicsState().GetTextState().FontEffects;
        if (effects != null) {
            descriptor = effects.GetDescriptor();
            table = FaceUtilities.FindFace(descriptor) as CmapTable;
            // The family name comes from the matched face's name table when there is one,
            // otherwise from the descriptor's font name.
            fontName = table != null && table.GetNameTable() != null ? table.GetNameTable().GetFamilyName() : descriptor.GetFontName().ToDisplayString();
            if (descriptor.GetWeight() == FontSlant.Italic || descriptor.GetWeight() == FontSlant.Oblique) {
                italic = true;
            }
            // A numeric value of 700 or more marks the text bold.
            bold = (int)descriptor.GetStyle() >= 700;
        }
        ColorValue4 color;
        double red, green, blue;
        string parsedName;
        bool parsedItalic, parsedBold;
        FontFamilyQuery query;
        double stateFontSize;
        font = item.GetGraphicsState().GetTextState().GetFont(out stateFontSize);
        target = font.GetEncoding() as TargetSet;
        if (target != null) {
            // Symbol fonts receive a resource suffix on their name before they are registered, so
            // they get their own font table entry.
            if (fontName != null && IsSymbolFont(target.GetFontFile(), font)) {
                fontName += ResourceStrings.GetString(-1864896277);
            }
            RegisterFont(target, fontName, bold, italic, font.GetFontDescriptor(), font);
        } else if (font is StandardFont) {
            query = font.GetFamilyQuery();
            if (StandardFontNames.TryParse(query.GetName(), out parsedName, out parsedItalic, out parsedBold)) {
                fontName = parsedName;
                bold = parsedBold;
                italic = parsedItalic;
            }
        }
        // Bold from the font reference and italic from a skewed text matrix are only ever added on
        // top of the earlier results; they never clear them.
        if (item.FontRef.IsBold()) {
            bold = true;
        }
        if (item.TextMatrix.IsSkewed()) {
            italic = true;
        }
        format.FontName = fontName;
        format.Size = fontSize;
        format.Italic = italic;
        format.Bold = bold;
        color = item.GetGraphicsState().GetPaint().GetColor();
        if (color.TryGetRgb(out red, out green, out blue)) {
            // Colour components are scaled to bytes and truncated. Example: red 0.5 gives 127.5,
            // which becomes 127.
            format.FontColor = new GemBox.Document.Color((byte)(red * 255d), (byte)(green * 255d), (byte)(blue * 255d));
        }
        record = System.Linq.Enumerable.FirstOrDefault<ShapeRecord>((System.Collections.Generic.IEnumerable<ShapeRecord>)objectBuilder.GetShapeRecords(), candidate => candidate.ContainsRun(run));
        if (record != null) {
            format.UnderlineStyle = GemBox.Document.UnderlineType.Single;
            if ((object)item.GetGraphicsState().GetPaint() != (object)record.GetOwner().GetGraphicsState().GetPaint()) {
                color = record.GetOwner().GetGraphicsState().GetPaint().GetColor();
                if (color.TryGetRgb(out red, out green, out blue)) {
                    format.FontColor = new GemBox.Document.Color((byte)(red * 255d), (byte)(green * 255d), (byte)(blue * 255d));
                }
            }
        }
    }
    /// <summary>
    /// Adds the font name to the shared table if it is absent, then fills exactly one embedded-data
    /// slot chosen by style: bold-italic, bold, italic or regular. A null name registers nothing.
    /// </summary>
    private void RegisterFont(TargetSet target, string name, bool bold, bool italic, ISettingsSource settings, FontObject font) {
        if (name == null) {
            return;
        }
        bool existing = true;
        GemBox.Document.FontInfo info;
        if (!fontInfos.TryGetValue(name, out info)) {
            GemBox.Document.FontInfo created = new GemBox.Document.FontInfo();
            created.SetName(name);
            info = created;
            InitializeFontInfo(info, target.GetFontFile(), font);
            fontInfos.Add(name, info);
            existing = false;
        }
        // A non-short-circuit & is used, but both operands are plain bools, so the result is the
        // same as &&.
        if (bold & italic) {
            EnsureEmbedded(target, settings, ref info.EmbedBoldItalic, font);
            return;
        }
        if (bold) {
            EnsureEmbedded(target, settings, ref info.EmbedBold, font);
            return;
        }
        if (italic) {
            EnsureEmbedded(target, settings, ref info.EmbedItalic, font);
            return;
        }
        // A new entry was already initialised above. An existing entry is initialised again only
        // on the regular path, from the current font file.
        if (existing) {
            InitializeFontInfo(info, target.GetFontFile(), font);
        }
        EnsureEmbedded(target, settings, ref info.EmbedRegular, font);
    }
    /// <summary>
    /// Copies descriptive data from the font file into the FontInfo: alternate names, panose,
    /// character set, family, whether the font is not TrueType, and signature. Symbol fonts get
    /// character set 2 instead of the file's own value.
    /// </summary>
    private static void InitializeFontInfo(GemBox.Document.FontInfo info, ElementLink fontFile, FontObject font) {
        FontMetricsData2 data = fontFile.GetMetricsData();
        info.AltNames = JoinAlternateNames(info.Name, fontFile.GetLocalizedNames(FontNameId.Win32FamilyName));
        info.Panose = data.GetPanose();
        int charSet;
        if (!IsSymbolFont(fontFile, font)) {
            charSet = fontFile.GetCharSet();
        } else {
            charSet = 2;
        }
        info.CharSet = charSet.ToString(ResourceStrings.GetString(-1865277251), System.Globalization.CultureInfo.InvariantCulture);
        info.Family = data.GetFamily();
        info.NotTrueType = !(fontFile.GetFormat() == FontFormat.TrueType);
        info.Signature = data.GetSignature();
    }
    /// <summary>
    /// Joins every localized family name that differs from the given name, each followed by the
    /// resource separator. It returns an empty string when all names match and null when there are
    /// no localized names.
    /// </summary>
    private static string JoinAlternateNames(string name, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> localizedNames) {
        if (localizedNames != null) {
            System.Text.StringBuilder builder = StringBuilderPool.Acquire(16);
            foreach (System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string> entry in localizedNames) {
                if (entry.Value != name) {
                    builder.Append(entry.Value).Append(ResourceStrings.GetString(-1865244128));
                }
            }
            if (builder.Length > 0) {
                // Removes the last two characters, which follow the final appended name.
                builder.Length -= 2;
            }
            return StringBuilderPool.ToStringAndRelease(builder);
        }
        return null;
    }
    /// <summary>
    /// Embeds only when the referenced slot is still null, so each style of a font is embedded at
    /// most once across all runs that share the name. The data is built from the subset given by
    /// GetSubsetGlyphs.
    /// </summary>
    private static void EnsureEmbedded(TargetSet target, ISettingsSource settings, ref byte[] data, FontObject font) {
        if (data == null) {
            data = target.GetFontFile().CreateEmbeddedData(settings, FontFamily.Kern, GetSubsetGlyphs(target.GetFontFile(), font));
        }
    }
    /// <summary>
    /// A symbolic font file counts as a symbol font only when the font object has no font
    /// dictionary or is not loaded.
    /// </summary>
    private static bool IsSymbolFont(ElementLink fontFile, FontObject font) {
        return fontFile.IsSymbolic() && (font.GetFontDictionary() == null || !font.IsLoaded());
    }
    /// <summary>
    /// Measures sample + middle string + sample, then adds a break and sample + sample, and takes
    /// the difference between the two widths. The result is cached per effects object; null effects
    /// give 0.
    /// </summary>
    private double GetSpaceWidth(EffectCollection effects) {
        if (effects == null) {
            return 0d;
        }
        double width;
        if (spaceWidths.TryGetValue(effects, out width)) {
            return width;
        }
        using (TextLayout layout = new TextLayout()) {
            layout.SetSize(effects);
            string sample = ResourceStrings.GetString(-1864896291);
            layout.AddText(sample).AddText(ResourceStrings.GetString(-1865220374)).AddText(sample);
            double withSpace = layout.GetWidth();
            layout.AddBreak();
            layout.AddText(sample).AddText(sample);
            width = withSpace - layout.GetWidth();
            spaceWidths[effects] = width;
            return width;
        }
    }
    /// <summary>
    /// Builds text from each glyph's code and ORs mask into every character. Example: mask 0xF000
    /// with code 0x41 gives 0xF041. Loaded fonts use the first code byte directly. Otherwise the
    /// ToUnicode map is used: a single byte maps straight, two bytes with a leading zero use the
    /// second byte, and anything longer is appended as code points. Codes without a mapping are
    /// dropped.
    /// </summary>
    private static string DecodeText(ContainerItem item, ushort mask) {
        System.Text.StringBuilder builder = StringBuilderPool.Acquire(16);
        FontObject font = item.FontRef.GetResource().GetFont();
        bool loaded = font.IsLoaded();
        CmapSubtable cmap = null;
        if (!loaded) {
            cmap = ((SimpleFont)font).GetToUnicodeMap();
        }
        using (TextGlyphCollection.RunEnumerator runs = item.GetGlyphs().GetEnumerator()) {
            while (runs.MoveNext()) {
                ByteSlice code = runs.Current.GetPosition();
                if (loaded) {
                    builder.Append((char)(mask | code[0]));
                } else {
                    ByteSlice unicode;
                    if (cmap.TryMap(in code, out unicode)) {
                        if (unicode.GetLength() == 1) {
                            builder.Append((char)(mask | unicode[0]));
                        } else if (unicode.GetLength() == 2 && unicode[0] == 0) {
                            builder.Append((char)(mask | unicode[1]));
                        } else {
                            TextHelper.AppendCodePoints(builder, unicode);
                        }
                    }
                }
            }
        }
        return StringBuilderPool.ToStringAndRelease(builder);
    }
    /// <summary>
    /// Read-only pairing of one text item with its page-space bounds, hyperlink and adjusted font
    /// size, which the grouping and formatting code reads.
    /// </summary>
    internal sealed class PositionedRun {
        private readonly ContainerItem shape;
        private readonly BoundingBox2 bounds;
        private readonly HyperlinkField hyperlink;
        private readonly double fontSize;
        public PositionedRun(ContainerItem shape, BoundingBox2 bounds, HyperlinkField hyperlink, double fontSize) {
            this.shape = shape;
            this.bounds = bounds;
            this.hyperlink = hyperlink;
            this.fontSize = fontSize;
        }
        public ContainerItem GetShape() {
            return shape;
        }
        public BoundingBox2 GetBounds() {
            return bounds;
        }
        public HyperlinkField Hyperlink {
            get {
                return hyperlink;
            }
        }
        public double GetFontSize() {
            return fontSize;
        }
        /// <summary>
        /// True when every glyph run contains only whitespace, including runs with empty text.
        /// Blank runs are ignored when RunGroup picks its vertical edges.
        /// </summary>
        public bool IsBlank() {
            return System.Linq.Enumerable.All<TextLayoutRun>((System.Collections.Generic.IEnumerable<TextLayoutRun>)GetShape().GetGlyphs(), glyphRun => System.Linq.Enumerable.All<char>((System.Collections.Generic.IEnumerable<char>)glyphRun.Text, char.IsWhiteSpace));
        }
        /// <summary>
        /// The return value reports whether the font is a symbol font, not whether a font was
        /// found. fontFile is set whenever the encoding is a TargetSet, even when the result is
        /// false.
        /// </summary>
        public bool TryGetFont(out ElementLink fontFile) {
            FontObject font = GetShape().FontRef.GetResource().GetFont();
            TargetSet target = font.GetEncoding() as TargetSet;
            if (target != null) {
                fontFile = target.GetFontFile();
                return FloatingTextBoxBuilder.IsSymbolFont(fontFile, font);
            }
            fontFile = null;
            return false;
        }
        public override string ToString() {
            return GetShape().ToString();
        }
    }
    /// <summary>
    /// A line always holds at least one group, because the constructor adds the first one.
    /// ComputeBounds relies on this when it indexes the first and last groups.
    /// </summary>
    private sealed class TextLine {
        private System.Collections.Generic.List<RunGroup> runGroups = new System.Collections.Generic.List<RunGroup>();
        public TextLine(PositionedRun run) {
            GetRunGroups().Add(new RunGroup(run));
        }
        public System.Collections.Generic.List<RunGroup> GetRunGroups() {
            return runGroups;
        }
        public void SetRunGroups(System.Collections.Generic.List<RunGroup> groups) {
            runGroups = groups;
        }
        /// <summary>
        /// Left and right are the extremes over all groups. The top comes from the first group and
        /// the bottom from the last group.
        /// </summary>
        public BoundingBox2 ComputeBounds() {
            BoundingBox2 first = GetRunGroups()[0].ComputeBounds();
            BoundingBox2 last = GetRunGroups()[GetRunGroups().Count - 1].ComputeBounds();
            double left = System.Linq.Enumerable.Min<RunGroup>((System.Collections.Generic.IEnumerable<RunGroup>)GetRunGroups(), group => group.ComputeBounds().GetLeft());
            double right = System.Linq.Enumerable.Max<RunGroup>((System.Collections.Generic.IEnumerable<RunGroup>)GetRunGroups(), group => group.ComputeBounds().GetRight());
            return BoundingBox2.FromEdges(left, last.GetBottom(), right, first.GetTop());
        }
        /// <summary>
        /// A run may start a new group in this line only if its top lies below the line's bottom
        /// edge value by less than half the last group's height, and its horizontal span stays
        /// within 50 of the line edges. Example: bottom 100 and group height 12 allow a top between
        /// 94 and 100.
        /// </summary>
        public bool CanAppend(PositionedRun run) {
            RunGroup lastGroup = GetRunGroups()[GetRunGroups().Count - 1];
            BoundingBox2 bounds = ComputeBounds();
            return run.GetBounds().GetTop() < bounds.GetBottom() && bounds.GetBottom() - run.GetBounds().GetTop() < lastGroup.ComputeBounds().GetHeight() * 0.5 && run.GetBounds().GetLeft() > bounds.GetLeft() - 50d && run.GetBounds().GetRight() < bounds.GetRight() + 50d;
        }
        /// <summary>
        /// Same rule as the first pass of PlaceRun, but limited to this line: join a nearby group,
        /// otherwise start a new group at the end.
        /// </summary>
        public void AddRun(PositionedRun run) {
            foreach (RunGroup group in GetRunGroups()) {
                if (group.IsNear(run)) {
                    group.InsertSorted(run);
                    return;
                }
            }
            GetRunGroups().Add(new RunGroup(run));
        }
        /// <summary>
        /// True when any run's font encoding is a StreamDocumentLoader or a FontDefinitionReader.
        /// CreateTextBox then widens the box by 20%.
        /// </summary>
        public bool ContainsPlaceholder() {
            double fontSize;
            StreamSourceBase source;
            foreach (PositionedRun run in System.Linq.Enumerable.SelectMany<RunGroup, PositionedRun>((System.Collections.Generic.IEnumerable<RunGroup>)GetRunGroups(), group => group.GetRuns())) {
                source = run.GetShape().GetGraphicsState().GetTextState().GetFont(out fontSize).GetEncoding();
                if (source is StreamDocumentLoader || source is FontDefinitionReader) {
                    return true;
                }
            }
            return false;
        }
        public override string ToString() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (RunGroup group in GetRunGroups()) {
                builder.AppendLine(group.ToString());
            }
            return builder.ToString();
        }
    }
    private sealed class RunGroup {
        private System.Collections.Generic.List<PositionedRun> runs = new System.Collections.Generic.List<PositionedRun>();
        public RunGroup(PositionedRun run) {
            GetRuns().Add(run);
        }
        public System.Collections.Generic.List<PositionedRun> GetRuns() {
            return runs;
        }
        public void SetRuns(System.Collections.Generic.List<PositionedRun> value) {
            runs = value;
        }
        /// <summary>
        /// The left edge comes from the first run and the right edge from the last run. The
        /// vertical edges come from the first and last non-blank runs, falling back to the end runs
        /// when every run is blank.
        /// </summary>
        public BoundingBox2 ComputeBounds() {
            PositionedRun firstNonBlank = System.Linq.Enumerable.FirstOrDefault<PositionedRun>((System.Collections.Generic.IEnumerable<PositionedRun>)GetRuns(), run => !run.IsBlank()) ?? GetRuns()[0];
            PositionedRun lastNonBlank = System.Linq.Enumerable.LastOrDefault<PositionedRun>((System.Collections.Generic.IEnumerable<PositionedRun>)GetRuns(), run => !run.IsBlank()) ?? GetRuns()[GetRuns().Count - 1];
            return BoundingBox2.FromEdges(GetRuns()[0].GetBounds().GetLeft(), firstNonBlank.GetBounds().GetBottom(), GetRuns()[GetRuns().Count - 1].GetBounds().GetRight(), lastNonBlank.GetBounds().GetTop());
        }
        /// <summary>
        /// A run continues this group when its bottom is within 1 of the group's bottom and its
        /// left edge is within 20 of the group's right edge, on either side. Example: group right
        /// 200 accepts runs that start between 180 and 220.
        /// </summary>
        public bool IsNear(PositionedRun run) {
            BoundingBox2 bounds = ComputeBounds();
            return System.Math.Abs(run.GetBounds().GetBottom() - bounds.GetBottom()) < 1d && System.Math.Abs(run.GetBounds().GetLeft() - bounds.GetRight()) < 20d;
        }
        /// <summary>
        /// Keeps the runs ordered by left edge. The run goes before the first run whose left edge
        /// is greater, so ties go after existing runs, and it is appended when no run is greater.
        /// </summary>
        public void InsertSorted(PositionedRun run) {
            int position = -1;
            for (int index = 0; index < GetRuns().Count; index++) {
                if (run.GetBounds().GetLeft() < GetRuns()[index].GetBounds().GetLeft()) {
                    position = index;
                    break;
                }
            }
            if (position == -1) {
                GetRuns().Add(run);
                return;
            }
            GetRuns().Insert(position, run);
        }
        public override string ToString() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (PositionedRun run in GetRuns()) {
                builder.Append(run.GetShape().ToString());
            }
            return builder.ToString();
        }
    }
    private sealed partial class InlineIterator : System.Collections.Generic.IEnumerable<GemBox.Document.Inline>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<GemBox.Document.Inline>, System.Collections.IEnumerator, System.IDisposable {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int state;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GemBox.Document.Inline current;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int initialThreadId;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PositionedRun run;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public PositionedRun RunParameter;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private BidiLayoutMap layoutMap;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public BidiLayoutMap MapParameter;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FloatingTextBoxBuilder Owner;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool hasPrevious;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool addSpace;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.IEnumerator<GemBox.Document.Inline> innerEnumerator;
        [System.Diagnostics.DebuggerHidden]
        public InlineIterator(int state) {
            this.state = state;
            initialThreadId = System.Environment.CurrentManagedThreadId;
        }
        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose() {
            int currentState = state;
            if (currentState == -3 || currentState == 1) {
                try {
                } finally {
                    DisposeInner();
                }
            }
            innerEnumerator = null;
            state = -2;
        }
        private void DisposeInner() {
            state = -1;
            if (innerEnumerator != null) {
                innerEnumerator.Dispose();
            }
        }
        GemBox.Document.Inline System.Collections.Generic.IEnumerator<GemBox.Document.Inline>.Current {
            [System.Diagnostics.DebuggerHidden]
            get {
                return current;
            }
        }
        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset() {
            throw new System.NotSupportedException();
        }
        object System.Collections.IEnumerator.Current {
            [System.Diagnostics.DebuggerHidden]
            get {
                return current;
            }
        }
        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<GemBox.Document.Inline> System.Collections.Generic.IEnumerable<GemBox.Document.Inline>.GetEnumerator() {
            FloatingTextBoxBuilder.InlineIterator enumerator;
            // The first call on the creating thread reuses this object. Any other call gets a new
            // iterator that shares the same Owner and parameters.
            if (state == -2 && initialThreadId == System.Environment.CurrentManagedThreadId) {
                state = 0;
                enumerator = this;
            } else {
                enumerator = new FloatingTextBoxBuilder.InlineIterator(0);
                enumerator.Owner = Owner;
            }
            enumerator.run = RunParameter;
            enumerator.layoutMap = MapParameter;
            return enumerator;
        }
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return ((System.Collections.Generic.IEnumerable<GemBox.Document.Inline>)this).GetEnumerator();
        }
    }
}

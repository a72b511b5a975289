/*
 * Converts a presentation, or one drawing from it, into a paginated document model of positioned
 * frames, paragraphs and pictures. CreateDocument walks the visible slides and gives each one an
 * ElementItem. Consecutive slides that share a background go into one ContainerBlock, and a new
 * block starts when the background changes. Each slide's master, layout and own drawings go
 * through ConvertDrawings and ConvertDrawing, which produce LineShape frames, Reference2 text
 * boxes and PictureItem images; text becomes paragraphs whose runs are split by script and caps
 * and grouped under hyperlink TextGroups. The conversion keeps per-call state in fields
 * (groupTransform, currentSlide, fontScale, lineSpaceReduction, listMarkers, currentElements,
 * scriptBuffer), so one instance converts one shape at a time and each setter is paired with a
 * restore or reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using GemBox.Presentation;
using GemBox.Presentation.Tables;
using BitmapEffects = GemBox.Drawing.Imaging.BitmapEffects;
using FormattedText = External.Rendering.DocumentObjectModel.FormattedText;
using PictureFillFormatData = GemBox.DrawingML.PictureFillFormatData;
using SolidFillFormatData = GemBox.DrawingML.SolidFillFormatData;

internal sealed partial class ConversionContext
{
    /// <summary>
    /// Source presentation; the constructor rejects null, and CreateDocument reads its slides, size
    /// and document properties.
    /// </summary>
    private readonly PresentationDocument presentation;
    /// <summary>
    /// Font source; its GetFonts() result is passed to every paragraph, character and
    /// list-character conversion in this class and in ScriptFontCache.
    /// </summary>
    internal readonly FontCatalog styles;
    internal readonly PaginatorOptions options;
    private readonly GemBox.IProgressTracker progressTracker;
    /// <summary>
    /// Passed to BidiTextProcessor once for every converted paragraph.
    /// </summary>
    private readonly bool applyBidi;
    /// <summary>
    /// Once CreateDocument sets this, it stays true for every later slide, so each of those slides
    /// goes through AddTrialWatermark before it is converted.
    /// </summary>
    private bool trialMode;
    /// <summary>
    /// Slide whose drawings are being converted; CreateHyperlink resolves next, previous, last and
    /// custom-show jumps against it, so it is assigned before any drawing of a slide is converted.
    /// </summary>
    private Slide currentSlide;
    /// <summary>
    /// Passed into every font conversion call, so all conversions in one context share the same
    /// map.
    /// </summary>
    internal readonly IDictionary<Paint2, Paint2> FontMap = new Dictionary<Paint2, Paint2>();
    private readonly Dictionary<bool, FontFeatureSet> fontFeatureSets = new Dictionary<bool, FontFeatureSet>();
    private readonly List<FontFeature> pendingFrames = new List<FontFeature>();
    /// <summary>
    /// Reused by SplitByScript for the run of characters being collected; GetFirstNonWhitespace
    /// reads the same buffer, so only one split may be in progress at a time.
    /// </summary>
    private readonly StringBuilder scriptBuffer = new StringBuilder();
    /// <summary>
    /// Set to true at the start of each paragraph and after line breaks, fields and unknown text
    /// elements.
    /// </summary>
    private bool atLineStart = true;
    /// <summary>
    /// NaN means no shrink. ConvertTextShape sets it only for ShrinkTextOnOverflow shapes that have
    /// shrink values and resets it to NaN afterwards; every character font conversion receives it.
    /// </summary>
    private double fontScale = double.NaN;
    /// <summary>
    /// Paired with fontScale: set and reset together in ConvertTextShape, and passed only into
    /// paragraph format conversion.
    /// </summary>
    private double lineSpaceReduction = double.NaN;
    /// <summary>
    /// Every PictureItem built in this class, whether a picture, a chart or a picture bullet, is
    /// registered here.
    /// </summary>
    private readonly ConverterBase<PictureFillFormatData> pictureStore = new PictureFillConverter2(null);
    /// <summary>
    /// Accumulated transform of the enclosing groups. Code that enters a group or an embedded part
    /// saves the old value, replaces it and restores it afterwards, so it works as a stack.
    /// </summary>
    private GroupTransform groupTransform = GroupTransform.Identity;

    /// <summary>
    /// Only presentation is checked for null; the other arguments are stored as given, and
    /// progressTracker may be null because it is only called with ?.
    /// </summary>
    public ConversionContext(PresentationDocument presentation, FontCatalog styles, PaginatorOptions options, GemBox.IProgressTracker progressTracker, bool applyBidi)
    {
        this.presentation = presentation ?? throw new ArgumentNullException(StringTable.Get(-1061151261));
        this.styles = styles;
        this.options = options;
        this.progressTracker = progressTracker;
        this.applyBidi = applyBidi;
    }

    /// <summary>
    /// Returns the field itself, not a copy, so changes made by the caller are seen by this
    /// context.
    /// </summary>
    internal Dictionary<bool, FontFeatureSet> GetLayoutsByFlag()
    {
        return fontFeatureSets;
    }

    internal List<FontFeature> GetPendingFrames()
    {
        return pendingFrames;
    }

    public ConverterBase<PictureFillFormatData> GetPictureStore()
    {
        return pictureStore;
    }

    /// <summary>
    /// Builds a one-page document that holds a single drawing. The document setup matches
    /// CreateDocument, but the metadata comes from the drawing's alternative text, no page
    /// background is set, and no master or layout shapes are added. The converted element is also
    /// handed back through the out parameter.
    /// </summary>
    public DocumentState CreateDrawingPage(VisualDrawing drawing, out BreakRule element)
    {
        // A fresh paragraph on the drawing's slide supplies the default paragraph format, which is
        // used for the document font and for the language stored as the subject.
        TextParagraphFormat paragraphFormat = new TextParagraph(drawing.Slide).Format;

        DocumentState state = new DocumentState(PageKind.Document);
        state.SetFont(PresentationConverter.ConvertParagraph(paragraphFormat, styles.GetFonts(), FontMap, this, double.NaN, double.NaN));
        state.SetFontSize(72d);

        ImportOptions importOptions = state.GetLayout();
        string title = ComponentInfo.Title;
        importOptions.SetAuthor(title);
        importOptions.SetTitle(title);
        CopyAlternativeText(drawing.AlternativeText, importOptions);
        importOptions.SetSubject(paragraphFormat.Character.GetLanguage());
        importOptions.SetCompressStreams(false);
        // The fill brush is derived from the document font that was set just above, so this call
        // must follow SetFont.
        state.SetFillBrush(state.GetFont().ToPaint());

        ContainerBlock block = new ContainerBlock(PageKind.Document);
        block.SetPageSetup(PresentationConverter.CreatePageSetup(presentation.SlideSize));

        SlideObject slide = drawing.Slide;
        ElementItem item = new ElementItem();
        item.GetFormat().SetSuppressSpacing(true);
        block.GetChildren().Add(item);
        // One-based slide position; for example, the third slide (index 2) gives 3. The marker
        // text below uses the same prefix that CreateHyperlink uses for local targets, so slide
        // links resolve to this marker.
        int slideNumber = slide.GetPresentation().GetSlideList().IndexOfSlide(slide) + 1;
        item.Elements.Add(new GlyphMetrics(string.Concat(StringTable.Get(-1061151242), slideNumber.ToString()), null));

        // Becomes null when the slide object is not a Slide; CreateHyperlink receives this value.
        currentSlide = slide as Slide;
        int zOrder = 0;
        // Only the returned element is reported; the same element is also added to item by the
        // conversion.
        element = ConvertSingleDrawing(drawing, item, ref zOrder);
        state.GetRenderer().Add(block);
        return state;
    }

    /// <summary>
    /// Converts one drawing into item and returns the produced element. Group shapes and unknown
    /// drawings yield null, and a graphic frame whose content cannot be converted falls back to its
    /// Fallback drawing recursively.
    /// </summary>
    private BreakRule ConvertSingleDrawing(VisualDrawing drawing, ElementItem item, ref int zOrder)
    {
        BreakRule element = null;
        switch (drawing.DrawingType)
        {
            case DrawingType.GraphicFrame:
                GraphicFrame frame = (GraphicFrame)drawing;
                // When the frame content was handled, element already holds the result and the
                // fallback is ignored.
                if (TryConvertFrameContent(item, ref zOrder, frame, out element))
                    break;
                if (frame.Fallback is VisualDrawing fallback)
                    return ConvertSingleDrawing(fallback, item, ref zOrder);
                break;
            case DrawingType.GroupShape:
            case DrawingType.UnknownDrawing:
                break;
            default:
                // Every other drawing type is treated as a GeometryShape and rendered in Full
                // mode; unlike ConvertDrawing, text is not split into a separate frame here.
                element = ConvertGeometryShape((GeometryShape)drawing, zOrder, ShapeRenderMode.Full);
                if (element != null)
                    item.Elements.Add(element);
                break;
        }
        return element;
    }

    /// <summary>
    /// Returns true when the frame content was converted into container; false tells the caller to
    /// try the frame's fallback drawing. A table is always converted, an OLE object only when it
    /// has a picture, a chart only on a restricted platform and only when rendering produced an
    /// image, and an embedded part only when it has a shape. For embedded parts element stays null
    /// even though drawings were added.
    /// </summary>
    private bool TryConvertFrameContent(ElementItem container, ref int zOrder, GraphicFrame frame, out BreakRule element)
    {
        element = null;
        object content = frame.Content;

        if (content is Table table)
        {
            Reference2 tableElement = TableConverter.Convert(table, this, zOrder);
            element = tableElement;
            container.Elements.Add(tableElement);
            return true;
        }

        if (content is OleObject oleObject)
        {
            if (oleObject.Picture == null)
                return false;
            LineShape picture = ConvertPicture(oleObject.Picture, zOrder);
            element = picture;
            container.Elements.Add(picture);
            return true;
        }

        if (content is Chart chart)
        {
            // On other platforms charts return false, so the frame's fallback drawing is used
            // instead.
            if (!PlatformDetector.IsRestrictedPlatform())
                return false;
            element = ConvertChart(chart, zOrder);
            if (element == null)
                return false;
            container.Elements.Add(element);
            return true;
        }

        if (content is ExternalPart part && part.Shape != null)
        {
            // The frame's layout is copied onto the embedded group and its children, so the
            // children are placed inside the frame's bounds.
            part.Shape.LayoutData = frame.LayoutData;
            part.Shape.Drawings.ApplyLayout(frame.LayoutData);
            // The outer transform is saved and restored around the child conversion; the new
            // transform is frame-relative, so the child positions are offset from the frame.
            GroupTransform previous = groupTransform;
            groupTransform = new GroupTransform(groupTransform, part.Shape, true);
            ConvertDrawings(part.Shape.Drawings, container, false, ref zOrder);
            groupTransform = previous;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts every visible slide into the document. It sets up fonts and metadata, then emits
    /// one item per slide, each followed by a page break. Slides are grouped into blocks by
    /// background, and the trailing page break of each block is removed when the block is flushed.
    /// </summary>
    public DocumentState CreateDocument()
    {
        // An empty slide collection also throws, because All returns true when there are no
        // elements.
        if (Enumerable.All<Slide>(presentation.Slides, slide => !slide.Visible))
            throw new InvalidOperationException(StringTable.Get(-1061151286));

        // The first slide supplies the default paragraph format even when it is hidden.
        TextParagraphFormat paragraphFormat = new TextParagraph(presentation.Slides[0]).Format;

        DocumentState state = new DocumentState(PageKind.Document);
        state.SetFont(PresentationConverter.ConvertParagraph(paragraphFormat, styles.GetFonts(), FontMap, this, double.NaN, double.NaN));
        state.SetFontSize(72d);

        ImportOptions importOptions = state.GetLayout();
        string title = ComponentInfo.Title;
        importOptions.SetAuthor(title);
        importOptions.SetTitle(title);
        // Runs after SetAuthor and SetTitle, so values in the document properties replace the
        // component title set just above.
        CopyDocumentProperties(presentation.DocumentProperties, importOptions);
        importOptions.SetSubject(paragraphFormat.Character.GetLanguage());
        importOptions.SetCompressStreams(false);
        state.SetFillBrush(state.GetFont().ToPaint());

        ContainerBlock block = new ContainerBlock(PageKind.Document);
        block.SetPageSetup(PresentationConverter.CreatePageSetup(presentation.SlideSize));
        // Page numbering starts at the presentation's configured first slide number, and only in
        // this first block; blocks created later in the loop do not set it.
        block.GetPageSetup().SetFirstPageNumber(presentation.SlideSize.NumberSlidesFrom);

        bool firstVisibleSlide = true;
        for (int index = 0; index < presentation.Slides.Count; index++)
        {
            // When the slide index meets the free-limit condition, ComponentInfo chooses the
            // action. Stop ends the loop and keeps the slides already converted, ContinueAsTrial
            // switches on trialMode for this slide and every later one, and any other action
            // throws.
            bool stop = false;
            if (index == presentation.FreeLimitBase - presentation.FreeLimitOffset - 145 ||
                presentation.FreeLimitChecksum != presentation.FreeLimitBase * 47 + presentation.FreeLimitOffset * 59 && index == 5)
            {
                switch (ComponentInfo.GetFreeLimitAction(presentation))
                {
                    case FreeLimitReachedAction.Stop:
                        stop = true;
                        break;
                    case FreeLimitReachedAction.ContinueAsTrial:
                        trialMode = true;
                        break;
                    default:
                        throw new FreeLimitReachedException(StringTable.Get(-1061155414));
                }
            }
            if (stop)
                break;

            Slide slide = presentation.Slides[index];
            // Hidden slides are skipped but still advance index, so the marker numbers (index + 1)
            // keep matching slide positions.
            if (!slide.Visible)
                continue;

            bool watermarked = false;
            // The watermark is added to the slide's own drawings before they are converted below,
            // so it is converted with them.
            if (trialMode)
                watermarked = AddTrialWatermark(slide);

            // The first visible slide sets the background of the first block without comparing it
            // against anything.
            if (firstVisibleSlide)
            {
                block.GetPageSetup().SetBackground(PresentationConverter.ConvertFillWithBounds(slide.Background.Fill, block.GetPageSetup(), this));
                firstVisibleSlide = false;
            }
            else
            {
                BackgroundType background = PresentationConverter.ConvertFillWithBounds(slide.Background.Fill, block.GetPageSetup(), this);
                // A background that differs (by !=) from the current block's background flushes
                // the block. Its last page break is removed, and a new block with the same page
                // setup and the new background is started; equal backgrounds keep adding slides to
                // the same block.
                if (background != block.GetPageSetup().GetBackground())
                {
                    state.GetRenderer().Add(block);
                    block.GetChildren().RemoveLastBreak();
                    block = new ContainerBlock(PageKind.Document);
                    block.SetPageSetup(PresentationConverter.CreatePageSetup(presentation.SlideSize));
                    block.GetPageSetup().SetBackground(background);
                }
            }

            ElementItem item = new ElementItem();
            item.GetFormat().SetSuppressSpacing(true);
            block.GetChildren().Add(item);
            // The marker uses the slide's position in the whole collection, so hidden slides leave
            // gaps; for example, slides at index 0 and 2 give markers numbered 1 and 3.
            item.Elements.Add(new GlyphMetrics(string.Concat(StringTable.Get(-1061151242), (index + 1).ToString()), null));
            currentSlide = slide;

            int zOrder = 0;
            // Drawings are converted in the order master, layout, slide with one running zOrder,
            // so slide content stacks above layout content, which stacks above master content.
            // Master shapes are converted only when both the slide and its layout show them;
            // layout shapes need only the slide's flag.
            if (slide.ShowMasterShapes)
            {
                LayoutSlide layout = slide.ParentTemplate;
                if (layout != null)
                {
                    if (layout.ShowMasterShapes)
                    {
                        MasterSlide master = layout.ParentTemplate;
                        if (master != null)
                            ConvertDrawings(master.Content.Drawings, item, true, ref zOrder);
                    }
                    ConvertDrawings(layout.Content.Drawings, item, true, ref zOrder);
                }
            }
            ConvertDrawings(slide.Content.Drawings, item, false, ref zOrder);
            // Every slide ends with a page break; the last one in each block is removed when the
            // block is added to the renderer.
            block.GetChildren().Add(new PageBreak(true, null));

            // After the slide is converted, this throws when the limit fields have an offset below
            // the base, the slide's position is 5 or later, and no watermark was added to it.
            if (slide.Presentation.FreeLimitOffset < slide.Presentation.FreeLimitBase && slide.Presentation.Slides.IndexOf(slide) >= 5 && !watermarked)
                throw new Exception(StringTable.Get(-1061155057));

            // Reports a fixed amount of progress for each converted slide; skipped hidden slides
            // report nothing.
            progressTracker?.TasksCompleted(44L);
        }

        // The last block is added here and its trailing page break removed, so the document does
        // not end with an empty page.
        state.GetRenderer().Add(block);
        block.GetChildren().RemoveLastBreak();
        return state;
    }

    /// <summary>
    /// Converts the visible drawings of a collection in order and raises zOrder once after each
    /// drawing. ConvertDrawing may raise it further for text shapes and for group children, which
    /// keeps the z-order numbers distinct and increasing.
    /// </summary>
    private void ConvertDrawings(DrawingCollection drawings, ElementItem item, bool fromTemplate, ref int zOrder)
    {
        foreach (Drawing drawing in drawings)
        {
            VisualDrawing visual = drawing as VisualDrawing;
            // Hidden drawings and non-visual drawings are skipped. Drawings from a master or
            // layout are also skipped when they are placeholders without their own content, while
            // slide placeholders are always converted.
            if (visual != null && !visual.Hidden && (!(visual.IsPlaceholder() & fromTemplate) || visual.HasOwnContent()))
            {
                ConvertDrawing(drawing, item, fromTemplate, ref zOrder);
                zOrder++;
            }
        }
    }

    /// <summary>
    /// Dispatches one drawing by type. Groups recurse with a nested transform, graphic frames try
    /// their content and then their fallback, unknown drawings produce nothing, and shapes with a
    /// separate text layout are emitted as two frames.
    /// </summary>
    private void ConvertDrawing(Drawing drawing, ElementItem item, bool fromTemplate, ref int zOrder)
    {
        switch (drawing.DrawingType)
        {
            case DrawingType.GroupShape:
                GroupShape group = (GroupShape)drawing;
                GroupTransform previous = groupTransform;
                // The group's transform is built on top of the current one, and the previous value
                // is restored after the children, so sibling drawings are not affected.
                groupTransform = new GroupTransform(groupTransform, group);
                ConvertDrawings(group.Drawings, item, fromTemplate, ref zOrder);
                groupTransform = previous;
                return;
            case DrawingType.GraphicFrame:
                GraphicFrame frame = (GraphicFrame)drawing;
                // A frame whose content could not be converted and that has no fallback drawing
                // produces nothing.
                if (!TryConvertFrameContent(item, ref zOrder, frame, out BreakRule _) && frame.Fallback is VisualDrawing fallback)
                {
                    ConvertDrawing(fallback, item, fromTemplate, ref zOrder);
                    return;
                }
                break;
            case DrawingType.UnknownDrawing:
                return;
            default:
                Shape shape = drawing as Shape;
                // A shape with separate text layout data becomes a body frame without text and a
                // text-only frame one z-level above it. For example, at zOrder 3 the body gets 3
                // and the text gets 4, and the loop in ConvertDrawings then moves on to 5.
                if (shape != null && shape.GetTextLayoutData() != null)
                {
                    LineShape body = ConvertGeometryShape(shape, zOrder, ShapeRenderMode.DiscardText);
                    if (body != null)
                        item.Elements.Add(body);
                    zOrder++;
                    LineShape text = ConvertGeometryShape(shape, zOrder, ShapeRenderMode.TextOnly);
                    if (text != null)
                        item.Elements.Add(text);
                }
                else
                {
                    // Drawings that reach this line are treated as GeometryShape; if the cast
                    // fails, InvalidCastException is thrown.
                    LineShape converted = ConvertGeometryShape((GeometryShape)drawing, zOrder, ShapeRenderMode.Full);
                    if (converted != null)
                        item.Elements.Add(converted);
                }
                break;
        }
    }

    /// <summary>
    /// Chooses the frame type for a shape. Connectors always become plain shapes and pictures
    /// become image frames. Other shapes become text boxes only when they have text, the mode keeps
    /// text and the geometry is not a line; otherwise they become plain shapes.
    /// </summary>
    private LineShape ConvertGeometryShape(GeometryShape shape, int zOrder, ShapeRenderMode mode)
    {
        switch (shape.DrawingType)
        {
            case DrawingType.Connector:
                return ConvertShapeWithoutText(shape, zOrder);
            case DrawingType.Picture:
                return ConvertPicture((Picture)shape, zOrder);
            default:
                Shape textShape = (Shape)shape;
                if (!textShape.Text.IsEmpty() && mode != ShapeRenderMode.DiscardText && !ShapeGeometry.IsLineGeometry(textShape.ShapeType))
                    return ConvertTextShape(textShape, zOrder, mode);
                return ConvertShapeWithoutText(textShape, zOrder);
        }
    }

    /// <summary>
    /// A plain shape frame always uses Full mode, whatever mode the caller was using, so it gets
    /// its fill, outline and own geometry.
    /// </summary>
    private LineShape ConvertShapeWithoutText(GeometryShape shape, int zOrder)
    {
        LineShape result = new LineShape();
        ApplyShapeSettings(shape, zOrder, result, ShapeRenderMode.Full);
        result.SetSource(shape);
        return result;
    }

    /// <summary>
    /// Builds a text box frame. The shrink factors and list markers are stored in fields while the
    /// paragraphs are converted, because ConvertParagraph and the font helpers read them from
    /// there, and they are cleared again before returning.
    /// </summary>
    private Reference2 ConvertTextShape(Shape shape, int zOrder, ShapeRenderMode mode)
    {
        TextBoxFormat textFormat = shape.Text.Format;
        Reference2 textBox = new Reference2(PageKind.Document);
        textBox.SetTextBoxFormat(PresentationConverter.ConvertTextBox(textFormat));

        // The shrink values are applied only when both conditions hold; otherwise fontScale and
        // lineSpaceReduction keep their NaN value.
        if (textFormat.AutoFit == TextAutoFit.ShrinkTextOnOverflow && textFormat.HasShrinkValues())
        {
            fontScale = textFormat.AutoFitShrinkTextFontScale;
            lineSpaceReduction = textFormat.AutoFitShrinkTextLineSpaceReduction;
        }

        ApplyShapeSettings(shape, zOrder, textBox, mode);

        listMarkers = shape.Text.GetListMarkers();
        // Each paragraph gets its index and the paragraph count, so the first one loses its space
        // before and the last one its space after.
        for (int index = 0, count = shape.Text.Paragraphs.Count; index < count; index++)
            textBox.GetChildren().Add(ConvertParagraph(shape.Text.Paragraphs[index], index, count));
        listMarkers = null;

        fontScale = lineSpaceReduction = double.NaN;
        textBox.SetSource(shape);
        return textBox;
    }

    private LineShape ConvertPicture(Picture picture, int zOrder)
    {
        return ConvertPicture(picture, picture.FillData, picture, zOrder);
    }

    /// <summary>
    /// Builds an image frame from picture fill data. When the fill has no picture content, a
    /// labelled placeholder text box with a thin outline is produced instead. Either way the
    /// result's source is the original shape.
    /// </summary>
    private LineShape ConvertPicture(GeometryShape shape, PictureFillFormatData fillData, IContentBox source, int zOrder)
    {
        PictureContent content = (PictureContent)fillData.PictureContent;
        LineShape result;

        if (content != null)
        {
            PictureItem picture = new PictureItem();
            picture.SetDataKey(source.DataKey);
            // The image stream and its detected format come from one call, and the format is used
            // as the frame source.
            picture.SetOutputStream(ImageFormats.OpenStreamWithFormat(content.Content, out ImageFormat3 format));
            picture.SetFrameSource(format);
            picture.SetBlurRadius(source.GetDepth());
            picture.SetTag(content.Content);
            // When no source rectangle is set, the default value of the rectangle is converted.
            picture.SetSourceRectangle(fillData.SourceRectangle.GetValueOrDefault().ToRect());
            picture.SetEffects(content.Effects ?? BitmapEffects.None);

            DrawingAlternativeText alternativeText = shape.AlternativeText;
            if (alternativeText != null)
            {
                picture.Title = alternativeText.Title;
                picture.Caption = alternativeText.Description;
            }

            ApplyShapeSettings(shape, zOrder, picture, ShapeRenderMode.Full);
            GetPictureStore().Register(picture);
            result = picture;
        }
        else
        {
            // The placeholder frame is converted in Full mode, so it gets the placeholder's
            // outline and text.
            result = ConvertTextShape(CreatePicturePlaceholder(shape), zOrder, ShapeRenderMode.Full);
        }

        result.SetSource(shape);
        return result;
    }

    /// <summary>
    /// Renders a chart to a PNG at the frame's size in points and wraps it as a registered picture
    /// frame. It returns null when the renderer produces no stream, which makes
    /// TryConvertFrameContent fall back.
    /// </summary>
    private PictureItem ConvertChart(Chart chart, int zOrder)
    {
        double width = chart.Frame.Layout.Width.To(LengthUnit.Point);
        double height = chart.Frame.Layout.Height.To(LengthUnit.Point);

        using (MemoryStream stream = ChartEngine.GetInstance().GetChartRenderer().RenderPng(chart.ExcelChart, width, height))
        {
            if (stream == null)
                return null;

            Content content = new Content(StringTable.Get(-1060734148), stream);
            PictureItem picture = new PictureItem();
            // Each chart gets a new fill-data key that wraps only the rendered content.
            picture.SetDataKey(new PictureFillFormatData { PictureContent = new PictureContent(content) });
            picture.SetFrameSource(ImageFormat3.Png);
            picture.SetOutputStream(content.Open());
            picture.SetTag(content);

            DrawingAlternativeText alternativeText = chart.Frame.AlternativeText;
            if (alternativeText != null)
            {
                picture.Title = alternativeText.Title;
                picture.Caption = alternativeText.Description;
            }

            // Layout is applied directly rather than through ApplyShapeSettings, so the chart
            // frame gets no fill, outline or geometry, only position, size, transform and a
            // hyperlink.
            ApplyLayout(chart.Frame, zOrder, picture, groupTransform, ShapeRenderMode.Full);
            picture.SetHyperlink(CreateHyperlink(chart.Frame.Action.Click.GetData(), currentSlide));
            GetPictureStore().Register(picture);
            picture.SetSource(chart);
            return picture;
        }
    }

    /// <summary>
    /// Builds a stand-alone shape with the same layout, name and format as the given shape. It gets
    /// a black outline 0.5 pt wide and one left-aligned 8 pt black text run. The shape is not added
    /// to the slide's drawings.
    /// </summary>
    private static Shape CreatePicturePlaceholder(GeometryShape shape)
    {
        Shape placeholder = new Shape(shape.Slide);
        placeholder.CopyFrom(shape, CloneContext.Create(shape.Slide.Presentation, placeholder.Slide.Presentation));
        placeholder.CopyLayoutFrom(shape);
        placeholder.CopyNameFrom(shape);

        LineFormat outline = placeholder.Format.Outline;
        outline.Fill.SetSolid(Color.FromName(ColorName.Black));
        outline.Width = Length.From(0.5, LengthUnit.Point);

        TextParagraph paragraph = placeholder.Text.AddParagraph();
        paragraph.Format.Alignment = HorizontalAlignment.Left;

        TextCharacterFormat characterFormat = paragraph.AddRun(StringTable.Get(-1061151390)).Format;
        characterFormat.Font = StringTable.Get(-1060876420);
        characterFormat.Size = Length.From(8d, LengthUnit.Point);
        characterFormat.Fill.SetSolid(Color.FromName(ColorName.Black));
        return placeholder;
    }

    /// <summary>
    /// Converts one text paragraph. It sets the paragraph format with the current shrink values,
    /// adds the list marker and chooses a default font, then streams its elements into
    /// currentElements. Consecutive elements with the same link target and kind share one
    /// TextGroup. For example, runs A (link X), B (link X), C (no link), D (link X) become a group
    /// holding A and B, then C directly in the paragraph, then a second group holding D.
    /// </summary>
    internal ElementItem ConvertParagraph(TextParagraph paragraph, int index, int count)
    {
        ElementItem item = new ElementItem();
        item.SetParagraphFormat(PresentationConverter.ConvertParagraph(paragraph.Format, styles.GetFonts(), FontMap, this, lineSpaceReduction, fontScale));
        item.SetListMarker(CreateListMarker(paragraph));

        // An explicit end-of-paragraph format wins. Otherwise a paragraph made only of empty runs,
        // or with no elements at all, takes its default font from the paragraph's own character
        // format.
        if (paragraph.GetEndParagraphFormat() != null)
        {
            TextRun endRun = new TextRun(paragraph);
            FormatCacheHelper.Apply<TextCharacterFormatData>(endRun, paragraph.GetEndParagraphFormat());
            item.GetFormat().SetDefaultFont(PresentationConverter.ConvertCharacter(endRun.Format, styles.GetFonts(), FontMap, this, fontScale));
        }
        else if (HasOnlyEmptyRuns(paragraph))
        {
            item.GetFormat().SetDefaultFont(PresentationConverter.ConvertCharacter(paragraph.Format.Character, styles.GetFonts(), FontMap, this, fontScale));
        }

        // For a single paragraph both conditions hold, so it gets neither space before nor space
        // after.
        if (index == 0)
            item.GetFormat().SetSpaceBefore(0d);
        if (index == count - 1)
            item.GetFormat().SetSpaceAfter(0d);

        atLineStart = true;
        currentElements = item.Elements;
        TextGroup currentLink = null;

        foreach (TextElement element in paragraph.Elements)
        {
            TextGroup link = CreateHyperlink(element.Format.Action.Click.GetData(), currentSlide);
            if (link == null)
            {
                if (currentLink != null)
                {
                    currentElements = item.Elements;
                    currentLink = null;
                }
            }
            else if (currentLink == null || link.GetTarget() != currentLink.GetTarget() || link.GetTargetKind() != currentLink.GetTargetKind())
            {
                item.Elements.Add(link);
                currentElements = link.Elements;
                currentLink = link;
            }
            ConvertTextElement(element);
        }

        BidiTextProcessor.ApplyBidiWhenNeeded(item, applyBidi);
        // Cleared so that nothing appends to this paragraph after it has been returned.
        currentElements = null;
        return item;
    }

    /// <summary>
    /// Returns true for a paragraph with no elements, and false as soon as any element is not a run
    /// or is a run with text.
    /// </summary>
    private static bool HasOnlyEmptyRuns(TextParagraph paragraph)
    {
        foreach (TextElement element in paragraph.Elements)
        {
            TextRun run = element as TextRun;
            if (run == null || !string.IsNullOrEmpty(run.Text))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Builds the bullet or number marker for a paragraph from listMarkers, which ConvertTextShape
    /// fills. It returns null for paragraphs without elements or without a marker entry. The indent
    /// is the absolute special indentation, so -18 pt gives 18 pt, and it is always hanging.
    /// </summary>
    private ListMarkerNode CreateListMarker(TextParagraph paragraph)
    {
        if (paragraph.Elements.Count <= 0)
            return null;

        if (listMarkers == null || !listMarkers.TryGetValue(paragraph, out object marker))
            return null;

        TextParagraphFormat paragraphFormat = paragraph.Format;
        TextListFormat listFormat = paragraphFormat.List;

        ListMarkerNode markerNode = new ListMarkerNode();
        markerNode.SetIndent(Math.Abs(paragraph.Format.IndentationSpecial.To(LengthUnit.Point)));
        markerNode.SetHangingIndent(true);

        if (marker is string bulletText)
        {
            // A text marker takes its font from the list settings, using the marker's first
            // character as the sample for font selection.
            FormattedText bullet = new FormattedText
            {
                Font = PresentationConverter.ConvertListCharacter(paragraphFormat.Character, listFormat.Color, listFormat.Size, listFormat.GetFontName(), ScriptCategory.Latin, bulletText[0], styles.GetFonts(), FontMap, this, fontScale)
            };
            foreach (SceneContainer node in CreateTextNodes(bulletText, bullet.Font.IsComplexScript()))
                bullet.Elements.Add(node);
            markerNode.Elements.Add(bullet);
        }
        else
        {
            // Any marker that is not a string is handled as picture content.
            markerNode.Elements.Add(CreatePictureBullet(paragraphFormat, listFormat, marker));
        }

        // Right-to-left paragraphs have trailing punctuation trimmed from the marker.
        if (paragraph.Format.RightToLeft)
            TrailingPunctuationTrimmer.TrimTrailingPunctuation(markerNode);

        return markerNode;
    }

    /// <summary>
    /// Builds a picture bullet that is 70% of the bullet font size high, with its width scaled to
    /// keep the image's aspect ratio. For example, a 20 pt font gives 14 pt height, and a 100 by 50
    /// image then gets 14 / 50 * 100 = 28 pt width. The font is converted with a space as the
    /// sample character.
    /// </summary>
    private FormattedText CreatePictureBullet(TextParagraphFormat paragraphFormat, TextListFormat listFormat, object marker)
    {
        FormattedText bullet = new FormattedText
        {
            Font = PresentationConverter.ConvertListCharacter(paragraphFormat.Character, listFormat.Color, listFormat.Size, listFormat.GetFontName(), ScriptCategory.Latin, ' ', styles.GetFonts(), FontMap, this, fontScale)
        };

        double bulletHeight = bullet.Font.GetSize() * 0.7;
        PictureContent pictureContent = (PictureContent)marker;
        Stream stream = ImageFormats.OpenStreamWithFormat(pictureContent.Content, out ImageFormat3 format);

        PageSize size;
        // An SVG bullet whose dimensions cannot be read throws NotSupportedException; other
        // formats are measured by the default exporter registry.
        if (pictureContent.ContentType == PictureContentType.Svg)
        {
            if (!External.Svg.SvgFragment.TryGetDimensions(stream, out size))
                throw new NotSupportedException(StringTable.Get(-1060882462));
        }
        else
        {
            size = ExporterRegistry.Default.ReadImageSize(stream, out double _);
        }

        size = new PageSize(bulletHeight / size.GetHeight() * size.GetWidth(), bulletHeight);

        PictureItem picture = new PictureItem();
        picture.SetDataKey(new PictureFillFormatData { PictureContent = pictureContent });
        picture.SetFrameSource(format);
        picture.SetOutputStream(stream);
        picture.SetTag(pictureContent.Content);
        picture.SetSize(size);

        GetPictureStore().Register(picture);
        bullet.Elements.Add(picture);
        return bullet;
    }

    /// <summary>
    /// Appends one text element to currentElements. Runs go through AddRunText, line breaks become
    /// a break node, and fields are handled by type. Field, line break and unknown elements all
    /// mark the start of a line.
    /// </summary>
    private void ConvertTextElement(TextElement element)
    {
        switch (element.ElementType)
        {
            case TextElementType.Run:
                TextRun run = (TextRun)element;
                AddRunText(run.Text, run.Format);
                return;
            case TextElementType.LineBreak:
                atLineStart = true;
                AppendElement(new LayoutNode3(BreakKind.LineBreak, null));
                return;
            case TextElementType.Field:
                atLineStart = true;
                TextField field = (TextField)element;
                // A field whose type is the enum's default value becomes a FormulaResolver node in
                // the field's font; custom fields use their stored text, and every other field
                // uses its display text.
                if (field.FieldType == default(TextFieldType))
                {
                    AppendNode(PresentationConverter.ConvertCharacter(field.Format, styles.GetFonts(), FontMap, this, fontScale), new FormulaResolver());
                    return;
                }
                if (field.FieldType == TextFieldType.Custom)
                {
                    AddRunText(field.Text, field.Format);
                    return;
                }
                AddRunText(field.GetDisplayText(), field.Format);
                return;
            case TextElementType.Unknown:
                atLineStart = true;
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Null or empty text adds nothing. Otherwise the text is split into single-script segments,
    /// each with its own font, and the caps setting is applied to each segment separately.
    /// </summary>
    private void AddRunText(string text, TextCharacterFormat format)
    {
        if (string.IsNullOrEmpty(text))
            return;

        foreach (KeyValuePair<string, Paint2> segment in SplitByScript(text, format))
        {
            string segmentText = segment.Key;
            Paint2 font = segment.Value;
            CapsType caps = format.Caps;

            if (caps == CapsType.Small)
            {
                AddSmallCapsText(segmentText, font);
            }
            else
            {
                // All caps is applied by upper-casing the segment text with the invariant culture,
                // so the font itself is unchanged.
                if (caps == CapsType.All)
                    segmentText = segmentText.ToUpperInvariant();
                AddText(segmentText, font);
            }
        }
    }

    /// <summary>
    /// Splits text into maximal pieces whose letters share one case; non-letters join the current
    /// piece. Tracing "abC d" gives "ab" (lower), then "C " (upper), then "d" (lower), each passed
    /// to AddSmallCapsSegment with its case flag.
    /// </summary>
    private void AddSmallCapsText(string text, Paint2 font)
    {
        int start = 0;
        int length = 0;
        bool upper = true;

        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            if (char.IsLetter(ch))
            {
                bool isUpper = char.IsUpper(ch);
                // The first letter of a piece sets the piece's case; characters before any letter
                // count toward the piece but do not set the case.
                if (length == 0)
                {
                    upper = isUpper;
                }
                else if (isUpper != upper)
                {
                    AddSmallCapsSegment(text, start, length, font, upper);
                    upper = isUpper;
                    start += length;
                    length = 0;
                }
            }
            length++;
        }

        // The final piece is always emitted, even when its length is zero for empty text.
        AddSmallCapsSegment(text, start, length, font, upper);
    }

    private void AddPlainText(string text, Paint2 font)
    {
        AppendNodes(font, CreateTextNodes(text, font.IsComplexScript()));
    }

    /// <summary>
    /// Appends nodes to the last FormattedText when it uses the very same font instance; otherwise
    /// it starts a new FormattedText. Because fonts are compared by reference, segments get merged
    /// only when the font conversions returned the same object.
    /// </summary>
    private void AppendNodes(Paint2 font, IEnumerable<SceneContainer> nodes)
    {
        FormattedText formattedText = currentElements.LastItem as FormattedText;
        if (formattedText == null || !ReferenceEquals(formattedText.Font, font))
        {
            FormattedText newText = new FormattedText { Font = font };
            formattedText = newText;
            AppendElement(newText);
        }

        foreach (SceneContainer node in nodes)
            formattedText.Elements.Add(node);
    }

    /// <summary>
    /// Single-node version of AppendNodes with the same reuse rule.
    /// </summary>
    private void AppendNode(Paint2 font, SceneContainer node)
    {
        FormattedText formattedText = currentElements.LastItem as FormattedText;
        if (formattedText != null && ReferenceEquals(formattedText.Font, font))
        {
            formattedText.Elements.Add(node);
            return;
        }

        FormattedText newText = new FormattedText { Font = font };
        newText.Elements.Add(node);
        AppendElement(newText);
    }

    /// <summary>
    /// Adds to whichever list currentElements points at, which is either the paragraph's elements
    /// or the open hyperlink group.
    /// </summary>
    private void AppendElement(TextElement3 element)
    {
        currentElements.Add(element);
    }

    /// <summary>
    /// Lazily yields runs of text that share one script category, each paired with a font for that
    /// category. Because it is an iterator that uses the shared scriptBuffer, each enumeration must
    /// finish before another one starts. The current script starts as Latin, so leading Latin text
    /// does not produce an empty segment; script categories L, L, E, E, L give three segments.
    /// </summary>
    private IEnumerable<KeyValuePair<string, Paint2>> SplitByScript(string text, TextCharacterFormat format)
    {
        ScriptCategory currentScript = ScriptCategory.Latin;
        scriptBuffer.Length = 0;
        ScriptFontCache fonts = new ScriptFontCache(format, this);

        foreach (char ch in text)
        {
            ScriptCategory script = PresentationConverter.GetCharacterScript(ch);
            if (currentScript != script)
            {
                if (scriptBuffer.Length > 0)
                {
                    // The segment text is copied out before the buffer is cleared, and the font is
                    // chosen using the segment's first non-whitespace character as the sample.
                    yield return new KeyValuePair<string, Paint2>(scriptBuffer.ToString(), fonts.GetFont(currentScript, GetFirstNonWhitespace()));
                    scriptBuffer.Length = 0;
                }
                currentScript = script;
            }
            scriptBuffer.Append(ch);
        }

        if (scriptBuffer.Length > 0)
            yield return new KeyValuePair<string, Paint2>(scriptBuffer.ToString(), fonts.GetFont(currentScript, GetFirstNonWhitespace()));
    }

    /// <summary>
    /// Returns the first non-whitespace character in the buffer, or the first character when the
    /// buffer holds only whitespace. It is only called while the buffer is non-empty.
    /// </summary>
    private char GetFirstNonWhitespace()
    {
        for (int index = 0; index < scriptBuffer.Length; index++)
        {
            char ch = scriptBuffer[index];
            if (!char.IsWhiteSpace(ch))
                return ch;
        }
        return scriptBuffer[0];
    }

    /// <summary>
    /// Sets position, hyperlink, lazy geometry, fill and outline on a frame. TextOnly frames get no
    /// fill and a default outline. A straight line or connector with an arrow at either end and no
    /// fill gets its outline converted into the fill.
    /// </summary>
    private void ApplyShapeSettings(GeometryShape shape, int zOrder, LineShape target, ShapeRenderMode mode)
    {
        ApplyLayout(shape, zOrder, target, groupTransform, mode);
        target.SetHyperlink(CreateHyperlink(shape.Action.Click.GetData(), currentSlide));
        // The geometry is built only when the factory is called, and it reads the shape's adjust
        // values at that time.
        target.SetGeometryFactory(() => BuildGeometry(shape, shape.Geometry.GetAdjustValues(), mode));

        ShapeFormat format = shape.Format;
        if (mode != ShapeRenderMode.TextOnly)
        {
            target.SetFill(PresentationConverter.ConvertFill(format.Fill, this));
            target.SetOutline(PresentationConverter.ConvertLine(format.Outline, this));
        }
        else
        {
            target.SetFill(BackgroundType.None);
            target.SetOutline(default(Bounds));
        }

        bool isLine = shape.EffectiveShapeType == ShapeGeometryType.StraightConnector || shape.EffectiveShapeType == ShapeGeometryType.Line;
        bool hasArrows = shape.Format.Outline.BeginArrow.ArrowType != default || shape.Format.Outline.EndArrow.ArrowType != default;
        if (target.GetFill() == BackgroundType.None & isLine & hasArrows)
            target.SetFill(target.GetOutline().ToFill());
    }

    /// <summary>
    /// Builds the path for a shape. TextOnly mode always uses a plain rectangle. Otherwise the
    /// shape's custom adjusted geometry is used, or the embedded preset for its type. Custom or
    /// default types without geometry pass a null geometry on. Arrow caps come from the outline in
    /// every mode.
    /// </summary>
    internal static ImageScaleState BuildGeometry(GeometryShape shape, IDictionary<string, double> adjustValues, ShapeRenderMode mode)
    {
        ShapeGeometryType geometryType;
        FontProgram geometry;
        if (mode != ShapeRenderMode.TextOnly)
        {
            geometryType = shape.ShapeType;
            geometry = shape.GetCustomGeometry()?.AdjustGeometry;
        }
        else
        {
            geometryType = ShapeGeometryType.Rectangle;
            geometry = null;
        }

        if (geometry == null && geometryType != ShapeGeometryType.Custom && geometryType != default)
            geometry = EmbeddedResourceCache.Load((ResourceId)geometryType);

        DecoratedPathGeometry path = new DecoratedPathGeometry(geometry, adjustValues);
        path.SetStartCap(PresentationConverter.ConvertArrow(shape, shape.Format.Outline.BeginArrow));
        path.SetEndCap(PresentationConverter.ConvertArrow(shape, shape.Format.Outline.EndArrow));
        return new ImageScaleState(path);
    }

    /// <summary>
    /// Copies the document properties into the output metadata. The built-in Application property
    /// becomes the title and other built-ins become string properties named after the enum. Two
    /// custom keys, compared without regard to case, set the author and the default font name; all
    /// other custom properties become object properties.
    /// </summary>
    public static void CopyDocumentProperties(DocumentProperties properties, ImportOptions importOptions)
    {
        foreach (KeyValuePair<BuiltInDocumentProperty, string> property in properties.BuiltIn)
        {
            if (property.Key == BuiltInDocumentProperty.Application)
                importOptions.SetTitle(property.Value);
            else
                importOptions.GetStringProperties().Add(property.Key.ToString(), property.Value);
        }

        foreach (KeyValuePair<string, object> property in properties.Custom)
        {
            if (property.Key.Equals(StringTable.Get(-1061126588), StringComparison.OrdinalIgnoreCase))
                importOptions.SetAuthor(property.Value.ToString());
            else if (property.Key.Equals(StringTable.Get(-1061151400), StringComparison.OrdinalIgnoreCase))
                importOptions.DefaultFontName = property.Value.ToString() ?? string.Empty;
            else
                importOptions.GetObjectProperties().Add(property.Key, property.Value);
        }
    }

    /// <summary>
    /// Stores the alternative text title and description only when each is non-empty; a null
    /// alternative text adds nothing.
    /// </summary>
    public static void CopyAlternativeText(DrawingAlternativeText alternativeText, ImportOptions importOptions)
    {
        if (alternativeText == null)
            return;

        if (!string.IsNullOrEmpty(alternativeText.Title))
            importOptions.GetStringProperties().Add(StringTable.Get(-1060958530), alternativeText.Title);

        if (!string.IsNullOrEmpty(alternativeText.Description))
            importOptions.GetObjectProperties().Add(StringTable.Get(-1060766733), alternativeText.Description);
    }

    /// <summary>
    /// Places a frame in points relative to the top-left margins, in front of text, at the given
    /// z-order. In TextOnly mode it uses the shape's text layout, rotated and flipped on top of the
    /// shape's own layout: text rotation 10 on a shape rotated 30 gives 40, and a horizontally
    /// flipped shape flips unflipped text.
    /// </summary>
    private static void ApplyLayout(VisualDrawing drawing, int zOrder, BreakRule target, GroupTransform transform, ShapeRenderMode mode)
    {
        DrawingLayoutData layout;
        if (mode != ShapeRenderMode.TextOnly)
        {
            layout = drawing.LayoutData;
        }
        else
        {
            // The additions are made on a clone, not on the object returned by GetTextLayoutData.
            layout = ((Shape)drawing).GetTextLayoutData().Clone();
            layout.Rotation += drawing.LayoutData.Rotation;
            layout.FlipHorizontal ^= drawing.LayoutData.FlipHorizontal;
            layout.FlipVertical ^= drawing.LayoutData.FlipVertical;
        }

        // The group transform maps the local layout into page coordinates, including any frame
        // offset.
        transform.ComputeLayout(layout, out double left, out double top, out double width, out double height, out bool flipHorizontal, out bool flipVertical, out double rotation);

        FramePosition position = new FramePosition();
        position.SetHorizontalOffset((HorizontalLength)left);
        position.SetVerticalOffset((LengthOrAlignment)top);
        position.SetHorizontalReference(PositionReference.LeftMargin);
        position.SetVerticalReference(RunKind.TopMargin);
        position.SetZOrder(zOrder);
        position.SetWrap(WrapType.InFrontOfText);
        target.SetPosition(position);

        target.SetSize(new PageSize(width, height));

        FrameTransform frameTransform = new FrameTransform();
        frameTransform.SetFlipHorizontal(flipHorizontal);
        frameTransform.SetFlipVertical(flipVertical);
        frameTransform.SetRotation(rotation);
        target.SetTransform(frameTransform);
    }

    /// <summary>
    /// Turns a click action into a link group, or returns null when there is no action, no action
    /// type or an unsupported type. Local slide targets use the same prefix plus one-based number
    /// as the slide markers.
    /// </summary>
    private static TextGroup CreateHyperlink(ActionData action, Slide slide)
    {
        if (action == null)
            return null;

        TextGroup link = new TextGroup();
        ActionType? actionType = action.ActionType;
        if (!actionType.HasValue)
            return null;

        int slideIndex;
        SlideCollection slides;
        switch (actionType.Value)
        {
            case ActionType.HyperlinkToCustomShow:
                link.SetTargetKind(LinkTargetKind.Local);
                Slide firstShowSlide = Enumerable.FirstOrDefault<Slide>(((CustomSlideShow)action.Target).Slides);
                // An empty custom show links to the current slide instead of to its first slide.
                slideIndex = slide.Presentation.Slides.IndexOf(firstShowSlide ?? slide) + 1;
                link.SetTarget(string.Concat(StringTable.Get(-1061151242), slideIndex.ToString()));
                return link;
            case ActionType.HyperlinkToWebPage:
                link.SetTargetKind(LinkTargetKind.Web);
                link.SetTarget((string)action.Target);
                return link;
            case ActionType.HyperlinkToOtherPresentation:
            case ActionType.HyperlinkToFile:
            case ActionType.RunProgram:
                link.SetTargetKind(LinkTargetKind.File);
                link.SetTarget((string)action.Target);
                return link;
            case ActionType.HyperlinkToFirstSlide:
                link.SetTargetKind(LinkTargetKind.Local);
                link.SetTarget(StringTable.Get(-1061151062));
                return link;
            case ActionType.HyperlinkToLastSlide:
                link.SetTargetKind(LinkTargetKind.Local);
                slideIndex = slide.Presentation.Slides.Count;
                link.SetTarget(string.Concat(StringTable.Get(-1061151242), slideIndex.ToString()));
                return link;
            case ActionType.HyperlinkToNextSlide:
                link.SetTargetKind(LinkTargetKind.Local);
                slides = slide.Presentation.Slides;
                int currentIndex = slides.IndexOf(slide);
                // Links to the slide after the current one, or back to itself on the last slide.
                // With 5 slides, index 1 gives 3 and index 4 gives 4 + 2 - 1 = 5.
                slideIndex = currentIndex + 2 - (currentIndex == slides.Count - 1 ? 1 : 0);
                link.SetTarget(string.Concat(StringTable.Get(-1061151242), slideIndex.ToString()));
                return link;
            case ActionType.HyperlinkToPreviousSlide:
                link.SetTargetKind(LinkTargetKind.Local);
                slides = slide.Presentation.Slides;
                int ownIndex = slides.IndexOf(slide);
                // The zero-based own index equals the one-based number of the previous slide, so
                // index 3 gives 3. The first slide links to itself.
                slideIndex = ownIndex + (ownIndex == 0 ? 1 : 0);
                link.SetTarget(string.Concat(StringTable.Get(-1061151242), slideIndex.ToString()));
                return link;
            case ActionType.HyperlinkToSlide:
                link.SetTargetKind(LinkTargetKind.Local);
                // A slide not found in the collection gives index -1, so the target number becomes
                // 0.
                slideIndex = slide.Presentation.Slides.IndexOf((Slide)action.Target) + 1;
                link.SetTarget(string.Concat(StringTable.Get(-1061151242), slideIndex.ToString()));
                return link;
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns true when the slide's position meets the free-limit condition, and in that case adds
    /// a named banner to the slide unless a drawing with that name already exists. The banner is a
    /// borderless rectangle spanning the slide width. It resizes to fit its text and holds two
    /// centred paragraphs of bold 12 pt colored runs that include web links.
    /// </summary>
    private static bool AddTrialWatermark(Slide slide)
    {
        bool limitExceeded = false;
        PresentationDocument document = slide.Presentation;
        int index = document.Slides.IndexOf(slide);

        if (index >= document.FreeLimitBase - document.FreeLimitOffset - 145 ||
            document.FreeLimitChecksum != document.FreeLimitBase * 47 + document.FreeLimitOffset * 59 && index >= 5)
        {
            limitExceeded = true;
            if (slide.Content.Drawings.FindByName(StringTable.Get(-1061158204)) != null)
                return limitExceeded;

            Shape banner = new Shape(slide);
            banner.Name = StringTable.Get(-1061158204);
            banner.SetSystemShape(true);
            // The height starts at 0; the resize-to-fit setting below sizes the shape to its text.
            banner.LayoutData = new DrawingLayoutData(0L, 0L, (long)document.SlideSize.Width, 0L);
            banner.ShapeType = ShapeGeometryType.Rectangle;
            FormatCacheHelper.Apply<ShapeFormatData>(banner, new ShapeFormatData
            {
                Fill = FillTypes.NoFill,
                TextBox = new TextBoxFormatData
                {
                    Wrap = true,
                    ColumnRightToLeft = false,
                    AutoFit = TextAutoFit.ResizeShapeToFitText
                }
            });

            TextBox textBox = banner.Text;
            TextParagraph firstParagraph = textBox.AddParagraph();
            TextParagraphFormatData paragraphFormat = new TextParagraphFormatData { Alignment = HorizontalAlignment.Center };
            FormatCacheHelper.Apply<TextParagraphFormatData>(firstParagraph, paragraphFormat);

            TextRun leadingRun = firstParagraph.AddRun(StringTable.Get(-1061158061));
            TextCharacterFormatData textFormat = new TextCharacterFormatData
            {
                Language = StringTable.Get(-1060858716),
                Size = (long)Length.From(12d, LengthUnit.Point),
                Bold = true,
                Dirty = false,
                SmartTagClean = false,
                Fill = new SolidFillFormatData { Color = new RgbHexColor(16711680, null) }
            };
            FormatCacheHelper.Apply<TextCharacterFormatData>(leadingRun, textFormat);

            TextRun firstLinkRun = firstParagraph.AddRun(StringTable.Get(-1061158390));
            // The link runs use a clone of the shared text format with only a click hyperlink
            // added, so the plain runs keep no link.
            TextCharacterFormatData linkFormat = (TextCharacterFormatData)textFormat.Clone();
            linkFormat.ClickHyperlink = new ActionData { ActionType = ActionType.HyperlinkToWebPage, Target = StringTable.Get(-1061158379) };
            FormatCacheHelper.Apply<TextCharacterFormatData>(firstLinkRun, linkFormat);
            FormatCacheHelper.Apply<TextCharacterFormatData>(firstParagraph.AddRun(StringTable.Get(-1061158316)), textFormat);

            TextParagraph secondParagraph = textBox.AddParagraph();
            FormatCacheHelper.Apply<TextParagraphFormatData>(secondParagraph, paragraphFormat);
            FormatCacheHelper.Apply<TextCharacterFormatData>(secondParagraph.AddRun(StringTable.Get(-1061157751)), textFormat);

            TextRun secondLinkRun = secondParagraph.AddRun(StringTable.Get(-1061158131));
            linkFormat = (TextCharacterFormatData)textFormat.Clone();
            linkFormat.ClickHyperlink = new ActionData { ActionType = ActionType.HyperlinkToWebPage, Target = StringTable.Get(-1061158039) };
            FormatCacheHelper.Apply<TextCharacterFormatData>(secondLinkRun, linkFormat);
            FormatCacheHelper.Apply<TextCharacterFormatData>(secondParagraph.AddRun(StringTable.Get(-1060721481)), textFormat);

            // The end-of-paragraph format is a further clone with SmartTagClean cleared, so the
            // run formats already applied are not changed.
            textFormat = (TextCharacterFormatData)textFormat.Clone();
            textFormat.SmartTagClean = null;
            secondParagraph.SetEndParagraphFormat(textFormat);

            // The banner is added to the slide itself, which modifies the presentation, and it is
            // converted together with the rest of the slide's drawings.
            slide.Content.Drawings.Add(banner);
        }

        return limitExceeded;
    }

    /// <summary>
    /// Per-split cache of one font for each script category, created on first use. Only the sample
    /// character of the first segment of a category affects the font; later segments of that
    /// category reuse it. Any category other than the three named ones uses the Latin slot.
    /// </summary>
    private struct ScriptFontCache
    {
        private readonly TextCharacterFormat format;
        private readonly ConversionContext owner;
        private Paint2 latinFont;
        private Paint2 eastAsianFont;
        private Paint2 complexScriptFont;
        private Paint2 symbolFont;

        public ScriptFontCache(TextCharacterFormat format, ConversionContext owner)
        {
            this.format = format;
            this.owner = owner;
            latinFont = null;
            eastAsianFont = null;
            complexScriptFont = null;
            symbolFont = null;
        }

        public Paint2 GetFont(ScriptCategory script, char sample)
        {
            switch (script)
            {
                case ScriptCategory.EastAsian:
                    return GetFont(ref eastAsianFont, script, sample);
                case ScriptCategory.ComplexScript:
                    return GetFont(ref complexScriptFont, script, sample);
                case ScriptCategory.Symbol:
                    return GetFont(ref symbolFont, script, sample);
                default:
                    return GetFont(ref latinFont, script, sample);
            }
        }

        /// <summary>
        /// The slot is passed by ref, so the cached font is stored in this struct's own field. This
        /// only persists because SplitByScript holds the struct in a single variable.
        /// </summary>
        private Paint2 GetFont(ref Paint2 cachedFont, ScriptCategory script, char sample)
        {
            if (cachedFont == null)
                cachedFont = PresentationConverter.ConvertCharacterWithScript(format, script, sample, owner.styles.GetFonts(), owner.FontMap, owner, owner.fontScale);
            return cachedFont;
        }
    }

    /// <summary>
    /// Immutable accumulated transform of the groups that enclose a drawing: scale factors, flips,
    /// rotation and a matrix for mapping centre points. Frame-relative transforms also carry an
    /// offset. Identity is a shared instance compared by reference.
    /// </summary>
    private sealed class GroupTransform
    {
        private readonly double scaleX;
        private readonly double scaleY;
        private readonly double rotation;
        private readonly double offsetX;
        private readonly double offsetY;
        private readonly bool flipHorizontal;
        private readonly bool flipVertical;
        private readonly bool frameRelative;
        private readonly Matrix3x2 matrix;

        /// <summary>
        /// Used only for Identity: scale 1, identity matrix, no flips, zero rotation and zero
        /// offsets.
        /// </summary>
        private GroupTransform()
        {
            scaleX = 1d;
            scaleY = 1d;
            matrix = Matrix3x2.Identity;
        }

        /// <summary>
        /// Builds a group's transform on top of its parent's. A frame-relative transform under a
        /// non-identity parent takes over the parent's offsets and starts again from Identity. When
        /// the group's layout differs from its children's bounds, or the transform is
        /// frame-relative, the scale and rotation are combined; otherwise the group adds nothing
        /// and the parent's values are copied.
        /// </summary>
        public GroupTransform(GroupTransform parent, GroupShape group, bool relativeToFrame = false)
        {
            frameRelative = relativeToFrame || parent.frameRelative;
            offsetX = group.Layout.Left.To(LengthUnit.Point);
            offsetY = group.Layout.Top.To(LengthUnit.Point);

            // Inside an embedded frame the offset comes from the enclosing frame, and the nested
            // transform no longer multiplies in the parent's scale.
            if (relativeToFrame && parent != Identity)
            {
                offsetX = parent.offsetX;
                offsetY = parent.offsetY;
                parent = Identity;
            }

            if (group.HasLayoutData || group.Drawings.HasChildLayout() || frameRelative)
            {
                DrawingLayoutData layout = group.LayoutData;
                DrawingLayoutData childBounds = group.Drawings.GetChildBounds();
                if (!layout.Equals(childBounds) || frameRelative)
                {
                    Combine(parent, layout, childBounds, out scaleX, out scaleY, out flipHorizontal, out flipVertical, out rotation, out matrix);
                    return;
                }
            }

            scaleX = parent.scaleX;
            scaleY = parent.scaleY;
            flipHorizontal = parent.flipHorizontal;
            flipVertical = parent.flipVertical;
            rotation = parent.rotation;
            matrix = parent.matrix;
        }

        public static readonly GroupTransform Identity = new GroupTransform();

        /// <summary>
        /// Builds a scale matrix from the group bounds and the children's bounds, reads the scale
        /// factors from it, then multiplies in the group's rotation and flips around its bounds.
        /// When the parent is not Identity, the parent's scale, flips and rotation are folded in
        /// and its matrix is multiplied in last.
        /// </summary>
        private static void Combine(GroupTransform parent, DrawingLayoutData layout, DrawingLayoutData childBounds, out double combinedScaleX, out double combinedScaleY, out bool combinedFlipH, out bool combinedFlipV, out double combinedRotation, out Matrix3x2 combinedMatrix)
        {
            Bounds3 bounds = layout.ToRect();
            combinedMatrix = Annotation4.CreateScaleMatrix(bounds, childBounds.ToRect());
            // The scale factors are read before the rotation matrix is multiplied in, so they hold
            // pure scale.
            combinedScaleX = combinedMatrix.M11;
            combinedScaleY = combinedMatrix.M22;
            combinedFlipH = layout.FlipHorizontal;
            combinedFlipV = layout.FlipVertical;
            combinedRotation = Matrix3x2Factory.NormalizeAngle(layout.RotationDegrees);

            Matrix3x2 rotationMatrix = Annotation4.CreateRotationMatrix(bounds, combinedRotation, combinedFlipH, combinedFlipV, PositionAnchor.Undefined, PositionAnchor.Undefined);
            MatrixHelper.Multiply(ref combinedMatrix, in rotationMatrix);

            if (parent == Identity)
                return;

            ApplyTransform(parent.scaleX, parent.scaleY, parent.flipHorizontal, parent.flipVertical, parent.rotation, ref combinedScaleX, ref combinedScaleY, ref combinedFlipH, ref combinedFlipV, ref combinedRotation);
            MatrixHelper.Multiply(ref combinedMatrix, in parent.matrix);
        }

        /// <summary>
        /// Maps a local layout to page points. A null layout gives all zeros, and a frame-relative
        /// transform adds its offsets first. For a non-identity transform, the size is scaled, the
        /// flips are XORed and the group rotation is added to the angle. The layout's centre is
        /// then mapped through the matrix and left and top are recomputed from it, so the shape
        /// turns and scales around its own centre. For example, left 10, top 20, width 40 and
        /// height 30 give the centre (30, 35), and with scale 2 the new left is the mapped centre X
        /// minus 40.
        /// </summary>
        public void ComputeLayout(DrawingLayoutData layout, out double left, out double top, out double width, out double height, out bool flipH, out bool flipV, out double angle)
        {
            if (layout == null)
            {
                left = top = width = height = 0d;
                flipH = false;
                flipV = false;
                angle = 0d;
            }
            else
            {
                left = layout.Left.To(LengthUnit.Point);
                top = layout.Top.To(LengthUnit.Point);
                width = layout.Width.To(LengthUnit.Point);
                height = layout.Height.To(LengthUnit.Point);
                flipH = layout.FlipHorizontal;
                flipV = layout.FlipVertical;
                angle = Matrix3x2Factory.NormalizeAngle(layout.RotationDegrees);
            }

            if (frameRelative)
            {
                left += offsetX;
                top += offsetY;
            }

            if (this == Identity)
                return;

            double effectiveScaleX = scaleX;
            double effectiveScaleY = scaleY;
            // The scale axes are chosen from the shape's own angle before the group rotation is
            // added to it.
            AdjustForRotation(flipHorizontal, flipVertical, ref effectiveScaleX, ref effectiveScaleY, ref angle);

            Vector2 center = Matrix3x2Factory.CreateVector(left + width / 2d, top + height / 2d);
            ApplyTransform(effectiveScaleX, effectiveScaleY, flipHorizontal, flipVertical, rotation, ref width, ref height, ref flipH, ref flipV, ref angle);
            center = MatrixHelper.Transform(in matrix, in center);

            left = center.X - width / 2d;
            top = center.Y - height / 2d;
        }

        /// <summary>
        /// Scales width and height, XORs the flips and adds the group rotation, normalising the
        /// angle.
        /// </summary>
        private static void ApplyTransform(double factorX, double factorY, bool parentFlipH, bool parentFlipV, double parentRotation, ref double width, ref double height, ref bool flipH, ref bool flipV, ref double angle)
        {
            width *= factorX;
            flipH ^= parentFlipH;
            height *= factorY;
            flipV ^= parentFlipV;
            angle = Matrix3x2Factory.NormalizeAngle(angle + parentRotation);
        }

        /// <summary>
        /// Swaps the scale factors when the angle is in [45, 135) or [225, 315), because the
        /// shape's width then lies along the group's vertical axis. For example, angle 90 with
        /// scale (2, 1) gives (1, 2), while angle 200 keeps (2, 1). When exactly one group flip is
        /// set, the angle is negated and normalised.
        /// </summary>
        private static void AdjustForRotation(bool flipH, bool flipV, ref double factorX, ref double factorY, ref double angle)
        {
            double current = angle;
            bool swapAxes = current >= 45d && (current < 135d || current >= 225d && current < 315d);

            if (swapAxes)
            {
                double swap = factorX;
                factorX = factorY;
                factorY = swap;
            }

            if (flipH != flipV)
                angle = Matrix3x2Factory.NormalizeAngle(-angle);
        }
    }

    /// <summary>
    /// Full converts a shape with its text. DiscardText makes ConvertGeometryShape emit the body
    /// without text. TextOnly uses a rectangle without fill or outline, positioned by the text
    /// layout data.
    /// </summary>
    internal enum ShapeRenderMode
    {
        Full = 0,
        DiscardText = 1,
        TextOnly = 2,
    }
}

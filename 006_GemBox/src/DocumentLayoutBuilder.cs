/*
 * Turns a document model into a flow layout tree for pagination. BuildDocument creates the root
 * layout and walks the sections in order. For each section, LayoutSection lays out the body,
 * headers and footers through LayoutBlocks, which sends paragraphs to TagCreator and tables to
 * TableLayoutBuilder. Each finished section is merged into the layout after its break kind is
 * adjusted and trailing page breaks or empty items are dropped from the previous section. Shared
 * mutable state ties the steps together: a paragraph budget, table nesting counters, body and
 * header flags that callers set before LayoutBlocks, and the note numbering object.
 * CreateDrawingFrame and CreateFieldFrame reuse the same setup to wrap a single floating drawing
 * in its own one-section layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;

internal sealed partial class DocumentLayoutBuilder : WriterState
{
    private readonly Paginator paginator;
    internal readonly PaginatorOptions Options;

    private readonly IProgressTracker progressTracker;

    /// <summary>
    /// Lazily created by GetImageCache when the constructor receives null.
    /// </summary>
    private ListItemMap imageCache;

    private readonly TagCreator tagCreator;

    /// <summary>
    /// Holds footnote and endnote counters, their settings, pending endnote marks and note
    /// references; it is shared with TagCreator, so both sides read and advance the same numbering.
    /// </summary>
    private readonly NoteNumbering2 noteSetup;

    /// <summary>
    /// True only while the entries of a table of entries are laid out; it is passed to every
    /// LayoutParagraph call.
    /// </summary>
    private bool shouldConsiderSectionsBreaks;

    /// <summary>
    /// While true, each paragraph laid out consumes one unit of minRemainingContentBoxes.
    /// LayoutSection and the table-of-entries path set it; header and footer layout clears it and
    /// does not restore it.
    /// </summary>
    private bool isLayousBodyCondition;

    /// <summary>
    /// While true, a paragraph with page-break-before, or a table whose first cell starts with one,
    /// ends the current LayoutBlocks call early.
    /// </summary>
    private bool isLayoutHeaderCondition;

    /// <summary>
    /// Paragraph budget, counted down by body paragraphs. The value -1 stops all further block and
    /// section layout. Values below -1 mean layout continues, but each later section gets the
    /// replacement header.
    /// </summary>
    private int minRemainingContentBoxes;

    /// <summary>
    /// Current table nesting depth: LayoutBlocks raises it before laying out a table and lowers it
    /// afterwards, so the outermost table sees 1.
    /// </summary>
    private int remainingContentBoxes;

    /// <summary>
    /// Changed only through AdjustNestingDepth by callers outside this class; IsAtTableDepth
    /// compares it with the table depth.
    /// </summary>
    private int remainingContentVerticalOffset;

    private bool isFirstPageFreeTrialMessageAppended;

    /// <summary>
    /// Source of NextSequence; it starts at 0, so the first number handed out is 1.
    /// </summary>
    private int sequence;

    internal readonly bool TrialMode;

    private readonly BestFitIndex<Stream> properFontStreamCache = new BestFitIndex<Stream>(null);

    /// <summary>
    /// Filled in BuildDocument with the laid-out unreferenced footnotes; returned by reference
    /// through GetNotes.
    /// </summary>
    private readonly List<Element4> notes = new List<Element4>();

    private ParagraphStyle documentDefaultParagraphStyle;

    public ParagraphStyle GetParagraphStyle()
        => this.documentDefaultParagraphStyle;

    private void SetDocumentDefaultParagraphStyle(ParagraphStyle value)
    {
        this.documentDefaultParagraphStyle = value;
    }

    public BestFitIndex<Stream> GetStreamHolder()
        => this.properFontStreamCache;

    public List<Element4> GetNotes()
        => this.notes;

    public bool IsInTable()
        => this.remainingContentBoxes > 0;

    /// <summary>
    /// True for flattened OOXML documents whose compatibility mode is below 15. The trailing
    /// page-break and empty-item rules below branch on this flag.
    /// </summary>
    internal bool IsCompatibilityLegacy()
        => this.DocumentModelRef.Settings.IsFlattenedOoxmlDocument() && this.DocumentModelRef.Settings.CompatibilityMode < 15;

    /// <summary>
    /// True when the externally adjusted depth equals the depth of tables being laid out here; both
    /// start at 0, so it is also true outside any table.
    /// </summary>
    public bool IsAtTableDepth()
        => this.remainingContentVerticalOffset == this.remainingContentBoxes;

    internal void AdjustNestingDepth(bool increment)
    {
        if (increment)
            this.remainingContentVerticalOffset++;
        else
            this.remainingContentVerticalOffset--;
    }

    internal IProgressTracker GetProgressTracker()
        => this.progressTracker;

    /// <summary>
    /// Only documentModel is checked for null; the other arguments are stored as given.
    /// </summary>
    public DocumentLayoutBuilder(
        DocumentModel documentModel, Paginator paginator, PaginatorOptions options,
        ListItemMap imageCache, IProgressTracker progressTracker,
        bool trialMode, bool considerSectionBreaks)
    {
        this.DocumentModelRef = documentModel ?? throw new ArgumentNullException(nameof(documentModel));
        this.paginator = paginator;
        this.imageCache = imageCache;
        this.Options = options;
        this.progressTracker = progressTracker;
        this.noteSetup = new NoteNumbering2();

        // LayoutBlocks and NextSequence are handed over as delegates, so TagCreator can call back
        // into this builder for nested blocks and shared sequence numbers.
        this.tagCreator = new TagCreator(this, this.paginator, this.imageCache, this.LayoutBlocks, this.NextSequence, options, this.noteSetup, new FieldContext(documentModel), considerSectionBreaks);

        this.SetDocumentDefaultParagraphStyle(documentModel.Styles.GetDefaultParagraphStyle());

        this.TrialMode = trialMode;
    }

    /// <summary>
    /// Must run after construction. It mutates the budget, note counters and the removable-item
    /// state of earlier sections, so calling it twice on the same builder continues from the state
    /// left by the first call.
    /// </summary>
    public DocumentLayout BuildDocument()
    {
        SectionLayout2 generalContainer;
        var layout = this.CreateDocumentLayout();

        // For example, a limit of 500 and an offset of 100 give a budget of 270; a limit of 100
        // with offset 0 gives -30, which becomes int.MaxValue.
        this.minRemainingContentBoxes = this.DocumentModelRef.LicenseLimit - this.DocumentModelRef.LicenseOffset - 130;
        if (this.minRemainingContentBoxes < 0)
            this.minRemainingContentBoxes = int.MaxValue;

        // When the stored checksum does not match this combination of limit and offset, the budget
        // is forced down to 20 paragraphs.
        if (this.DocumentModelRef.LicenseChecksum != this.DocumentModelRef.LicenseLimit * 47 + this.DocumentModelRef.LicenseOffset * 59)
            this.minRemainingContentBoxes = 20;

        // Document-wide start values are set once here. Sections whose numbering restarts
        // overwrite them later, while continuous numbering keeps counting across sections.
        this.noteSetup.SetFootnoteCounter(this.DocumentModelRef.Settings.Footnote.StartAt);
        this.noteSetup.SetEndnoteCounter(this.DocumentModelRef.Settings.Endnote.StartAt);
        // Unreferenced footnotes are laid out before any section, with whatever body and header
        // flags are set at this point, and kept in the notes list rather than in a section.
        if (this.DocumentModelRef.Settings.Footnote.UnreferencedNotes != null)
        {
            foreach (var item in this.DocumentModelRef.Settings.Footnote.UnreferencedNotes)
                this.GetNotes().Add(this.LayoutNote(item.Value.Item1));
        }

        generalContainer = null;
        foreach (var section in this.DocumentModelRef.Sections)
        {
            // A budget of exactly -1 means the Stop action fired, so the remaining sections are
            // skipped and the layout keeps only the sections built so far.
            if (this.minRemainingContentBoxes == -1)
                continue;

            this.tagCreator.currentSection = section;

            // Footnotes and endnotes that belong to this section setup.
            this.noteSetup.SetFootnoteSettings(section.FootnoteSettings);
            if (this.noteSetup.GetFootnoteSettings().Numbering == NoteNumbering.RestartEachSection)
                this.noteSetup.SetFootnoteCounter(this.noteSetup.GetFootnoteSettings().StartAt);

            this.noteSetup.SetEndnoteSettings(section.EndnoteSettings);
            if (this.noteSetup.GetEndnoteSettings().Numbering == NoteNumbering.RestartEachSection)
                this.noteSetup.SetEndnoteCounter(this.noteSetup.GetEndnoteSettings().StartAt);

            // The new section is built before it is added, so the calls below still see the
            // previous section as the layout's last one.
            generalContainer = this.LayoutSection(section);

            bool isSameParagraph;
            // Trims a trailing page break, and at most one empty item after it, from the previous
            // section. When something was removed and this section is continuous, the section is
            // promoted to a next-page break so the page change is not lost.
            if (RemoveTrailingPageBreak(layout, this.IsCompatibilityLegacy(), out isSameParagraph) &&
                generalContainer.GetRenderSettings().GetLayout() == SectionBreakKind.Continuous)
            {
                generalContainer.GetRenderSettings().SetLayout(SectionBreakKind.BreakNextPage);
            }

            // A continuous section whose enabled flag or MinX/MinY differs from the previous
            // section's also has to start on a new page.
            if (generalContainer.GetRenderSettings().GetLayout() == SectionBreakKind.Continuous &&
                HasDifferentPageSettings(layout, generalContainer.GetRenderSettings()))
            {
                generalContainer.GetRenderSettings().SetLayout(SectionBreakKind.BreakNextPage);
            }

            // Only when this section stays on the same page is the previous section's trailing
            // empty item dropped. The item is kept when the removed page break belonged to that
            // same paragraph.
            if (generalContainer.GetRenderSettings().GetLayout() == SectionBreakKind.Continuous ||
                generalContainer.GetRenderSettings().GetLayout() == default(SectionBreakKind))
            {
                if (!isSameParagraph && EndsWithEmptyItem(layout, this.IsCompatibilityLegacy()))
                    layout.GetSections().LastItem.GetBlocks().RemoveLast();
            }

            layout.GetSections().Add(generalContainer);

            // Endnotes placed at section end are flushed into this section right away; the call
            // also clears the marks, so the final flush below does not repeat them.
            if (this.noteSetup.HasEndnoteMarks() && this.noteSetup.GetEndnoteSettings().Location == NoteLocation.EndOfSection)
                this.AddRemainingContentToLayout(generalContainer);
        }

        // Any endnotes still pending, such as those placed at document end, are appended to the
        // last section built.
        if (this.noteSetup.HasEndnoteMarks())
            this.AddRemainingContentToLayout(generalContainer);

        // Must run after all notes are numbered, because it copies the final note numbers into
        // reference fields.
        this.CorrectLayoutTableFormats();
        RemoveTrailingSectionBreak(layout, this.IsCompatibilityLegacy());

        return layout;
    }

    /// <summary>
    /// Full mode asks TagCreator for the complete drawing element rather than a reduced one.
    /// </summary>
    public FloatingDrawing CreateFloatingDrawing(DrawingElement drawing)
    {
        return this.tagCreator.CreateElement(drawing, TagCreator.ContentMode.Full);
    }

    internal ListItemMap GetImageCache()
        => this.imageCache ?? (this.imageCache = this.DocumentModelRef.CreateListItemMap(false));

    public DocumentLayout CreateDrawingFrame(DrawingElement drawing, out FloatingDrawing floatingDrawing)
    {
        // The lambda delays drawing creation until the frame layout and its empty item exist.
        var result = this.CreateWrappedFrame(
                      () => this.CreateFloatingDrawing(drawing));
        floatingDrawing = result.Item2;
        return result.Item1;
    }

    /// <summary>
    /// TagCreator.CreateBarcode can return null, which makes CreateWrappedFrame return null; both
    /// outputs are then null.
    /// </summary>
    public DocumentLayout CreateFieldFrame(
        Field field, out FloatingDrawing floatingDrawing)
    {
        var result = this.CreateWrappedFrame(
                      () => TagCreator.CreateBarcode(field));
        floatingDrawing = result?.Item2;
        return result?.Item1;
    }

    /// <summary>
    /// Builds a standalone layout with one flow section holding one empty item, then adds the
    /// supplied drawing to it. Returns null and discards the layout when the factory gives no
    /// drawing.
    /// </summary>
    public Tuple<DocumentLayout, FloatingDrawing> CreateWrappedFrame(
        Func<FloatingDrawing> addDrawingReplacement)
    {
        var layout = this.CreateFrameLayout();

        // The budget is recomputed here and overwrites any budget an earlier BuildDocument call on
        // this builder had used up.
        this.minRemainingContentBoxes = this.DocumentModelRef.LicenseLimit - this.DocumentModelRef.LicenseOffset - 130;
        if (this.minRemainingContentBoxes < 0)
            this.minRemainingContentBoxes = int.MaxValue;

        // A checksum mismatch under this formula also forces the budget to 20.
        if (this.DocumentModelRef.LicenseChecksum != this.DocumentModelRef.LicenseLimit * 31 + this.DocumentModelRef.LicenseOffset)
            this.minRemainingContentBoxes = 20;

        var section = new SectionLayout2(LayoutKind.Flow);
        layout.GetSections().Add(section);
        var container = new LayoutItem2();
        section.GetBlocks().Add(container);

        var drawing = addDrawingReplacement.Invoke();

        if (drawing == null)
            return null;

        // Zero wrap distances and the placement below pin the drawing at offset 0 from the page
        // origin, in front of text, on the default layer.
        drawing.GetWrapDistances().SetAll(0d);

        var settings = new WriterState2();
        settings.SetFrameSettings((HorizontalPosition2)0d);
        settings.SetPaletteSettings((PointOffset)0d);
        settings.SetDitherSettings(MeasureUnit.Page);
        settings.SetMetadataSettings(VerticalAnchorKind.Page);
        settings.SetTransparencySettings(ImageWrapMode.InFrontOfText);
        settings.SetDisposalSettings(AnchorLayer.Default);
        drawing.SetPlacement(settings);

        container.Elements.AddItem(drawing);

        return new Tuple<DocumentLayout, FloatingDrawing>(layout, drawing);
    }

    /// <summary>
    /// Same base settings as CreateDocumentLayout, but without the gallery flag, document
    /// properties or view options, since a frame holds only one drawing.
    /// </summary>
    private DocumentLayout CreateFrameLayout()
    {
        var layout = new DocumentLayout(LayoutKind.Flow);
        layout.SetDefaultParagraphLayout(DocumentConverter2.ToParagraphLayout(this.DocumentModelRef.DefaultParagraphFormat, null, null, this.DocumentModelRef, false, this, this.paginator.GetFontContext()));
        layout.SetDecimalSeparator(this.DocumentModelRef.Settings.DecimalSeparator);
        layout.SetDefaultTabStop(this.DocumentModelRef.Settings.DefaultTabStop);
        layout.SetCompatibilityMode(this.DocumentModelRef.Settings.CompatibilityMode);
        layout.SetCompatibilityOptions(this.DocumentModelRef.Settings.GetCompatibilityOptions());
        layout.SetLegacyLayout(this.DocumentModelRef.Settings.IsLegacyFormat() && this.DocumentModelRef.Settings.UsesLegacyLayout());
        layout.SetSource(this.DocumentModelRef);

        this.ApplyDefaultCharacterLayouts(layout);
        return layout;
    }

    private DocumentLayout CreateDocumentLayout()
    {
        var layout = new DocumentLayout(LayoutKind.Flow);
        layout.SetDefaultParagraphLayout(DocumentConverter2.ToParagraphLayout(this.DocumentModelRef.DefaultParagraphFormat, null, null, this.DocumentModelRef, false, this, this.paginator.GetFontContext()));
        layout.SetDecimalSeparator(this.DocumentModelRef.Settings.DecimalSeparator);
        layout.SetDefaultTabStop(this.DocumentModelRef.Settings.DefaultTabStop);
        layout.SetCompatibilityMode(this.DocumentModelRef.Settings.CompatibilityMode);
        layout.SetCompatibilityOptions(this.DocumentModelRef.Settings.GetCompatibilityOptions());
        layout.SetLegacyLayout(this.DocumentModelRef.Settings.IsLegacyFormat() && this.DocumentModelRef.Settings.UsesLegacyLayout());
        layout.SetSource(this.DocumentModelRef);
        // Scans the document's inline and block content controls once; true when any of their
        // gallery properties equals the resource-defined name.
        layout.SetHasGalleryControls(HasGalleryContentControls(this.DocumentModelRef));

        // Document properties and the prefix go into the layout's session values.
        var values = layout.GetSessionValues();
        ApplyDocumentProperties(this.DocumentModelRef.DocumentProperties, values);
        values.SetPrefix(this.DocumentModelRef.GetPrefix());

        // Only FullScreen and Bookmarks change session values; other view types leave the
        // defaults.
        switch (this.DocumentModelRef.ViewOptions.ViewType)
        {
            case ViewType.FullScreen:
                values.SetEnabled(true);
                break;
            case ViewType.Bookmarks:
                values.SetHidden(true);
                break;
        }

        this.ApplyDefaultCharacterLayouts(layout);
        return layout;
    }

    private static bool HasGalleryContentControls(DocumentModel document)
    {
        return document.GetChildElements(true, ElementType.InlineContentControl, ElementType.BlockContentControl)
            .Cast<IContentControl>()
            .Any(control => control.Properties.Gallery == ResourceStrings.GetString(-1864895472));
    }

    /// <summary>
    /// True only when the last section has at least two blocks, its last block is an item with
    /// nothing but spacers or ownerless default markers, and the block before it is not a
    /// container. In legacy mode the check also fails when that earlier block is a page break.
    /// </summary>
    private static bool EndsWithEmptyItem(DocumentLayout layout, bool isLegacy)
    {
        var section = layout.GetSections().LastItem;
        if (section == null || section.GetBlocks().Count <= 1)
            return false;

        var lastItem = section.GetBlocks().LastItem as LayoutItem2;
        if (lastItem == null || !ContainsOnlySpacers(lastItem))
            return false;

        var previous = section.GetBlocks()[section.GetBlocks().Count - 2];
        if (previous is LayoutContainer)
            return false;

        if (isLegacy)
        {
            var sectionBreak = previous as SectionBreak;
            if (sectionBreak != null && sectionBreak.IsPageBreak())
                return false;
        }

        return true;
    }

    /// <summary>
    /// An item with no elements also counts as only spacers and returns true.
    /// </summary>
    private static bool ContainsOnlySpacers(LayoutItem2 item)
    {
        using (var cursor = item.Elements.GetCursor())
        {
            while (cursor.MoveNext())
            {
                var element = cursor.Current;
                if (element is LayoutSpacer)
                    continue;

                var marker = element as LayoutMarker;
                // A default-kind marker with no owner is ignored only when the item itself sits
                // inside a container; otherwise it counts as real content.
                if (marker != null && marker.GetKind() == default && element.GetOwner() == null && item.GetContainer() != null)
                    continue;

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Removes the trailing page-break group counted by CountTrailingBreakItems from the last
    /// section and returns true when anything was removed. isSameParagraph reports whether the
    /// removed page break came from a special character inside the paragraph that now ends the
    /// section.
    /// </summary>
    private static bool RemoveTrailingPageBreak(DocumentLayout layout, bool isLegacy, out bool isSameParagraph)
    {
        isSameParagraph = false;

        var section = layout.GetSections().LastItem;
        if (section == null)
            return false;

        int count = CountTrailingBreakItems(section);
        // Legacy layout keeps a page break followed by an empty item untouched.
        if (count == 0 || isLegacy && count > 1)
            return false;

        var blocks = section.GetBlocks();
        // This is the page break block in both cases: alone for count 1, and before the empty item
        // for count 2.
        var firstRemoved = blocks[blocks.Count - count];
        for (int i = 0; i < count; i++)
            blocks.RemoveLast();

        bool result = false;
        // For count 1, the same-paragraph test runs only when the block before the new last block
        // is also a page break; for count 2 it always runs.
        bool hasPageBreakBefore = count > 1;
        if (!hasPageBreakBefore && blocks.Count > 1)
        {
            var sectionBreak = blocks[blocks.Count - 2] as SectionBreak;
            hasPageBreakBefore = sectionBreak != null && sectionBreak.IsPageBreak();
        }

        if (hasPageBreakBefore)
        {
            var lastItem = blocks.LastItem as LayoutItem2;
            var paragraph = lastItem?.GetSource() as Paragraph;
            var specialCharacter = paragraph != null ? firstRemoved.GetSource() as SpecialCharacter : null;
            if (specialCharacter != null)
                result = specialCharacter.GetParentElements(ElementType.Paragraph).FirstOrDefault() == paragraph;
        }

        isSameParagraph = result;
        return true;
    }

    /// <summary>
    /// Returns 1 when the last block is a page break and 2 when it is one empty item after a page
    /// break. Example: blocks [P, PB] give 1 and [P, PB, E] give 2, while [P, PB, E, E], [P] and an
    /// empty section all give 0.
    /// </summary>
    private static int CountTrailingBreakItems(SectionLayout2 section)
    {
        var blocks = section.GetBlocks();
        int index = blocks.Count - 1;
        int count = 1;
        while (index >= 0)
        {
            var node = blocks[index];

            var sectionBreak = node as SectionBreak;
            if (sectionBreak != null && sectionBreak.IsPageBreak())
                return count;

            var item = node as LayoutItem2;
            if (item == null)
                return 0;

            if (item.Elements.Any())
                return 0;

            if (count > 1)
                return 0;

            index--;
            count++;
        }

        return 0;
    }

    /// <summary>
    /// Compares only the enabled flag and the MinX and MinY values with the previous section's
    /// settings; the first section never counts as different.
    /// </summary>
    private static bool HasDifferentPageSettings(DocumentLayout layout, RenderSettings settings)
    {
        var lastSection = layout.GetSections().LastItem;
        if (lastSection == null)
            return false;

        var previous = lastSection.GetRenderSettings();
        return settings.GetIsEnabled() != previous.GetIsEnabled() ||
               settings.GetMinX() != previous.GetMinX() ||
               settings.GetMinY() != previous.GetMinY();
    }

    /// <summary>
    /// The Application built-in property fills the section value, and the other built-ins are
    /// stored under their enum names. Two custom keys, matched case-insensitively against resource
    /// strings, fill the key and the identifier; all other custom properties go to the object
    /// values. A section or key left null falls back to ComponentInfo.Title.
    /// </summary>
    private static void ApplyDocumentProperties(DocumentProperties properties, SessionValues values)
    {
        foreach (var property in properties.BuiltIn)
        {
            if (property.Key == BuiltInDocumentProperty.Application)
                values.SetSection(property.Value);
            else
                values.GetStringValues().Add(property.Key.ToString(), property.Value);
        }

        foreach (var property in properties.Custom)
        {
            if (property.Key.Equals(ResourceStrings.GetString(-1864895373), StringComparison.OrdinalIgnoreCase))
                values.SetKey(property.Value.ToString());
            else if (property.Key.Equals(ResourceStrings.GetString(-1864895388), StringComparison.OrdinalIgnoreCase))
                values.Identifier = property.Value.ToString() ?? string.Empty;
            else
                values.GetObjectValues().Add(property.Key, property.Value);
        }

        if (values.GetSection() == null)
            values.SetSection(ComponentInfo.Title);

        if (values.Key() == null)
            values.SetKey(ComponentInfo.Title);
    }

    /// <summary>
    /// The same character layout object becomes both the layout default and the default style's
    /// layout. A styled layout is added only when a style with the resource-defined name exists and
    /// is a character style.
    /// </summary>
    private void ApplyDefaultCharacterLayouts(DocumentLayout layout)
    {
        var defaultStyle = layout.GetDefaultStyle();

        var characterLayout = DocumentConverter2.ToRunProperties(this.DocumentModelRef.DefaultCharacterFormat, FontSlot.Ascii, this, this.paginator.GetFontContext());
        layout.SetDefaultCharacterLayout(characterLayout);
        defaultStyle.SetCharacterLayout(characterLayout);

        var characterStyle = this.DocumentModelRef.Styles.FindByName(ResourceStrings.GetString(-1864895406)) as CharacterStyle;
        if (characterStyle != null)
            layout.SetStyledCharacterLayout(DocumentConverter2.ToRunProperties(characterStyle.CharacterFormat, FontSlot.Ascii, this, this.paginator.GetFontContext()));
    }

    /// <summary>
    /// Lays out the section body first. It then lays out headers before footers so their defined
    /// flags accumulate, and finally computes page settings from those flags.
    /// </summary>
    private SectionLayout2 LayoutSection(Section section)
    {
        var result = new SectionLayout2(LayoutKind.Flow);
        result.SetSource(section);
        this.isLayousBodyCondition = true;

        bool isTemporaryParagraphAdded = false;
        // An empty section gets a temporary paragraph so the layout still has a block to place. It
        // is removed again afterwards, leaving the model unchanged, although it still consumes one
        // unit of the budget.
        if (section.Blocks.Count <= 0)
        {
            section.Blocks.Add(new Paragraph(section.Parent));
            isTemporaryParagraphAdded = true;
        }

        this.LayoutBlocks(section.Blocks, result.GetBlocks());

        if (isTemporaryParagraphAdded)
            section.Blocks.RemoveAt(0);

        bool isHeaderOrFooterFirstDefined = false;
        bool isHeaderOrFooterEvenDefined = false;

        // Once the budget has dropped below -1, this header replaces the first, even and default
        // headers; footers are unaffected. Because the body is laid out first, a section whose
        // body crosses the limit already gets it.
        var trialHeader = this.minRemainingContentBoxes < -1 ? this.CreateDefaultWatermarkHeaderWpfDoesNotSupport() : null;

        this.CreatePictureWatermarkOfPictureWatermark(
            trialHeader ?? section.HeadersFooters[HeaderFooterType.HeaderFirst],
            trialHeader ?? section.HeadersFooters[HeaderFooterType.HeaderEven],
            trialHeader ?? section.HeadersFooters[HeaderFooterType.HeaderDefault],
            result.GetHeaders(), ref isHeaderOrFooterFirstDefined, ref isHeaderOrFooterEvenDefined);
        this.CreatePictureWatermarkOfPictureWatermark(
            section.HeadersFooters[HeaderFooterType.FooterFirst],
            section.HeadersFooters[HeaderFooterType.FooterEven],
            section.HeadersFooters[HeaderFooterType.FooterDefault],
            result.GetFooters(), ref isHeaderOrFooterFirstDefined, ref isHeaderOrFooterEvenDefined);

        result.SetPageSettings(DocumentConverter2.ToSectionProperties(section.PageSetup, isHeaderOrFooterFirstDefined, isHeaderOrFooterEvenDefined, this));

        if (this.minRemainingContentBoxes < -1 && !this.isFirstPageFreeTrialMessageAppended)
        {
            var emptySection = new SectionLayout2(LayoutKind.Flow);
            emptySection.SetSource(section);
            return emptySection;
        }

        return result;
    }

    /// <summary>
    /// Appends every pending endnote to the section, with a separator before the first one. Each
    /// note's mark is set as current before its blocks are laid out, and the marks are cleared at
    /// the end so a second call adds nothing.
    /// </summary>
    private void AddRemainingContentToLayout(SectionLayout2 section)
    {
        bool isFirst = true;
        section.SetEndnoteCount(this.noteSetup.EndnoteMarks.Count);
        foreach (var item in this.noteSetup.EndnoteMarks)
        {
            if (isFirst)
            {
                NoteMarker.AddSeparator(section.GetBlocks(), true, item.Key);
                isFirst = false;
            }

            this.noteSetup.SetCurrentMark(item.Value);
            this.LayoutBlocks(item.Key.Blocks, section.GetBlocks());
        }
        this.noteSetup.EndnoteMarks.Clear();
    }

    private void CorrectLayoutTableFormats()
    {
        // Link note reference fields with the numbers of their bookmarked notes.
        foreach (var item in this.noteSetup.GetNoteReferences())
        {
            // References whose bookmark is missing or holds no note, or whose note was never
            // numbered, keep their existing values.
            var bookMark = this.DocumentModelRef.Bookmarks[item.GetBookmarkName()];
            Note note = bookMark?.GetContent(true)?.GetChildElements(ElementType.Note).FirstOrDefault() as Note;
            if (note != null)
            {
                // Notes are matched by reference in the footnote or endnote list, depending on the
                // note type.
                IEnumerable<Tuple<Note, int, string>> noteSetup = note.NoteType == NoteType.Footnote ? this.noteSetup.GetFootnoteTuples() : this.noteSetup.GetEndnoteTuples();
                var number = noteSetup.FirstOrDefault(x => x.Item1 == note);
                if (number != null)
                {
                    item.SetNoteNumber(number.Item2);
                    item.SetNoteText(number.Item3);
                }
            }
        }
    }

    /// <summary>
    /// Returns a default header made of one centered paragraph mixing bold red 12-point runs and
    /// blue underlined hyperlinks. The flag is set so the message is recorded as appended.
    /// </summary>
    private HeaderFooter CreateDefaultWatermarkHeaderWpfDoesNotSupport()
    {
        var headerCharacterFormat = new CharacterFormat
        {
            Bold = true,
            FontColor = Color.Red,
            Size = 0xC,
        };
        var linkCharacterFormat = new CharacterFormat
        {
            FontColor = new Color(0, 0, 0xFF),
            UnderlineStyle = UnderlineType.Single,
            Size = 0xC,
        };
        this.isFirstPageFreeTrialMessageAppended = true;
        return new HeaderFooter(this.DocumentModelRef, HeaderFooterType.HeaderDefault, new Block[]
                {
                    new Paragraph(this.DocumentModelRef, new Inline[] {
                        new Run(this.DocumentModelRef, Environment.NewLine + "GemBox.Document " + nameof(HeaderFooter) + " " + "layout requires a valid license." + Environment.NewLine + Environment.NewLine){ CharacterFormat = headerCharacterFormat },
                        new Hyperlink(this.DocumentModelRef, "mailto:support@vendor.example?Subject=GemBox.Document%20license%20key", new Inline[]
                        {
                            new Run(this.DocumentModelRef, "support@vendor.example") { CharacterFormat = linkCharacterFormat}
                        }),
                        new Run(this.DocumentModelRef, Environment.NewLine + Environment.NewLine + "You can obtain one here: ") { CharacterFormat = headerCharacterFormat.Clone() },
                        new SpecialCharacter(this.DocumentModelRef, SpecialCharacterType.LineBreak),
                        new Run(this.DocumentModelRef, "https://www." + "vendor" + ".example/") { CharacterFormat = headerCharacterFormat.Clone() },
                        new Hyperlink(this.DocumentModelRef, "https://www." + "vendor" + ".example/", new Inline[]
                        {
                            new Run(this.DocumentModelRef, "www." + "vendor" + ".example/") { CharacterFormat = linkCharacterFormat.Clone() },
                        }),
                        new Run(this.DocumentModelRef, ".") { CharacterFormat = headerCharacterFormat.Clone() }
                    })
                    {
                        ParagraphFormat = new ParagraphFormat { Alignment = HorizontalAlignment.Center }
                    },
                });
    }

    /// <summary>
    /// Called with the first, even and default members in that order. The first flag records
    /// whether a first header or footer exists, and the second records an even one. Watermarks of
    /// all three are freed before layout. A missing default becomes an empty
    /// HeaderFooterLayout(true) placeholder, while a missing first or even stays null.
    /// </summary>
    private void CreatePictureWatermarkOfPictureWatermark(HeaderFooter headerOrFooted, HeaderFooter evenOrFirstHeaderOrFooter, HeaderFooter defaultHeaderOrFooter, HeaderFooterSet result, ref bool isHeaderOrFootedDefined, ref bool isHeaderOrFootedEvenOrFirstDefined)
    {
        isHeaderOrFootedDefined = isHeaderOrFootedDefined || headerOrFooted != null;
        isHeaderOrFootedEvenOrFirstDefined = isHeaderOrFootedEvenOrFirstDefined || evenOrFirstHeaderOrFooter != null;

        headerOrFooted?.Watermark?.Free();
        evenOrFirstHeaderOrFooter?.Watermark?.Free();
        defaultHeaderOrFooter?.Watermark?.Free();

        result.SetDefault(defaultHeaderOrFooter != null ? CreateContainerAndLayoutIfNotEmpty(defaultHeaderOrFooter) : new HeaderFooterLayout(true));
        result.SetFirst(headerOrFooted != null ? CreateContainerAndLayoutIfNotEmpty(headerOrFooted) : null);
        result.SetEven(evenOrFirstHeaderOrFooter != null ? CreateContainerAndLayoutIfNotEmpty(evenOrFirstHeaderOrFooter) : null);
    }

    /// <summary>
    /// The layout flag is true unless the document limit is exceeded and the compatibility mode is
    /// below 15.
    /// </summary>
    private HeaderFooterLayout CreateContainerAndLayoutIfNotEmpty(HeaderFooter headerFooter)
    {
        var result = new HeaderFooterLayout(!this.DocumentModelRef.IsDocumentLimitExceeded()
            || !(this.DocumentModelRef.Settings.CompatibilityMode < 15));
        result.SetSource(headerFooter);
        // The body flag is cleared and not restored, so paragraphs laid out after a header or
        // footer do not consume the budget until LayoutSection or a table of entries sets it
        // again.
        this.isLayousBodyCondition = false;
        this.isLayoutHeaderCondition = true;
        this.LayoutBlocks(headerFooter.Blocks, result.GetBlocks());
        this.isLayoutHeaderCondition = false;
        return result;
    }

    /// <summary>
    /// Lays out a block list into a sink in order, recursing for tables of entries and block
    /// content controls. The index goes to LayoutParagraph by reference, so TagCreator can consume
    /// more than one block per step.
    /// </summary>
    public void LayoutBlocks(IList<Block> content, BlockSink elements)
    {
        for (var i = 0; i < content.Count; i++)
        {
            var block = content[i];
            if (this.minRemainingContentBoxes == -1)
                break;

            switch (block.ElementType)
            {
                case ElementType.Paragraph:
                    var paragraph = (Paragraph)block;
                    if (this.isLayoutHeaderCondition && paragraph.ParagraphFormat.PageBreakBefore)
                        return;

                    if (this.isLayousBodyCondition)
                    {
                        // Post-decrement: with a budget of 1, the first paragraph leaves it at 0
                        // and the next one finds 0 and leaves it at -1. Stop returns with the
                        // budget at -1, so every later LayoutBlocks call breaks at once.
                        // ContinueAsTrial lowers it to -2 and still lays out this paragraph; the
                        // budget then keeps falling and never hits 0 again. Any other action
                        // throws.
                        if (this.minRemainingContentBoxes-- == 0)
                        {
                            switch (ComponentInfo.GetFreeLimitReachedAction(this.DocumentModelRef))
                            {
                                case FreeLimitReachedAction.Stop:
                                    return;
                                case FreeLimitReachedAction.ContinueAsTrial:
                                    this.minRemainingContentBoxes--;
                                    break;
                                default:
                                    throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
                            }
                        }
                    }

                    this.tagCreator.LayoutParagraph(paragraph, elements, this.shouldConsiderSectionsBreaks, this, ref i);
                    // Progress advances by 60 units for each paragraph laid out.
                    this.progressTracker?.TasksCompleted(60);
                    break;
                case ElementType.TableOfEntries:
                    // Update properties.
                    this.shouldConsiderSectionsBreaks = true;
                    // Entries count against the budget as body paragraphs. Only the section-break
                    // flag is reset afterwards; the body flag stays set.
                    this.isLayousBodyCondition = true;

                    this.LayoutBlocks(((TableOfEntries)block).Entries, elements);

                    // Reset properties.
                    this.shouldConsiderSectionsBreaks = false;
                    break;
                case ElementType.Table:
                    var table = (Table)block;
                    if (this.isLayoutHeaderCondition)
                    {
                        var firstRow = table.Rows.FirstOrDefault();
                        var firstCell = firstRow?.Cells.FirstOrDefault();
                        var firstParagraph = firstCell?.Blocks.FirstOrDefault() as Paragraph;
                        if (firstParagraph?.ParagraphFormat.PageBreakBefore == true)
                            return;
                    }

                    // The item before the table is captured before the table is added, so that row
                    // spacing can be measured from it.
                    var previousItem = elements.LastItem as LayoutItem2;
                    this.remainingContentBoxes++;
                    var lt = this.LayoutTable(table);

                    if (lt != null)
                    {
                        var cTable = lt as LayoutContainer;
                        if (cTable != null)
                            this.CorrectContainerTableRowElements(previousItem, cTable);

                        elements.Add(lt);
                    }

                    this.remainingContentBoxes--;

                    // When the next block that is not a hidden-mark paragraph is another table, a
                    // paragraph of near-zero height is laid out between the two tables. The dummy
                    // borrows the table's parent collection without being added to content, and
                    // the goto sends it through the paragraph path, budget included.
                    if (ShouldAddEmptyParagraph(content, i))
                    {
                        // Have to make it have zero height.
                        var dummyLineSpacing = new Paragraph(this.DocumentModelRef)
                        {
                            ParagraphFormat =
                            {
                                SpaceAfter = 0,
                                SpaceBefore = 0,
                                LineSpacing = 0.01,
                                LineSpacingRule = LineSpacingRule.Exactly
                            }
                        };
                        ElementHierarchy.SetParentCollection(dummyLineSpacing, ElementHierarchy.GetParentCollection(block));

                        block = dummyLineSpacing;
                        goto case ElementType.Paragraph;
                    }
                    break;
                // Content controls add no layout node of their own; their blocks go straight into
                // the same sink.
                case ElementType.BlockContentControl:
                    var bcc = (BlockContentControl)block;
                    this.LayoutBlocks(bcc.Blocks, elements);
                    break;
                default:
                    // Any other block type stops layout with an error.
                    throw DocumentConverter2.CreateUnsupportedError(block.ElementType);
            }
        }
    }

    /// <summary>
    /// Walks the table column by column and, inside each column, row by row, carrying the last item
    /// of the previous non-empty cell. At the start this is the item before the table, and it is
    /// not reset between columns. Spacing is applied between the carried item and each cell's first
    /// item. An empty cell breaks the chain, and the carried paragraph loses its space after when
    /// it forbids space between same-style paragraphs.
    /// </summary>
    private void CorrectContainerTableRowElements(LayoutItem2 previousItem, LayoutContainer cTable)
    {
        if (cTable.GetRows().Count == 0)
            return;

        var previousElements = previousItem;

        for (int i = 0; i < cTable.GetColumns().Count; i++)
        {
            foreach (LayoutItem tableRow in cTable.GetRows())
            {
                var bElements = tableRow.GetCells()[i].GetContent().GetBlocks();
                if (bElements == null || bElements.Count == 0)
                {
                    var emptyCellPreviousParagraph = previousElements?.GetSource() as Paragraph;
                    if (emptyCellPreviousParagraph != null && emptyCellPreviousParagraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle)
                    {
                        var style = previousElements.EnsureStyle();
                        style.SetSpaceAfter(0d);
                        style.SetSpacingAdjustment(0d);
                        style.SetSpacingEnabled(false);
                    }
                    previousElements = null;
                    continue;
                }

                var firstElement = bElements.First() as LayoutItem2;
                if (firstElement != null && previousElements != null)
                    this.tagCreator.ApplySpacingBetween(firstElement, previousElements);

                previousElements = bElements.Last() as LayoutItem2;
            }

            // The last item carried through a column gets the same same-style spacing reset once
            // the column ends.
            var previousParagraph = previousElements?.GetSource() as Paragraph;
            if (previousParagraph != null && previousParagraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle)
            {
                var style = previousElements.EnsureStyle();
                style.SetSpaceAfter(0d);
                style.SetSpacingAdjustment(0d);
                style.SetSpacingEnabled(false);
            }
        }
    }

    /// <summary>
    /// Looks past paragraphs whose mark is hidden. Example: [Table, P(hidden mark), Table] returns
    /// true, while [Table, P(visible)] or a table at the end returns false.
    /// </summary>
    private static bool ShouldAddEmptyParagraph(IList<Block> content, int i)
    {
        for (var j = i + 1; j < content.Count; j++)
        {
            var block = content[j];
            if (block.ElementType == ElementType.Table)
            {
                return true;
            }

            if (block.ElementType != ElementType.Paragraph || !((Paragraph)block).CharacterFormatForParagraphMark.Hidden)
                break;
        }

        return false;
    }

    /// <summary>
    /// A null table layout is passed through. Only an outermost table, at depth 1, with a flipped
    /// matrix effect is converted into a table container under a new sequence number.
    /// </summary>
    private ContainerNode LayoutTable(Table table)
    {
        var layoutTable = TableLayoutBuilder.BuildTableLayout(table, this);
        if (layoutTable == null)
            return null;

        if (!table.TableFormat.IsMatrixEffectFlipped() || this.remainingContentBoxes != 1)
            return layoutTable;

        return DocumentConverter2.ToTableContainer((LayoutContainer)layoutTable, table, this.NextSequence());
    }

    /// <summary>
    /// The container keeps its first paragraph and the note's reference mark. The note's blocks are
    /// laid out with the builder's current flags and budget.
    /// </summary>
    private Element4 LayoutNote(Note note)
    {
        var container = new Element4();
        container.SetKeepFirstParagraph(true);
        container.SetReferenceMark(note.ReferenceMark);
        container.SetSource(note);

        this.LayoutBlocks(note.Blocks, container.GetBlocks());

        return container;
    }

    private int NextSequence() => ++this.sequence;

    /// <summary>
    /// A page break left at the very end of the document is removed. Legacy layout instead keeps it
    /// and adds an empty item after it.
    /// </summary>
    private static void RemoveTrailingSectionBreak(DocumentLayout layout, bool isLegacy)
    {
        var lastSection = layout.GetSections().LastOrDefault();
        if (lastSection == null)
            return;

        var sectionBreak = lastSection.GetBlocks().LastOrDefault() as SectionBreak;
        if (sectionBreak == null || !sectionBreak.IsPageBreak())
            return;

        if (isLegacy)
        {
            lastSection.GetBlocks().AddLast(new LayoutItem2());
            return;
        }

        lastSection.GetBlocks().RemoveLast();
    }
}

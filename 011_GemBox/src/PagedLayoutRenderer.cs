/*
 * Draws the pages of a laid-out DocumentModel and exposes them through IDocument. BuildPageTree
 * must run before any page query, because every page method reads the PageTree it creates.
 * IDocument.SetObject casts its state to a DrawingContextHost, opens a drawing context and calls
 * RenderPage, which picks a RenderParts mask, optionally runs a pre-pass into a wrapped context,
 * then paints the page layers in a fixed order. IDocument page indices are zero-based, and the
 * methods add one before asking the page tree. In preview mode each page's drawn bounds are
 * measured once by an off-screen render and cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Drawing.Text.Formatting;

using FormattedText = GemBox.Drawing.FormattedText;

/// <summary>
/// Renders the pages of a laid-out document.
/// </summary>
internal sealed partial class PagedLayoutRenderer : IDocument
{
    private FormattedText text;
    /// <summary>
    /// Header and footer items already drawn. Drawing one again pauses the progress tracker for
    /// that draw.
    /// </summary>
    private HashSet<TrackedItem> renderedParts;
    /// <summary>
    /// Cache of preview bounds keyed by the zero-based IDocument page index. Entries are added by
    /// GetPreviewBounds and never removed here.
    /// </summary>
    private Dictionary<int, DoubleRect> previewBounds;
    private object tag;
    private object secondaryTag;
    /// <summary>
    /// Starts at Int32.MaxValue in the constructor, so it reads as Int32.MaxValue until a caller
    /// sets it.
    /// </summary>
    private int firstRenderedPage;
    private int lastRenderedPage;
    private GemBox.IProgressTracker progressTracker;
    private readonly LayoutOptions layoutOptions;
    private bool isPreview;
    private readonly DocumentModel document;
    private readonly MeasureOptions pageSetup;
    private readonly ResourceProvider resources;
    private PageTree pageTree;
    /// <summary>
    /// The inverse of the constructor's useCacheData flag.
    /// </summary>
    private readonly bool canPaginate;

    /// <summary>
    /// A null measurer gets a fresh LayoutOptions, renderAsNormalView turns on preview mode, and
    /// the section map starts empty.
    /// </summary>
    public PagedLayoutRenderer(DocumentModel presentation, MeasureOptions presentationRenderingContext, ResourceProvider renderingContext, GemBox.IProgressTracker progressTracker = null, LayoutOptions measurer = null, bool renderAsNormalView = false, bool useCacheData = false)
    {
        renderedParts = new HashSet<TrackedItem>();
        previewBounds = new Dictionary<int, DoubleRect>();

        firstRenderedPage = Int32.MaxValue;

        document = presentation;
        pageSetup = presentationRenderingContext;
        resources = renderingContext;
        ProgressTracker = progressTracker;

        layoutOptions = measurer ?? new LayoutOptions();
        SetPreview(renderAsNormalView);

        SetSectionMap(new Dictionary<SectionKey, IThemeReference>());

        canPaginate = !useCacheData;
    }

    internal object Tag
    {
        get => tag;
        set => tag = value;
    }

    internal object SecondaryTag
    {
        get => secondaryTag;
        set => secondaryTag = value;
    }

    /// <summary>
    /// Gets the first rendered page.
    /// </summary>
    /// <returns>The first rendered page.</returns>
    public int GetFirstRenderedPage()
    {
        return firstRenderedPage;
    }

    /// <summary>
    /// Sets the first rendered page.
    /// </summary>
    /// <param name="value">The first rendered page.</param>
    public void SetFirstRenderedPage(int value)
    {
        firstRenderedPage = value;
    }

    /// <summary>
    /// Gets the last rendered page.
    /// </summary>
    /// <returns>The last rendered page.</returns>
    public int GetLastRenderedPage()
    {
        return lastRenderedPage;
    }

    /// <summary>
    /// Sets the last rendered page.
    /// </summary>
    /// <param name="value">The last rendered page.</param>
    public void SetLastRenderedPage(int value)
    {
        lastRenderedPage = value;
    }

    public FormattedText GetText() => text;

    internal void SetText(FormattedText value) => text = value;

    /// <summary>
    /// Only the outermost scope installs text. While text is set, further calls return a scope that
    /// does not own it, so disposing a nested scope leaves the shared text alone. A FormattedText
    /// is disposed and cleared on Dispose only if this method created it because the argument was
    /// null. A caller-supplied one stays in the field after its scope is disposed.
    /// </summary>
    public TextScope BeginTextScope(FormattedText formattedText, TextFormattingMode textFormattingMode, RenderBackend renderBackend)
    {
        if (text is not null)
            return new TextScope(this, false);

        var isTemporary = formattedText is null;
        formattedText ??= new FormattedText(textFormattingMode, renderBackend);

        text = formattedText;

        return new TextScope(this, isTemporary);
    }

    /// <summary>
    /// Gets the progress tracker.
    /// </summary>
    /// <returns>The progress tracker.</returns>
    public GemBox.IProgressTracker ProgressTracker
    {
        get => progressTracker;
        internal set => progressTracker = value;
    }

    public LayoutOptions GetLayoutOptions() => layoutOptions;

    /// <summary>
    /// Gets a value indicating whether pages are rendered as preview.
    /// </summary>
    /// <returns>The preview value.</returns>
    public bool IsPreview() => isPreview;

    /// <summary>
    /// Sets a value indicating whether pages are rendered as preview.
    /// </summary>
    /// <param name="value">The preview value.</param>
    public void SetPreview(bool value)
    {
        isPreview = value;
    }

    /// <summary>
    /// Gets the document.
    /// </summary>
    /// <returns>The document.</returns>
    public DocumentModel GetDocument() => document;

    /// <summary>
    /// Gets the page setup.
    /// </summary>
    /// <returns>The page setup.</returns>
    public MeasureOptions GetPageSetup() => pageSetup;

    /// <summary>
    /// Gets the resources.
    /// </summary>
    /// <returns>The resources.</returns>
    public ResourceProvider GetResources() => resources;
    /// <summary>
    /// Gets the page tree.
    /// </summary>
    /// <returns>The page tree.</returns>
    public PageTree GetPageTree() => pageTree;

    /// <summary>
    /// Sets the page tree.
    /// </summary>
    /// <param name="value">The page tree.</param>
    private void SetPageTree(PageTree value)
    {
        pageTree = value;
    }

    /// <summary>
    /// Gets the section map.
    /// </summary>
    /// <returns>The section map.</returns>
    public Dictionary<SectionKey, IThemeReference> GetSectionMap() => sectionMap;

    /// <summary>
    /// Sets the section map.
    /// </summary>
    /// <param name="value">The section map.</param>
    public void SetSectionMap(Dictionary<SectionKey, IThemeReference> value)
    {
        sectionMap = value;
    }

    public bool CanPaginate() => canPaginate;

    /// <summary>
    /// Builds the page tree.
    /// </summary>
    public void BuildPageTree()
    {
        // The tree is given this renderer, and bjrh is called on it straight away. GetPageTree
        // returns null until this runs.
        SetPageTree(new PageTree(GetDocument(), this));
        GetPageTree().bjrh();
    }

    /// <summary>
    /// Does nothing when bjsv reports the page. The section's SectionLayout is found through xzr,
    /// which is one-based against the bzet list. Layout-only hosts get mask 12 in preview and 15
    /// otherwise. So the layout-only flag adds bit 8 in both views, and normal view adds bits 1 and
    /// 2 that preview leaves out.
    /// </summary>
    private void RenderPage(DrawingContext2 graphics, DrawingContextHost renderer, int pageIndex)
    {
        if (GetPageTree().bjsv(pageIndex))
            return;

        renderer.SetDepth(pageIndex);

        var sectionInfo = GetPageTree().bjsu(pageIndex);
        var creationInfo = GetDocument().bzet()[sectionInfo.xzr - 1].mre();

        // The page index goes in as ResolvePageNumber's sectionNumber, and the host's current
        // scale factor goes in as its pageIndex, which is returned when no reset applies.
        renderer.SetScaleFactor(ResolvePageNumber(pageIndex, renderer.GetScaleFactor(), creationInfo, sectionInfo));

        RenderParts renderingMode;

        if (IsPreview())
            renderingMode = renderer.IsLayoutOnly() ? (RenderParts)12 : (RenderParts)4;
        else
            renderingMode = renderer.IsLayoutOnly() ? (RenderParts)15 : (RenderParts)7;

        var page = GetPageTree().bjsd(pageIndex);

        // The pre-pass paints the same page into DrawingContext2.Wrap(graphics) before the real
        // pass into graphics itself.
        if (RequiresPrePass(page, pageIndex))
            RenderPage(DrawingContext2.Wrap(graphics), pageIndex, page, sectionInfo, creationInfo, renderingMode);

        RenderPage(graphics, pageIndex, page, sectionInfo, creationInfo, renderingMode);
    }

    /// <summary>
    /// A null page never needs a pre-pass. Otherwise bhha, or avvg on the header slot (bhgk) or the
    /// footer slot (bhgm), makes it true. Empty slots are filled from the page tree first, so this
    /// call also mutates the page.
    /// </summary>
    private bool RequiresPrePass(SectionNode page, int pageIndex)
    {
        if (page is not null)
        {
            if (page.bhha())
                return true;

            if (page.bhgk() is null)
                page.bhgl(GetPageTree().bjry(pageIndex));
            if (page.bhgk()?.avvg() ?? false)
                return true;

            if (page.bhgm() is null)
                page.bhgn(GetPageTree().bjrz(pageIndex));
            if (page.bhgm()?.avvg() ?? false)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Painting order is background, under-borders, early header/footer, body, column separators,
    /// bottom area, late header/footer, then over-borders. Each header/footer group and the body
    /// are wrapped by three aebo calls. The first passes false, the second true, and the third true
    /// with a filter for items that have a pending offset and do not allow overlap.
    /// </summary>
    private void RenderPage(DrawingContext2 graphics, int pageIndex, SectionNode pageInfo, IThemeReference sectionInfo, SectionLayout creationInfo, RenderParts renderingMode)
    {
        var backgroundColor = creationInfo.vop();

        // Clear the background.
        if (!backgroundColor.ptp() || ((renderingMode & RenderParts.RenderDefaultBackground) != 0))
            graphics.Clear(backgroundColor.ptp() ? DefaultStyle.asel : backgroundColor);

        // Header and footer slots are filled lazily here as well, because RequiresPrePass may not
        // have run for this page.
        if (pageInfo.bhgk() is null)
            pageInfo.bhgl(GetPageTree().bjry(pageIndex));
        if (pageInfo.bhgm() is null)
            pageInfo.bhgn(GetPageTree().bjrz(pageIndex));

        // Borders whose abpj is false are drawn before everything else. Those with abpj true are
        // drawn at the very end.
        if (creationInfo.vnd() is not null && !creationInfo.vnd().abpj())
            DrawPageBorders(graphics, pageIndex, creationInfo.vnd(), creationInfo);

        var renderHeader = (renderingMode & RenderParts.RenderHeader) == RenderParts.RenderHeader;
        var renderFooter = (renderingMode & RenderParts.RenderFooter) == RenderParts.RenderFooter;

        // When the document's bzfi is false the header is painted here, before the body, and when
        // it is true it is painted after the body. The footer follows bzfk the same way, each
        // decided on its own.
        PaintDispatcher.aebo(!GetDocument().bzfi() & renderHeader ? pageInfo.bhgk() : null, graphics, this, sectionInfo, false, null, !GetDocument().bzfk() & renderFooter ? pageInfo.bhgm() : null);

        if (!GetDocument().bzfi() & renderHeader)
            RenderHeaderFooter(graphics, pageInfo.bhgk(), sectionInfo);
        
        if (!GetDocument().bzfk() & renderFooter)
            RenderHeaderFooter(graphics, pageInfo.bhgm(), sectionInfo);

        PaintDispatcher.aebo(!GetDocument().bzfi() & renderHeader ? pageInfo.bhgk() : null, graphics, this, sectionInfo, true, null, !GetDocument().bzfk() & renderFooter ? pageInfo.bhgm() : null);
        PaintDispatcher.aebo(!GetDocument().bzfi() & renderHeader ? pageInfo.bhgk() : null, graphics, this, sectionInfo, true, static g => g.GetPendingOffset() is not null && !g.GetAllowOverlap(), !GetDocument().bzfk() & renderFooter ? pageInfo.bhgm() : null);

        PaintDispatcher.aebo(pageInfo, graphics, this, sectionInfo, false, null, null);

        var components = GetPageTree().bjrw(pageIndex);
        if ((renderingMode & RenderParts.RenderContent) == RenderParts.RenderContent)
            RenderItems(graphics, components, sectionInfo, pageInfo, pageInfo);

        // Draw the lines between columns.
        if (creationInfo.vnz())
            DrawColumnSeparators(graphics, creationInfo, components, pageInfo.bhgq());

        PaintDispatcher.aebo(pageInfo, graphics, this, sectionInfo, true, null, null);
        PaintDispatcher.aebo(pageInfo, graphics, this, sectionInfo, true, static g => g.GetPendingOffset() is not null && !g.GetAllowOverlap(), null);

        if (pageInfo.bhgs() > 0)
            RenderBottomArea(graphics, pageInfo, sectionInfo, components);

        PaintDispatcher.aebo(GetDocument().bzfi() & renderHeader ? pageInfo.bhgk() : null, graphics, this, sectionInfo, false, null, GetDocument().bzfk() & renderFooter ? pageInfo.bhgm() : null);

        if (GetDocument().bzfi() & renderHeader)
            RenderHeaderFooter(graphics, pageInfo.bhgk(), sectionInfo);
        if (GetDocument().bzfk() & renderFooter)
            RenderHeaderFooter(graphics, pageInfo.bhgm(), sectionInfo);

        PaintDispatcher.aebo(GetDocument().bzfi() & renderHeader ? pageInfo.bhgk() : null, graphics, this, sectionInfo, true, null, GetDocument().bzfk() & renderFooter ? pageInfo.bhgm() : null);
        PaintDispatcher.aebo(GetDocument().bzfi() & renderHeader ? pageInfo.bhgk() : null, graphics, this, sectionInfo, true, static g => g.GetPendingOffset() is not null && !g.GetAllowOverlap(), GetDocument().bzfk() & renderFooter ? pageInfo.bhgm() : null);

        if (creationInfo.vnd() is not null && creationInfo.vnd().abpj())
            DrawPageBorders(graphics, pageIndex, creationInfo.vnd(), creationInfo);
    }

    /// <summary>
    /// Chooses between the section's vlx value and the incoming value by break kind. Continuous
    /// resets only for the first page, and NewPage always resets. NewSection resets unless the
    /// previous page's section number is at least the current one. For example, previous page in
    /// section 1 and this page in section 2 gives vlx, while both pages in section 2 keep the
    /// incoming value.
    /// </summary>
    private int ResolvePageNumber(int sectionNumber, int pageIndex, SectionLayout sectionSetup, IThemeReference sectionInfo)
    {
        switch (sectionSetup.vlv())
        {
            case SectionBreak2.Continuous:
                if (sectionNumber <= 1)
                    return sectionSetup.vlx();

                return pageIndex;

            case SectionBreak2.NewPage:
                return sectionSetup.vlx();

            case SectionBreak2.NewSection:
                if (sectionNumber > 1)
                    return GetPageTree().bjsu(sectionNumber - 1).xzr >= sectionInfo.xzr ? pageIndex : sectionSetup.vlx();

                return sectionSetup.vlx();

            default:
                return pageIndex;
        }
    }

    /// <summary>
    /// A non-null abpf limits drawing to pages where bjrx is true (abpf true) or false (abpf
    /// false). Null draws on every page. Left and right are pushed outward by their edge widths so
    /// the top and bottom lines cover the corners. For example, left 72 and right 540 with widths 2
    /// and 3 give a left line at 70, a right line at 540, and top and bottom spans of 473 starting
    /// at 70.
    /// </summary>
    private void DrawPageBorders(DrawingContext2 graphics, int pageIndex, ItemBorders borders, SectionLayout creationInfo)
    {
        var comparedPage = borders.abpf();

        if (comparedPage.HasValue)
        {
            if (comparedPage.GetValueOrDefault())
            {
                if (!GetPageTree().bjrx(pageIndex))
                    return;
            }
            else if (GetPageTree().bjrx(pageIndex))
                return;
        }

        GetBorderBounds(pageIndex, borders, creationInfo, out var left, out var top, out var right, out var bottom);

        var borderX = new BorderRenderer(borders);

        var borderXLeft = borderX.svp(BorderEdge.Left);
        var borderXRight = borderX.svp(BorderEdge.Right);
        var borderXTop = borderX.svp(BorderEdge.Top);
        var borderXBottom = borderX.svp(BorderEdge.Bottom);

        if (borderXLeft > 0d)
        {
            left -= borderXLeft;

            borderX.svs(graphics, BorderEdge.Left, left, top - borderXTop, bottom - top + borderXTop + borderXBottom);
        }
        if (borderXRight > 0d)
        {
            borderX.svs(graphics, BorderEdge.Right, right, top - borderXTop, bottom - top + borderXTop + borderXBottom);

            right += borderXRight;
        }

        if (borderXTop > 0d)
        {
            top -= borderXTop;

            borderX.svu(graphics, BorderEdge.Top, left, top, right - left);
        }
        if (borderXBottom > 0d)
        {
            borderX.svu(graphics, BorderEdge.Bottom, left, bottom, right - left);
        }
    }

    /// <summary>
    /// With abph set, each side sits bmsc plus bmsg in from the edge given by 0, vmf or vmh. For
    /// example, bmsc 24 and bmsg 4 put the left at 28, and a side without bmsj uses 0. Otherwise
    /// the sides are offset outward from the page's text bounds by bmsc alone. The top may start
    /// from vmx, and the bottom may come from the footer box's two summed members when abpn is set
    /// and a footer exists.
    /// </summary>
    private void GetBorderBounds(int pageIndex, ItemBorders documentBorders, SectionLayout sectionSetup, out double left, out double top, out double right, out double bottom)
    {
        if (documentBorders.abph())
        {
            left = documentBorders.agfx().bmsj() ? documentBorders.agfx().bmsc() + documentBorders.agfx().bmsg() : 0d;
            top = documentBorders.aggb().bmsj() ? documentBorders.aggb().bmsc() + documentBorders.aggb().bmsg() : 0d;

            right = sectionSetup.vmf() - (documentBorders.agfz().bmsj() ? documentBorders.agfz().bmsc() + documentBorders.agfz().bmsg() : 0d);
            bottom = sectionSetup.vmh() - (documentBorders.aggd().bmsj() ? documentBorders.aggd().bmsc() + documentBorders.aggd().bmsg() : 0d);
        }
        else
        {
            var textBounds = GetPageTree().bjsd(pageIndex).__ndd9992fb5045addf42d5b9f9();

            left = textBounds.bfvc() - (documentBorders.agfx().bmsj() ? documentBorders.agfx().bmsc() : 0d);
            top = (documentBorders.abpl() ? sectionSetup.vmx() : textBounds.bfvd()) - (documentBorders.aggb().bmsj() ? documentBorders.aggb().bmsc() : 0d);

            right = textBounds.bfve() + (documentBorders.agfz().bmsj() ? documentBorders.agfz().bmsc() : 0d);

            if (documentBorders.abpn())
            {
                var footer = GetPageTree().bjsd(pageIndex).bhgm();
                if (footer is not null)
                    bottom = footer.avvb().__n8146f6f18a08a4865839921e() + footer.avvb().__ncfd00e9198a1a406478547a0();
                else
                    bottom = textBounds.bfvf();
            }
            else
            {
                bottom = textBounds.bfvf();
            }
            bottom += (documentBorders.aggd().bmsj() ? documentBorders.aggd().bmsc() : 0d);
        }
    }

    /// <summary>
    /// Resume is called after every draw, even when Pause was not, and a null slot draws nothing.
    /// </summary>
    private void RenderHeaderFooter(DrawingContext2 graphics, HeaderFooterNode header, IThemeReference sectionInfo)
    {
        if (header is null)
            return;

        if (!renderedParts.Add(header.avvj()))
            ProgressTracker?.Pause();

        RenderItems(graphics, header.avvn(), sectionInfo, header, header);

        ProgressTracker?.Resume();
    }

    /// <summary>
    /// Every component is painted with the same pair of style parents.
    /// </summary>
    private void RenderItems(DrawingContext2 graphics, Base[] components, IThemeReference sectionInfo, IMasterLayout styleParent, IMasterLayout tableOrTableCellStyleParent)
    {
        foreach (Base component in components)
            BlockPainter.__n3bf8ce227b67dc379b8b4adc(graphics, component, this, sectionInfo, styleParent, tableOrTableCellStyleParent);
    }

    /// <summary>
    /// Draws nothing with fewer than two columns. Line i sits in the middle of the gap after column
    /// i, and the loop stops at the first later column holding no items, so no further lines are
    /// drawn. For example, vmp 72 and columns (200,20),(200,20),(200,0) put lines at x 282 and 502.
    /// </summary>
    private static void DrawColumnSeparators(DrawingContext2 graphics, SectionLayout creationInfo, Base[] components, double preBottomGridPosition)
    {
        if (creationInfo.vnx().Length <= 1)
            return;

        var height = GetColumnsHeight(creationInfo, components);
        var offsetX = creationInfo.vmp();
        for (int i = 0; i < creationInfo.vnx().Length - 1; i++)
        {
            if (!HasItemsInColumn(i + 1, creationInfo, components))
                return;

            var width = creationInfo.vnx()[i];

            var x = offsetX + width.GetFirst() + width.GetSecond() / 2d;
            graphics.DrawLine(new StrokeStyle2(DefaultStyle.asek, 1, LineCap3.Flat, LineJoin.Miter, 10, default), MatrixFactory.cbjx(x, preBottomGridPosition), MatrixFactory.cbjx(x, preBottomGridPosition + height));

            offsetX += width.GetFirst() + width.GetSecond();
        }
    }

    /// <summary>
    /// Assumes components arrive in column order. It sums aiwx's height member plus aiwp and aiwn
    /// per column and returns the largest sum. Reaching a component that fits no remaining column
    /// returns the maximum so far.
    /// </summary>
    private static double GetColumnsHeight(SectionLayout creationInfo, Base[] components)
    {
        var currentColumn = 0;
        var columnWidth = 0d;
        var maxHeight = 0d;

        foreach (Base component in components)
        {
            while (!IsInColumn(currentColumn, creationInfo, component))
            {
                if (currentColumn + 1 == creationInfo.vnx().Length)
                    return maxHeight;

                currentColumn++;

                columnWidth = 0d;
            }

            columnWidth += component.wiu().aiwx().__ncfd00e9198a1a406478547a0() + component.wiu().aiwp() + component.wiu().aiwn();
            if (columnWidth > maxHeight)
                maxHeight = columnWidth;
        }

        if (columnWidth > maxHeight)
            maxHeight = columnWidth;

        return maxHeight;
    }

    /// <summary>
    /// A column starts at vmp plus GetFirst and GetSecond of every earlier column, and it spans
    /// GetFirst, with both ends inclusive. For example, vmp 72 and a first column of (200,20) put
    /// column 1 at 292 through 492.
    /// </summary>
    private static bool IsInColumn(int columnNumber, SectionLayout creationInfo, Base component)
    {
        var columnPosition = creationInfo.vmp();
        for (var i = 0; i < columnNumber; ++i)
            columnPosition += creationInfo.vnx()[i].GetFirst() + creationInfo.vnx()[i].GetSecond();

        return component.wiu().aiwx().__ne1fd164ee112d0208b5c8105() >= columnPosition &&
            component.wiu().aiwx().__ne1fd164ee112d0208b5c8105() <= columnPosition + creationInfo.vnx()[columnNumber].GetFirst();
    }

    private static bool HasItemsInColumn(int columnNumber, SectionLayout creationInfo, Base[] components)
    {
        foreach (var component in components)
        {
            if (IsInColumn(columnNumber, creationInfo, component))
                return true;
        }

        return false;
    }

    /// <summary>
    /// The band is bhgs tall. It starts at Base.wja of the components when bhgu is set, or at text
    /// bottom minus bhgs otherwise. Each group is painted at the band's top, clipped and capped if
    /// taller than the space left, and the band then shrinks by that height. For example, 100 of
    /// space with groups of 30 and 90 leaves 70 for the second, which is clipped to 70.
    /// </summary>
    private void RenderBottomArea(DrawingContext2 graphics, SectionNode page, IThemeReference sectionInfo, Base[] components)
    {
        var textBounds = new DoubleRect(page.__ndd9992fb5045addf42d5b9f9().bfuo(),
            page.bhgu() ? Base.wja(components) : page.__ndd9992fb5045addf42d5b9f9().bfvf() - page.bhgs(),
            page.__ndd9992fb5045addf42d5b9f9().bfus(), page.bhgs());

        foreach (var items in page.bhgz().Values)
        {
            var slidePush = false;
            double height;
            height = Base.wiz(items, false);
            if (height > textBounds.bfuu())
            {
                slidePush = true;
                graphics.Push();
                graphics.IntersectClip(textBounds);

                height = textBounds.bfuu();
            }
            if (items is not null)
                BlockPainter.avbb(graphics, items, textBounds.bfuo(), textBounds.bfuq(), this, sectionInfo, null, null);
            if (slidePush)
                graphics.Pop();

            textBounds.bfur(textBounds.bfuq() + height);
            textBounds.bfuv(textBounds.bfuu() - height);
        }
    }

    /// <summary>
    /// Passes pageIndex to the tree unchanged, unlike the IDocument members, and returns an empty
    /// array when the page has no components.
    /// </summary>
    public BlockInfo[] GetPageItems(int pageIndex)
    {
        var components = GetPageTree().bjrw(pageIndex);
        int count = components is not null ? components.Length : 0;
        var elements = new BlockInfo[count];

        for (int i = 0; i < count; i++)
            elements[i] = components[i].wiw();

        return elements;
    }

    /// <summary>
    /// Unsupported; calling it always throws.
    /// </summary>
    DocumentCatalog IDocument.GetCatalog() => throw new NotSupportedException();

    int IDocument.PageCount => GetPageTree().bjrg();

    IDateParser IDocument.GetInfo() => GetDocument().bzfc();

    int IDocument.GetVersion() => 0;

    /// <summary>
    /// Returns the same instance, so its text, caches and page tree are shared.
    /// </summary>
    IDocument IDocument.Clone() => this;

    /// <summary>
    /// In preview the size comes from the cached drawn bounds. Otherwise a page for which bjsv is
    /// true reports a default size.
    /// </summary>
    DoubleSize IDocument.GetPage(int pageIndex)
    {
        if (IsPreview())
            return GetPreviewBounds(pageIndex).bfva();
        else if (GetPageTree().bjsv(pageIndex + 1))
            return default;

        return GetPageTree().bjsd(pageIndex + 1).bhgy();
    }

    /// <summary>
    /// The first request for a page draws it into a PageRenderer the size of the page, using a
    /// fresh ixh host, and caches agnc read after disposal. Later calls reuse that value.
    /// </summary>
    private DoubleRect GetPreviewBounds(int pageIndex)
    {
        if (!previewBounds.TryGetValue(pageIndex, out var rectangle))
        {
            var size = GetPageTree().bjsd(pageIndex + 1).bhgy();

            var pageContent = new PageRenderer(pageIndex + 1, new DoubleRect(0d, 0d, size.GetWidth(), size.GetHeight()));
            using (pageContent)
                RenderPage(pageContent, new ixh(), pageIndex + 1);

            previewBounds.Add(pageIndex, rectangle = pageContent.agnc());
        }
        return rectangle;
    }

    /// <summary>
    /// Returns the margins between the page edges and its text bounds. For example, width 612 with
    /// text right at 540 gives a right margin of 72. Preview returns bptz.
    /// </summary>
    ImageCropRegion IDocument.GetObject(int pageIndex, object slideStepId)
    {
        if (IsPreview())
            return ImageCropRegion.bptz();

        var page = GetPageTree().bjsd(pageIndex + 1);

        var pageSize = page.bhgy();
        var textBounds = page.__ndd9992fb5045addf42d5b9f9();

        return new ImageCropRegion(textBounds.bfvc(), textBounds.bfvd(), pageSize.GetWidth() - textBounds.bfve(), pageSize.GetHeight() - textBounds.bfvf());
    }

    /// <summary>
    /// State must be a DrawingContextHost or the cast throws. A null drawing context draws nothing.
    /// In preview the drawing is shifted by the negative preview origin so the drawn bounds start
    /// at zero. The context's Tag holds the document's bzeu during RenderPage and is restored after
    /// it returns.
    /// </summary>
    void IDocument.SetObject(int pageIndex, object slideStepId, object state)
    {
        var renderer = (DrawingContextHost)state;
        using (var graphics = renderer.CreateDrawingContext(slideStepId))
        {
            if (graphics is null)
                return;

            if (IsPreview())
            {
                var normalView = GetPreviewBounds(pageIndex);

                graphics.PrependTransform(System.Numerics.Matrix3x2.CreateTranslation((float)-normalView.bfuo(), (float)-normalView.bfuq()));
            }

            var metrics = graphics.Tag;
            graphics.Tag = GetDocument().bzeu();

            RenderPage(graphics, renderer, pageIndex + 1);

            graphics.Tag = metrics;
        }
    }

    /// <summary>
    /// Starting at the next one-based page, it walks forward until bjst accepts a page. It throws
    /// IndexOutOfRangeException once bjss falls below the candidate, and then returns that page's
    /// section layout.
    /// </summary>
    IValueReader IDocument.GetSectionSetup(int pageNumber, IValueReader viewTypeParameter)
    {
        int sectionNumber = pageNumber + 1;
        while (!GetPageTree().bjst(sectionNumber))
        {
            if (GetPageTree().bjss() < sectionNumber)
            {
                throw new IndexOutOfRangeException(StringLookup.ogo(-1326167322) + pageNumber.ToString());
            }
            sectionNumber++;
        }

        var sectionInfo = GetPageTree().bjsu(sectionNumber);
        var creationInfo = GetDocument().bzet()[sectionInfo.xzr - 1].mre();

        return creationInfo;
    }

    /// <summary>
    /// No services are offered, so every type gets null.
    /// </summary>
    object IDocument.GetService(global::System.Type type)
    {
        return null;
    }

    /// <summary>
    /// Disposable handle from BeginTextScope. Only a scope that created the text disposes it and
    /// clears the owner's field.
    /// </summary>
    public readonly struct TextScope : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PagedLayoutRenderer owner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool ownsText;

        public TextScope(PagedLayoutRenderer instance, bool isTemporary)
        {
            owner = instance;
            ownsText = isTemporary;
        }

        /// <summary>
        /// Reads the owner's current field on each call, not a value captured when the scope was
        /// made.
        /// </summary>
        public FormattedText GetText() => owner.text;

        public void Dispose()
        {
            if (ownsText)
            {
                owner.text.Dispose();
                owner.text = null;
            }
        }
    }
}

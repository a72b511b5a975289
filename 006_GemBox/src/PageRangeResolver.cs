/*
 * Finds, for a page picked as the object map's depth plus an offset, the range of document content
 * laid out on it, and the header or footer found in the layout entries that GetHeaderFooterBefore
 * and GetHeaderFooterAfter read. Layout items for a page are fetched at pageIndex + 1; for
 * example, depth 3 with offset 2 gives index 5 and reads entry 6. FindEdgeItem picks the first
 * item, or the last one when scanning backward, whose edge providers all lie outside notes.
 * GetEdgeItems and GetCellEdgeItems build those providers for paragraphs, wrappers and table rows,
 * and ToContentPosition turns them into positions. SelectFirst then weighs flowing content against
 * a table anchor group at the page edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Tables;
internal sealed partial class PageRangeResolver
{
    private readonly IObjectMap objectMap;
    private readonly DrawContext2 drawContext;
    /// <summary>
    /// Throws InvalidOperationException unless the map's parent is a DrawContext2, so the other
    /// members can use drawContext without a null check.
    /// </summary>
    public PageRangeResolver(IObjectMap map)
    {
        DrawContext2 context = map.GetParent() as DrawContext2;
        if (context == null)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1864895318));
        }
        this.objectMap = map;
        this.drawContext = context;
        avoi = (DocumentModel)map.GetTable();
    }
    public PageLayout GetLayout()
    {
        return drawContext.brzd();
    }
    /// <summary>
    /// For example, depth 3 with offset -1 gives page 2; a page with content yields its start
    /// positions to its end positions, otherwise a collapsed range borrowed from a neighbour.
    /// </summary>
    public MultiContentRange GetContentRange(int offset)
    {
        int index = this.objectMap.GetDepth() + offset;
        if (!this.IsPageWithoutContent(index))
        {
            return CreateRange(GetStartPositions(index), GetEndPositions(index));
        }
        return GetNearestContentRange(index);
    }
    /// <summary>
    /// Earlier pages are searched first, so an empty page takes the end of the nearest earlier page
    /// with content; a later page's start is used only if none exists, and with no content anywhere
    /// the range collapses at the start of avoi's content.
    /// </summary>
    private MultiContentRange GetNearestContentRange(int pageIndex)
    {
        for (int previous = pageIndex - 1; previous >= 0; previous--)
        {
            if (!this.IsPageWithoutContent(previous))
            {
                return CreateRange(GetEndPositions(previous));
            }
        }
        for (int next = pageIndex + 1; next < this.GetLayout().cdfj(); next++)
        {
            if (!this.IsPageWithoutContent(next))
            {
                return CreateRange(GetStartPositions(next));
            }
        }
        return new MultiContentRange(this.avoi.Content.Start, this.avoi.Content.Start);
    }
    /// <summary>
    /// Both lookups read the layout entry at index + 1 and differ only in taking andm or ando
    /// before crra.
    /// </summary>
    public HeaderFooter GetHeaderFooterBefore(int offset)
    {
        int index = this.objectMap.GetDepth() + offset;
        return FindHeaderFooter(this.GetLayout().cdgg(index + 1).andm().crra());
    }
    public HeaderFooter GetHeaderFooterAfter(int offset)
    {
        int index = this.objectMap.GetDepth() + offset;
        return FindHeaderFooter(this.GetLayout().cdgg(index + 1).ando().crra());
    }
    /// <summary>
    /// Returns null when no item qualifies, when the item has no positions, or when ckqt finds no
    /// HeaderFooter for any position's parent; otherwise it returns the first match in position
    /// order.
    /// </summary>
    private static HeaderFooter FindHeaderFooter(IEnumerable<DrawOptions2> items)
    {
        DrawOptions2 edgeItem = FindEdgeItem(items, true);
        if (edgeItem == null)
        {
            return null;
        }
        List<ContentPosition> list = GetEdgePositions(edgeItem, true);
        if (list.Count == 0)
        {
            return null;
        }
        foreach (ContentPosition item in list)
        {
            if (item.Parent.ckqt(true, ElementType.HeaderFooter).FirstOrDefault() is HeaderFooter result)
            {
                return result;
            }
        }
        return null;
    }
    /// <summary>
    /// The null test must come before Length. A page that has an item with edges outside notes has
    /// content; failing that, it has content only if a table anchor group gives start positions.
    /// </summary>
    private bool IsPageWithoutContent(int pageIndex)
    {
        if (this.GetLayout().cdgy(pageIndex) || this.GetLayout().cdfz(pageIndex + 1) == null || this.GetLayout().cdfz(pageIndex + 1).Length == 0)
        {
            return true;
        }
        if (FindEdgeItem(this.GetLayout().cdfz(pageIndex + 1), true) != null)
        {
            return false;
        }
        return this.GetTablePositions(pageIndex, true).Count == 0;
    }
    /// <summary>
    /// Collects positions from flowing content and from a leading table group, and SelectFirst with
    /// forward set keeps whichever set starts first.
    /// </summary>
    private IList<ContentPosition> GetStartPositions(int pageIndex)
    {
        DrawOptions2 edgeItem = this.FindEdgeItem(pageIndex, true);
        List<ContentPosition> positions = ((edgeItem != null) ? GetEdgePositions(edgeItem, true) : new List<ContentPosition>());
        List<ContentPosition> tablePositions = this.GetTablePositions(pageIndex, true);
        return SelectFirst(positions, tablePositions, true);
    }
    private DrawOptions2 FindEdgeItem(int pageIndex, bool forward)
    {
        return FindEdgeItem(this.GetLayout().cdfz(pageIndex + 1), forward);
    }
    /// <summary>
    /// Backward scans reverse the items so the last one is tested first. An item qualifies only if
    /// it has at least one edge provider and every provider resolves outside any Note, so an item
    /// with no edge providers never qualifies.
    /// </summary>
    private static DrawOptions2 FindEdgeItem(IEnumerable<DrawOptions2> items, bool forward)
    {
        if (!forward)
        {
            items = items.Reverse();
        }
        foreach (DrawOptions2 item in items)
        {
            List<IValueProvider> list = GetEdgeItems(item, forward);
            if (list.Count != 0 && list.All((IValueProvider provider) => IsOutsideNote(provider, forward)))
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Resolves with !forward, the same edge flag GetEdgePositions uses, and treats a null position
    /// as not outside.
    /// </summary>
    private static bool IsOutsideNote(IValueProvider provider, bool forward)
    {
        ContentPosition contentPosition = ToContentPosition(provider, !forward);
        if (contentPosition == null)
        {
            return false;
        }
        return !contentPosition.Parent.ckqt(true, ElementType.Note).Any();
    }
    /// <summary>
    /// A paragraph gives at most one provider and a wrapper exactly one. A table with no rows gives
    /// none; an edge row with no cells gives the row's container; otherwise each distinct bsmf cell
    /// contributes its edge providers once, with nulls dropped. Any other type throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static List<IValueProvider> GetEdgeItems(DrawOptions2 item, bool forward)
    {
        switch (item)
        {
            case ParagraphNode paragraph:
                {
                    IValueProvider edge = GetParagraphEdgeItem(paragraph, forward);
                    if (edge == null)
                    {
                        return new List<IValueProvider>();
                    }
                    return new List<IValueProvider> { edge };
                }
            case NodeWrapper wrapper:
                return new List<IValueProvider> { wrapper.bkmv().ajcj() };
            case TableBlock table:
                {
                    LayoutContainer container = table.bkmx().cfvn();
                    if (container.cwxm().Count == 0)
                    {
                        return new List<IValueProvider>();
                    }
                    LayoutItem row = SelectEdgeRow(container, forward);
                    if (row.GetCells().Count == 0)
                    {
                        return new List<IValueProvider> { row.GetContainer() };
                    }
                    return row.GetCells()
                        .Select((Cell cell) => cell.bsmf())
                        .Distinct()
                        .SelectMany((Cell cell) => GetCellEdgeItems(cell, forward))
                        .Where((IValueProvider provider) => provider != null)
                        .ToList();
                }
            default:
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864895261));
        }
    }
    /// <summary>
    /// Backward takes the last row. Forward takes the first row unless its style's cdtb() is true,
    /// then looks for the first row whose cdtb() is false. If such a row comes after every
    /// repeat-on-each-page row, it is used; for example, with two repeating rows, index 3 exceeds 2
    /// and is chosen. Otherwise it is used only when none of its cells starts at the cell's
    /// beginning, and if no such row exists the first row is kept.
    /// </summary>
    private static LayoutItem SelectEdgeRow(LayoutContainer container, bool forward)
    {
        if (!forward)
        {
            return container.cwxm()[container.cwxm().Count - 1];
        }
        LayoutItem first = container.cwxm()[0];
        if (!first.GetStyle().cdtb())
        {
            return first;
        }
        LayoutItem candidate = container.cwxm().FirstOrDefault((LayoutItem item) => !item.GetStyle().cdtb());
        if (candidate == null)
        {
            return first;
        }
        TableRow row = (TableRow)candidate.GetContainer();
        if (row.ParentCollection.IndexOf(row) > ((IEnumerable<TableRow>)row.ParentCollection).Count((TableRow other) => other.RowFormat.RepeatOnEachPage))
        {
            return candidate;
        }
        if (!candidate.GetCells().Any(StartsAtCellBeginning))
        {
            return candidate;
        }
        return first;
    }
    /// <summary>
    /// True only when the cell's first forward provider is at the very start of its content and
    /// every ancestor below the TableCell is first in its collection. For example, a second
    /// paragraph has index 1 and gives false. The walk ends with true when it reaches a TableCell
    /// or an element with no parent collection.
    /// </summary>
    private static bool StartsAtCellBeginning(Cell cell)
    {
        List<IValueProvider> list = GetCellEdgeItems(cell, true);
        if (list.Count == 0)
        {
            return false;
        }
        IValueProvider first = list[0];
        Element element;
        switch (first)
        {
            case Element firstElement:
                element = firstElement;
                break;
            case ContentRange range:
                if (range.Start.cjrf() != 0)
                {
                    return false;
                }
                element = range.Start.Parent;
                break;
            case ElementTextSpan span:
                if (!span.IsAtStart())
                {
                    return false;
                }
                element = span.GetElement();
                break;
            default:
                return false;
        }
        if (element is TableCell)
        {
            return false;
        }
        while (!(element is TableCell) && element != null && element.ParentCollection != null)
        {
            if (element.ParentCollection.IndexOf(element) > 0)
            {
                return false;
            }
            element = element.Parent;
        }
        return true;
    }
    /// <summary>
    /// A DirectionalItem fixes the edge used later: DirectionalItem(bsle, true) resolves bsle with
    /// edge false whatever the direction. When some format has providers, the provider list of the
    /// edge format found by FindEdgeItem is used, but a single provider that is an element without
    /// a parent makes the method fall back to bsle.
    /// </summary>
    private static List<IValueProvider> GetCellEdgeItems(Cell cell, bool forward)
    {
        FormatRunList runs = cell.bslj() as FormatRunList;
        if (runs == null)
        {
            return new List<IValueProvider> { cell.bsle() };
        }
        if (avox(runs))
        {
            if (cell.bsle() == null)
            {
                return new List<IValueProvider>();
            }
            return new List<IValueProvider>(1) { new DirectionalItem(cell.bsle(), true) };
        }
        if (runs.IsEmpty())
        {
            if (cell.bsle() == null)
            {
                return new List<IValueProvider>();
            }
            return new List<IValueProvider>(1) { new DirectionalItem(cell.bsle(), false) };
        }
        if (runs.Formats().All((DrawOptions2 format) => GetEdgeItems(format, forward).Count == 0))
        {
            return new List<IValueProvider> { cell.bsle() };
        }
        List<IValueProvider> list = GetEdgeItems(FindEdgeItem(runs.Formats(), forward), forward);
        if (list.Any(IsDetached))
        {
            return new List<IValueProvider> { cell.bsle() };
        }
        return list;
    }
    private static bool IsDetached(IValueProvider provider)
    {
        return provider is Element element && element.Parent == null;
    }
    /// <summary>
    /// Walks bkmx()'s vuj() interval states from the first one, or from the last when going
    /// backward (for 3 states: 2, 1, 0). Inside each state it follows the links from mhs through
    /// aurn, or from mht through auro, and returns the first ajcj that is non-null and attached;
    /// otherwise it returns bkmv().ajcj().
    /// </summary>
    private static IValueProvider GetParagraphEdgeItem(ParagraphNode paragraph, bool forward)
    {
        for (int i = 0; i < paragraph.bkmx().vuj(); i++)
        {
            IntervalState state = paragraph.bkmx().vuk(forward ? i : paragraph.bkmx().vuj() - i - 1);
            for (BoundaryLink link = ((!forward) ? state.mht : state.mhs); link != null; link = (forward ? link.aurn() : link.auro()))
            {
                if (link.ajcj() != null && !IsDetached(link.ajcj()))
                {
                    return link.ajcj();
                }
            }
        }
        return paragraph.bkmv().ajcj();
    }
    /// <summary>
    /// This mirrors GetStartPositions, but SelectFirst with forward cleared keeps whichever set
    /// comes later, so the page ends at its last content.
    /// </summary>
    private IList<ContentPosition> GetEndPositions(int pageIndex)
    {
        DrawOptions2 edgeItem = this.FindEdgeItem(pageIndex, false);
        List<ContentPosition> positions = ((edgeItem != null) ? GetEdgePositions(edgeItem, false) : new List<ContentPosition>());
        List<ContentPosition> tablePositions = this.GetTablePositions(pageIndex, false);
        return SelectFirst(positions, tablePositions, false);
    }
    /// <summary>
    /// Only the anchor entry at the relevant end is checked; with three entries, backward reads
    /// index 2. It must be an AnchorGroupItem wrapping a Table, and the group's edge item must be a
    /// TableBlock, or the method returns an empty list.
    /// </summary>
    private List<ContentPosition> GetTablePositions(int pageIndex, bool forward)
    {
        List<AnchorEntry> list = ((AnchorCollection)this.GetLayout().cdgg(pageIndex + 1)).__nac035a59533fdeaa2cf85e78();
        if (list.Count == 0)
        {
            return new List<ContentPosition>();
        }
        if (!(list[forward ? 0 : (list.Count - 1)] is AnchorGroupItem group))
        {
            return new List<ContentPosition>();
        }
        if (!(group.cekw().ajcj() is Table))
        {
            return new List<ContentPosition>();
        }
        DrawOptions2 edgeItem = FindEdgeItem(group.azkj(), forward);
        return !(edgeItem is TableBlock) ? new List<ContentPosition>() : GetEdgePositions(edgeItem, forward);
    }
    /// <summary>
    /// Start positions resolve with edge false and end positions with edge true.
    /// </summary>
    private static List<ContentPosition> GetEdgePositions(DrawOptions2 item, bool forward)
    {
        return GetEdgeItems(item, forward).Select((IValueProvider provider) => ToContentPosition(provider, !forward)).ToList();
    }
    /// <summary>
    /// For a DirectionalItem, its own buby() replaces the edge flag. A resolved position is kept
    /// only when cjrf() is non-zero and cjre() is false; otherwise it moves to a boundary of its
    /// parent, with atEnd taken from cjre().
    /// </summary>
    private static ContentPosition ToContentPosition(IValueProvider provider, bool edge)
    {
        if (provider is DirectionalItem directional)
        {
            return ToContentPosition(directional.bubx(), !directional.buby());
        }
        ContentPosition contentPosition = (ContentPosition)provider?.Resolve(edge);
        if (contentPosition.cjrf() != 0 && !contentPosition.cjre())
        {
            return contentPosition;
        }
        return GetBoundaryPosition(contentPosition.Parent, contentPosition.cjre());
    }
    /// <summary>
    /// An empty TableCell gives a position on the cell itself; otherwise its first block, or its
    /// last when atEnd is set. An element whose collection's ckrl() is a ListItem gives a position
    /// on that item's Element.
    /// </summary>
    private static ContentPosition GetBoundaryPosition(Element element, bool atEnd)
    {
        if (element is TableCell tableCell)
        {
            if (tableCell.Blocks.Count <= 0)
            {
                return new ContentPosition(tableCell, atEnd);
            }
            return new ContentPosition(tableCell.Blocks[atEnd ? (tableCell.Blocks.Count - 1) : 0], atEnd);
        }
        if (element != null && element.ParentCollection?.ckrl() is ListItem listItem)
        {
            return new ContentPosition(listItem.Element, atEnd);
        }
        return new ContentPosition(FindOutermostEdge(element, atEnd), atEnd);
    }
    /// <summary>
    /// Climbs while the element is the first child, or the last when atEnd is set, and stops below
    /// a Note, Section, Comment, TableCell or TableRow parent. For example, with atEnd set, a run
    /// that is last in a paragraph directly under a Section returns the paragraph, while a run that
    /// is not last returns the run itself.
    /// </summary>
    private static Element FindOutermostEdge(Element element, bool atEnd)
    {
        HashSet<ElementType> hashSet = new HashSet<ElementType>
        {
            ElementType.Note,
            ElementType.Section,
            ElementType.Comment,
            ElementType.TableCell,
            ElementType.TableRow
        };
        while (element.Parent != null && !hashSet.Contains(element.Parent.ElementType))
        {
            ElementCollection parentCollection = element.ParentCollection;
            int num = parentCollection.IndexOf(element);
            if ((atEnd && num != parentCollection.Count - 1) || (!atEnd && num != 0))
            {
                return element;
            }
            element = element.Parent;
        }
        return element;
    }
    /// <summary>
    /// When one list is empty the other is returned, so two empty inputs give an empty result. Only
    /// the parents of the first entries are compared. Forward keeps whichever list IsBefore puts
    /// first, and backward keeps the other one.
    /// </summary>
    private static IList<ContentPosition> SelectFirst(IList<ContentPosition> positions, IList<ContentPosition> otherPositions, bool forward)
    {
        if (positions.Count == 0)
        {
            return otherPositions;
        }
        if (otherPositions.Count == 0)
        {
            return positions;
        }
        if (forward)
        {
            if (dje_z75WV94Z7VG572ACHW9SE5_ejd.IsBefore(positions[0].Parent, otherPositions[0].Parent))
            {
                return positions;
            }
            return otherPositions;
        }
        if (dje_z75WV94Z7VG572ACHW9SE5_ejd.IsBefore(positions[0].Parent, otherPositions[0].Parent))
        {
            return otherPositions;
        }
        return positions;
    }
    /// <summary>
    /// Uses the same positions for both start and end.
    /// </summary>
    private static MultiContentRange CreateRange(IList<ContentPosition> positions)
    {
        return CreateRange(positions, positions);
    }
    private static MultiContentRange CreateRange(IList<ContentPosition> start, IList<ContentPosition> end)
    {
        return new MultiContentRange(start, end);
    }
}

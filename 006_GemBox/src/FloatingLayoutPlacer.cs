/*
 * Computes absolute page-anchored floating layouts for paragraphs, tables, table rows and cells,
 * and keeps them per element so they can be looked up later. The constructor resolves the drawing
 * context from the object map's parent and runs placement at once. Items at the next depth level
 * come from the page layout and its anchor collections. Each item is sent by type to paragraph or
 * table placement, and both paths meet in SetLayout, which fills the shared dictionary. Table
 * placement calls PlaceItem again for nested items, carrying an accumulated offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using GemBox.Document;

internal sealed class FloatingLayoutPlacer
{
    #region Fields (3) 

    /// <summary>
    /// One layout per element; a later placement of the same element merges into the stored
    /// rectangle instead of replacing it.
    /// </summary>
    private readonly Dictionary<Element, GemBox.Document.FloatingLayout> layouts = new Dictionary<Element, GemBox.Document.FloatingLayout>();
    private readonly DrawContext2 drawContext;
    /// <summary>
    /// Placement reads items at depth + 1, one level below the object map's depth plus the extra
    /// amount given.
    /// </summary>
    private readonly int depth;

    #endregion Fields 

    #region Constructors (1) 

    /// <summary>
    /// Throws InvalidOperationException when the parent is not a DrawContext2, before any field is
    /// set.
    /// </summary>
    public FloatingLayoutPlacer(IObjectMap a, int b)
    {
      var document = a.GetParent() as DrawContext2;
      if (document == null )
        throw new InvalidOperationException(ResourceStrings.GetString(-1864895318));

      drawContext = document;
      depth = a.GetDepth() + b;
      PlaceAllItems();
    }

    #endregion Constructors 

    #region Methods (12) 

    // Public Methods (2) 

    public PageLayout GetPageLayout()
    {
      return this.drawContext.brzd();
    }

    /// <summary>
    /// Calling this again merges the same rectangles into the stored layouts.
    /// </summary>
    public void PlaceAllItems()
    {
      foreach (var p in GetPositionedItems())
        PlaceItem(p.GetItem(), p.GetOffset());
    }

    // Private Methods (9) 

    private void PlaceItem(DrawOptions2 a, System.Numerics.Vector2 b)
    {
      if (a is ParagraphNode)
      {
        PlaceParagraph((ParagraphNode)a, b);
        return;
      }

      // NodeWrapper items are skipped. Any type other than paragraph, wrapper or table throws.
      if (a is NodeWrapper)
        return;

      {
        if (!(a is TableBlock))
          throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864895234));

        PlaceTable((TableBlock)a, b);
        return;
      }
    }

    /// <summary>
    /// Items listed directly get a zero offset. Anchored items carry the offset from their group,
    /// in the order: top-level list, then os, os.andm() and os.ando(), each as plain items followed
    /// by their anchored items.
    /// </summary>
    private System.Collections.Generic.IEnumerable<PositionedItem> GetPositionedItems()
    {
      foreach (var c in this.GetPageLayout().cdfz(this.depth + 1) ?? new DrawOptions2[0])
        yield return new PositionedItem(c);

      var os = this.GetPageLayout().cdgg(this.depth + 1);
      foreach (var c in GetAnchoredItems(os))
        yield return c;

      foreach (var c in os.andm().crra())
        yield return new PositionedItem(c);

      foreach (var c in GetAnchoredItems(os.andm()))
        yield return c;

      foreach (var c in os.ando().crra())
        yield return new PositionedItem(c);

      foreach (var c in GetAnchoredItems(os.ando()))
        yield return c;

    }

    /// <summary>
    /// Groups whose azkj() array is null are skipped. Every item in a group shares that group's
    /// offset.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<PositionedItem> GetAnchoredItems(AnchorCollection a)
    {
      foreach (var c in a.__nac035a59533fdeaa2cf85e78())
        if (c is AnchorGroupItem && ((AnchorGroupItem)c).azkj() != null)
        {
          var f = ((AnchorGroupItem)c).azkj();
          for (int i = 0; i < f.Length; ++i)
            yield return new PositionedItem(f[i], PolygonGeometry2.CreateVector(((AnchorGroupItem)c).azkm().bahu(), ((AnchorGroupItem)c).azkm().bahw()));
        }
    }

    /// <summary>
    /// Paragraph nodes with no Paragraph element found are ignored.
    /// </summary>
    private void PlaceParagraph(ParagraphNode a, System.Numerics.Vector2 b)
    {
      var paragraph = FindParagraph(a);
      if (paragraph == null)
        return;

      var displayArea = a.ahee().ansn();
      SetLayout((Element)paragraph, displayArea, b);
    }

    private void SetLayout(IValueProvider a, ScalarBase b, System.Numerics.Vector2 c)
    {
      var element = a as Element;
      if (element != null)
        SetLayout(element, b, c);
    }

    /// <summary>
    /// With an existing entry, the union of the two rectangles is stored. For example, a stored
    /// 30x40 at (10,20) merged with a 10x10 at (5,25) and zero offset gives l=5, t=20, r=40, bo=60,
    /// so 35x40 at (5,20).
    /// </summary>
    private void SetLayout(Element a, ScalarBase b, System.Numerics.Vector2 c)
    {
      GemBox.Document.FloatingLayout result;
      if (layouts.TryGetValue(a, out result))
      {
        var l = Math.Min(result.HorizontalPosition.Value, b.GetReal() + c.X);
        var t = Math.Min(result.VerticalPosition.Value, b.GetImaginary() + c.Y);
        var r = Math.Max(result.HorizontalPosition.Value + result.Size.Width, b.GetReal() + c.X + b.GetPhase());
        var bo = Math.Max(result.VerticalPosition.Value + result.Size.Height, b.GetImaginary() + c.Y + b.GetMagnitude());

        b = new LayoutRect(l, t, r - l, bo - t);
        // The union is already in absolute coordinates, so the offset is cleared to keep it from
        // being added twice.
        c = default(System.Numerics.Vector2);
      }

      this.layouts[a] = new GemBox.Document.FloatingLayout(
        new HorizontalPosition(
          HorizontalPositionAnchor.Page,
          b.GetReal() + c.X,
          HorizontalPositionType.Absolute),
        new VerticalPosition(
          VerticalPositionAnchor.Page,
          b.GetImaginary() + c.Y,
          VerticalPositionType.Absolute),
        new Size(
          b.GetPhase(),
          b.GetMagnitude())
      ){WrappingStyle = GemBox.Document.TextWrappingStyle.InFrontOfText};
    }

    /// <summary>
    /// Falls back to walking each BoundaryLink chain, returning the first Paragraph found under any
    /// linked element, or null.
    /// </summary>
    private static Paragraph FindParagraph(ParagraphNode a)
    {
      var content = a.bkmv().ajcj();
      var result = content as Paragraph;
      if (result != null)
        return result;

      for (int i = 0; i < a.bkmx().vuj(); ++i)
        for (BoundaryLink z = a.bkmx().vuk(i).mhs; z != null; z = z.aurn())
        {
          var newParagraph = ((Element)z.ajcj()?.GetValue())?.ckqt(true, ElementType.Paragraph)?.FirstOrDefault() as Paragraph;
          if (newParagraph != null)
            return newParagraph;
        }

      return null;
    }

    private void PlaceTable(TableBlock a, System.Numerics.Vector2 b)
    {
      SetLayout(a.bkmv().ajcj(), a.ahee().ansn(), b);

      double lastLineX;
      var lineInfo = a.bkmx().cfvn();
      var isRtl = lineInfo.__n3f4b9ff407b7d0976b12b381().chmj();

      // Rows start below the table's top edge plus the top value lineInfo reports.
      var lineY = a.ahee().ansn().GetImaginary() + lineInfo.__n682425258fa24d6aacb50ff2(Side.Top, true);
      var lineX = a.ahee().ansn().GetReal();
      for (int j = 0; j < lineInfo.cwxm().Count; ++j)
      {
        var bidiLine = lineInfo.cwxm()[j];
        // Each row restarts at the table's left edge.
        lastLineX = lineX;

        for (int i = 0; i < bidiLine.GetCells().Count; ++i)
        {
          var bidiPart = bidiLine.GetCells()[i];
          if (!bidiPart.bsmd())
          {
            var itemSize = GetCellSize(lineInfo, bidiPart);
            // In right-to-left tables the cursor marks a cell's right edge, so the cell starts one
            // width to its left. With lineX=100 and widths 30 then 20, cells start at 70 and 50.
            var itemX = isRtl ? lastLineX - bidiPart.bslc().adth() : lastLineX;

            SetLayout(bidiPart.bsle(), new LayoutRect(itemX, lineY, itemSize.Width, itemSize.Height), b);
            bidiPart.bsls(out var br1, out var bo, out var hz, out var ix, isRtl);
            if (bidiPart.bslj() is FormatRunList && ((FormatRunList)bidiPart.bslj()).Formats() != null)
            {
              var drawingEffects = ((FormatRunList)bidiPart.bslj()).Formats();
              for (int z = 0; z < drawingEffects.Length; ++z)
                PlaceItem(drawingEffects[z], PolygonGeometry2.CreateVector(b.X + itemX + br1.GetLeft(), b.Y + lineY + br1.GetBottom()));
            }
          }

          // Cells skipped by bsmd() still advance the cursor, keeping the cells after them in
          // position.
          if (isRtl)
            lastLineX -= bidiPart.bslc().adth();
          else
            lastLineX += bidiPart.bslc().adth();
        }

        // The row rectangle spans from the cursor's start to its end in either direction; in the
        // RTL example above it is x=50, width 50.
        SetLayout(bidiLine.GetContainer(), new LayoutRect(Math.Min(lastLineX, lineX), lineY, Math.Abs(lastLineX - lineX), bidiLine.GetTotalExtent()), b);
        lineY += bidiLine.GetTotalExtent();
      }
    }

    /// <summary>
    /// Size includes the cells this one covers: bslg() following cells in the same line and bslh()
    /// following lines.
    /// </summary>
    private static Size GetCellSize(LayoutContainer a, Cell b)
    {
      var itemWidth = b.bslc().adth();
      var itemHeight = b.bsla().GetTotalExtent();

      // For example, a cell at index 2 of width 30 with bslg() of 1 adds cell 3's width of 20,
      // giving 50.
      for (int i = 0; i < b.bslg(); ++i)
        itemWidth += b.bsla().GetCells()[b.bslc().adsx() + i + 1].bslc().adth();

      for (int i = 0; i < b.bslh(); ++i)
        itemHeight += a.cwxm()[b.bsla().GetIndex() + i + 1].GetTotalExtent();

      return new Size(itemWidth, itemHeight);
    }

    /// <summary>
    /// Returns null for elements that no placement reached.
    /// </summary>
    public GemBox.Document.FloatingLayout GetFloatingLayout(Element a)
    {
      GemBox.Document.FloatingLayout result;
      return this.layouts.TryGetValue(a, out result) ? result : null;
    }
    #endregion Methods 

    /// <summary>
    /// Pairs an item with the offset added to its own rectangle when placed; zero when none is
    /// given.
    /// </summary>
    private sealed class PositionedItem
    {
        private readonly DrawOptions2 item;

        private readonly System.Numerics.Vector2 offset;

        public PositionedItem(DrawOptions2 a) : this(a, new System.Numerics.Vector2(0f, 0f))
        {
        }

        public PositionedItem(DrawOptions2 a, System.Numerics.Vector2 b)
        {
            item = a;
            offset = b;
        }

        public DrawOptions2 GetItem()
        {
            return item;
        }

        public System.Numerics.Vector2 GetOffset()
        {
            return offset;
        }
    }
}

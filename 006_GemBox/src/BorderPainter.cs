/*
 * Paints the borders of one cell from a BorderLineSet. An IBorderProvider supplies the lines of
 * neighbouring cells that meet at its corners. Every draw method first turns a BorderLine into a
 * pen through TryGetPen, so zero-width lines and Nil/None lines draw nothing. Styles with line
 * ratios are painted as two coloured strokes with a gap stroke between them. At each end those
 * strokes are shortened wherever CanJoin finds a perpendicular line of the same style and weight.
 * Diagonal borders are clipped to the cell rectangle before drawing.
 */
using System;
using System.Diagnostics;

#nullable disable
internal struct BorderPainter
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly BorderLineSet lines;
  /// <summary>
  /// Never null: the constructor and SetProvider fall back to the shared EmptyBorderProvider.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private IBorderProvider provider;

  internal BorderPainter(BorderLineSet lines)
  {
    this.lines = lines;
    this.provider = BorderPainter.EmptyBorderProvider.Instance;
  }

  public IBorderProvider GetProvider()
  {
    return this.provider;
  }

  public void SetProvider(IBorderProvider value)
  {
    this.provider = value ?? BorderPainter.EmptyBorderProvider.Instance;
  }

  public bool TryGetBorder(BorderSide3 edge)
  {
    // True only when the side has a non-zero effective width and a non-empty pen; the width and
    // pen produced are discarded.
    return BorderPainter.TryGetPen(this.lines[edge], out _, out _);
  }
  public double GetWidth(BorderSide3 edge)
  {
    return this.lines[edge].GetRenderWidth();
  }
  /// <summary>
  /// The rendered width of the side plus its gap.
  /// </summary>
  public double GetTotalExtent(BorderSide3 edge)
  {
    BorderLine border = this.lines[edge];
    return border.GetRenderWidth() + border.GetGap();
  }
  public double GetOffset(BorderSide3 edge)
  {
    return this.lines[edge].GetGap();
  }

  /// <summary>
  /// When the style has line ratios, the border is painted as three strokes with corner joins;
  /// otherwise it is painted as one stroke. For a right edge, the neighbours are this cell's own
  /// top and bottom lines; for other edges, they come from the provider.
  /// </summary>
  internal void DrawVerticalBorder(DrawingContextBase context, BorderSide3 edge, double x, double y, double length)
  {
    BorderLine border = this.lines[edge];
    double bw;
    Pen2 stroke;
    if (BorderPainter.TryGetPen(border, out bw, out stroke))
    {
      if (BorderStyleRegistry.GetLineRatios(border.GetStyle()).HasValue)
      {
        // Join flags for the first stroke test this cell's Top and Bottom lines when the edge is
        // Right, and otherwise the provider's left-side corner lines. The last stroke tests this
        // cell's lines when the edge is Left, and otherwise the provider's right-side corner
        // lines.
        this.DrawDoubleVerticalBorder(context, edge, bw, stroke, x, y, length,
          BorderPainter.CanJoin(border, edge == BorderSide3.Right ? this.lines[BorderSide3.Top] : this.GetProvider().GetBorder(Side.Left, Side.Top)),
          BorderPainter.CanJoin(border, edge == BorderSide3.Right ? this.lines[BorderSide3.Bottom] : this.GetProvider().GetBorder(Side.Left, Side.Bottom)),
          BorderPainter.CanJoin(border, edge == BorderSide3.Left ? this.lines[BorderSide3.Top] : this.GetProvider().GetBorder(Side.Right, Side.Top)),
          BorderPainter.CanJoin(border, edge == BorderSide3.Left ? this.lines[BorderSide3.Bottom] : this.GetProvider().GetBorder(Side.Right, Side.Bottom)));
      }
      else
      {
        // The pen is centred on the line it draws, so shifting half a width right keeps the stroke
        // between x and x + bw. The line runs from bottom to top.
        x += bw / 2.0;
        context.DrawLine(stroke, PolygonGeometry2.CreateVector(x, y + length), PolygonGeometry2.CreateVector(x, y));
      }
    }
  }

  /// <summary>
  /// Ratios X, Y and Z scale width into the first stroke, the gap and the last stroke, laid side by
  /// side starting at x. For example, width 1 and ratios (1, 1, 1) give a total of 3, with the
  /// coloured strokes centred at x + 0.5 and x + 2.5 and the gap stroke at x + 1.5.
  /// </summary>
  private void DrawDoubleVerticalBorder(DrawingContextBase context, BorderSide3 edge, double width, Pen2 pen, double x, double y, double length, bool joinFirstStart, bool joinFirstEnd, bool joinLastStart, bool joinLastEnd)
  {
    Pen2 gapPen = new Pen2(PenColor.Empty, width, CapKind.Flat, JoinKind.Miter, 10.0, default(WeightedVector));
    Vector3D ratios = BorderStyleRegistry.GetLineRatios(this.lines[edge].GetStyle()).Value;
    // A ratio of exactly 1 reuses the incoming pen, whose width already equals width.
    Pen2 firstPen = ratios.GetX() == 1.0 ? pen : pen.WithWidth(width * ratios.GetX());
    Pen2 lastPen = ratios.GetZ() == 1.0 ? pen : pen.WithWidth(width * ratios.GetZ());
    Pen2 middlePen = ratios.GetY() == 1.0 ? gapPen : gapPen.WithWidth(width * ratios.GetY());
    double halfTotal = ratios.GetComponentSum() / 2.0 * width;
    double total = ratios.GetComponentSum() * width;

    // When either coloured stroke joins at the start, a gap-pen crossbar spanning the total width
    // is drawn halfTotal below y. End joins get the same crossbar halfTotal above the end.
    if (joinFirstStart | joinLastStart)
    {
      double capY = y + halfTotal;
      context.DrawLine(gapPen, PolygonGeometry2.CreateVector(x, capY), PolygonGeometry2.CreateVector(x + total, capY));
    }
    if (joinFirstEnd | joinLastEnd)
    {
      double capY = y + length - halfTotal;
      context.DrawLine(gapPen, PolygonGeometry2.CreateVector(x, capY), PolygonGeometry2.CreateVector(x + total, capY));
    }

    // The gap stroke is shortened by one width at any joined end, and each coloured stroke by two
    // widths at its own joined ends. For example, with width 1 and length 10, a first stroke
    // joined at both ends runs 6 units starting at y + 2.
    double startInset = joinFirstStart | joinLastStart ? width : 0.0;
    double endInset = joinFirstEnd | joinLastEnd ? width : 0.0;
    double lineX = x + firstPen.GetWidth() + middlePen.GetWidth() / 2.0;
    double lineY = y + startInset;
    double lineLength = length - (startInset + endInset);
    context.DrawLine(middlePen, PolygonGeometry2.CreateVector(lineX, lineY), PolygonGeometry2.CreateVector(lineX, lineY + lineLength));

    startInset = joinFirstStart ? 2.0 * width : 0.0;
    endInset = joinFirstEnd ? 2.0 * width : 0.0;
    lineX = x + firstPen.GetWidth() / 2.0;
    lineY = y + startInset;
    lineLength = length - (startInset + endInset);
    context.DrawLine(firstPen, PolygonGeometry2.CreateVector(lineX, lineY), PolygonGeometry2.CreateVector(lineX, lineY + lineLength));

    startInset = joinLastStart ? 2.0 * width : 0.0;
    endInset = joinLastEnd ? 2.0 * width : 0.0;
    lineX = x + firstPen.GetWidth() + middlePen.GetWidth() + lastPen.GetWidth() / 2.0;
    lineY = y + startInset;
    lineLength = length - (startInset + endInset);
    context.DrawLine(lastPen, PolygonGeometry2.CreateVector(lineX, lineY), PolygonGeometry2.CreateVector(lineX, lineY + lineLength));
  }

  internal void DrawHorizontalBorder(DrawingContextBase paint, BorderSide3 edge, double pageLeft, double pageTop, double measurement)
  {
    BorderLine border = this.lines[edge];
    double bw;
    Pen2 stroke;
    if (BorderPainter.TryGetPen(border, out bw, out stroke))
    {
      if (BorderStyleRegistry.GetLineRatios(border.GetStyle()).HasValue)
      {
        // A start join needs this border to compare strictly greater than the provider's left-side
        // line at this edge's top or bottom. An end join needs it to compare greater or equal
        // against the right-side line, so on a tie the right end can join but the left cannot. The
        // CanJoin partner comes from this cell's Left and Right lines for the first stroke of a
        // Bottom edge and the last stroke of a Top edge, and from the provider otherwise.
        this.DrawDoubleHorizontalBorder(paint, edge, bw, stroke, pageLeft, pageTop, measurement,
          border.CompareTo(this.GetProvider().GetBorder(Side.Left, edge == BorderSide3.Bottom ? Side.Bottom : Side.Top)) > 0 && BorderPainter.CanJoin(border, edge == BorderSide3.Bottom ? this.lines[BorderSide3.Left] : this.GetProvider().GetBorder(Side.Top, Side.Left)),
          border.CompareTo(this.GetProvider().GetBorder(Side.Right, edge == BorderSide3.Bottom ? Side.Bottom : Side.Top)) >= 0 && BorderPainter.CanJoin(border, edge == BorderSide3.Bottom ? this.lines[BorderSide3.Right] : this.GetProvider().GetBorder(Side.Top, Side.Right)),
          border.CompareTo(this.GetProvider().GetBorder(Side.Left, edge == BorderSide3.Bottom ? Side.Bottom : Side.Top)) > 0 && BorderPainter.CanJoin(border, edge == BorderSide3.Top ? this.lines[BorderSide3.Left] : this.GetProvider().GetBorder(Side.Bottom, Side.Left)),
          border.CompareTo(this.GetProvider().GetBorder(Side.Right, edge == BorderSide3.Bottom ? Side.Bottom : Side.Top)) >= 0 && BorderPainter.CanJoin(border, edge == BorderSide3.Top ? this.lines[BorderSide3.Right] : this.GetProvider().GetBorder(Side.Bottom, Side.Right)));
      }
      else
      {
        // Moving half a width down keeps the centred stroke between pageTop and pageTop + bw; the
        // line is drawn right to left.
        pageTop += bw / 2.0;
        paint.DrawLine(stroke, PolygonGeometry2.CreateVector(pageLeft + measurement, pageTop), PolygonGeometry2.CreateVector(pageLeft, pageTop));
      }
    }
  }

  /// <summary>
  /// Same layout as the vertical case turned on its side: strokes are stacked downward from y, and
  /// the insets apply along x.
  /// </summary>
  private void DrawDoubleHorizontalBorder(DrawingContextBase context, BorderSide3 edge, double width, Pen2 pen, double x, double y, double length, bool joinFirstStart, bool joinFirstEnd, bool joinLastStart, bool joinLastEnd)
  {
    Pen2 gapPen = new Pen2(PenColor.Empty, width, CapKind.Flat, JoinKind.Miter, 10.0, default(WeightedVector));
    Vector3D ratios = BorderStyleRegistry.GetLineRatios(this.lines[edge].GetStyle()).Value;
    Pen2 firstPen = ratios.GetX() == 1.0 ? pen : pen.WithWidth(width * ratios.GetX());
    Pen2 lastPen = ratios.GetZ() == 1.0 ? pen : pen.WithWidth(width * ratios.GetZ());
    Pen2 middlePen = ratios.GetY() == 1.0 ? gapPen : gapPen.WithWidth(width * ratios.GetY());
    double halfTotal = ratios.GetComponentSum() / 2.0 * width;
    double total = ratios.GetComponentSum() * width;

    // Here the crossbars are vertical, placed halfTotal in from the joined end.
    if (joinFirstStart | joinLastStart)
    {
      double capX = x + halfTotal;
      context.DrawLine(gapPen, PolygonGeometry2.CreateVector(capX, y), PolygonGeometry2.CreateVector(capX, y + total));
    }
    if (joinFirstEnd | joinLastEnd)
    {
      double capX = x + length - halfTotal;
      context.DrawLine(gapPen, PolygonGeometry2.CreateVector(capX, y), PolygonGeometry2.CreateVector(capX, y + total));
    }

    double startInset = joinFirstStart | joinLastStart ? width : 0.0;
    double endInset = joinFirstEnd | joinLastEnd ? width : 0.0;
    double lineX = x + startInset;
    double lineY = y + firstPen.GetWidth() + middlePen.GetWidth() / 2.0;
    double lineLength = length - (startInset + endInset);
    context.DrawLine(middlePen, PolygonGeometry2.CreateVector(lineX, lineY), PolygonGeometry2.CreateVector(lineX + lineLength, lineY));

    startInset = joinFirstStart ? 2.0 * width : 0.0;
    endInset = joinFirstEnd ? 2.0 * width : 0.0;
    lineX = x + startInset;
    lineY = y + firstPen.GetWidth() / 2.0;
    lineLength = length - (startInset + endInset);
    context.DrawLine(firstPen, PolygonGeometry2.CreateVector(lineX, lineY), PolygonGeometry2.CreateVector(lineX + lineLength, lineY));

    startInset = joinLastStart ? 2.0 * width : 0.0;
    endInset = joinLastEnd ? 2.0 * width : 0.0;
    lineX = x + startInset;
    lineY = y + firstPen.GetWidth() + middlePen.GetWidth() + lastPen.GetWidth() / 2.0;
    lineLength = length - (startInset + endInset);
    context.DrawLine(lastPen, PolygonGeometry2.CreateVector(lineX, lineY), PolygonGeometry2.CreateVector(lineX + lineLength, lineY));
  }

  internal void DrawDiagonalBorder(DrawingContextBase paint, BorderSide3 edge, double x, double y, double width, double height)
  {
    BorderLine border = this.lines[edge];
    Pen2 blockDiagonal; double bw;
    if (BorderPainter.TryGetPen(border, out bw, out blockDiagonal))
    {
      // Push and Pop bracket the clip, so the cell rectangle limits only this diagonal.
      paint.Push();
      paint.IntersectClip(new Bounds(x, y, width, height));
      // Only BorderKind.Double takes the two-line path; every other style, including other ratio
      // styles, draws one diagonal stroke.
      if (border.GetStyle() == BorderKind.Double)
      {
        this.DrawDoubleDiagonalBorder(paint, edge, x, y, width, height);
      }
      else
      {
        switch (edge)
        {
          // DiagonalUp runs from the bottom-left corner to the top-right, and DiagonalDown from
          // top-left to bottom-right.
          case BorderSide3.DiagonalUp:
            paint.DrawLine(blockDiagonal, PolygonGeometry2.CreateVector(x, y + height), PolygonGeometry2.CreateVector(x + width, y));
            break;
          case BorderSide3.DiagonalDown:
            paint.DrawLine(blockDiagonal, PolygonGeometry2.CreateVector(x, y), PolygonGeometry2.CreateVector(x + width, y + height));
            break;
        }
      }
      paint.Pop();
    }
  }

  /// <summary>
  /// Draws two full-width strokes, each shifted by bw / sqrt(2) in both x and y, on opposite sides
  /// of the diagonal. In a square cell this puts each line bw away from the diagonal; for example,
  /// bw 2 gives shifts of about 1.414.
  /// </summary>
  private void DrawDoubleDiagonalBorder(DrawingContextBase a, BorderSide3 b, double c, double d, double e, double f)
  {
    double bw; Pen2 p;
    if (BorderPainter.TryGetPen(this.lines[b], out bw, out p))
    {
      a.Push();
      a.IntersectClip(new Bounds(c, d, e, f));
      double t1 = bw / System.Math.Sqrt(2.0);
      switch (b)
      {
        case BorderSide3.DiagonalUp:
          a.DrawLine(p, PolygonGeometry2.CreateVector(c - t1, d + f - t1), PolygonGeometry2.CreateVector(c + e - t1, d - t1));
          a.DrawLine(p, PolygonGeometry2.CreateVector(c + t1, d + f + t1), PolygonGeometry2.CreateVector(c + e + t1, d + t1));
          break;
        case BorderSide3.DiagonalDown:
          a.DrawLine(p, PolygonGeometry2.CreateVector(c - t1, d + t1), PolygonGeometry2.CreateVector(c + e - t1, d + f + t1));
          a.DrawLine(p, PolygonGeometry2.CreateVector(c + t1, d - t1), PolygonGeometry2.CreateVector(c + e + t1, d + f - t1));
          break;
      }
      a.Pop();
    }
  }

  /// <summary>
  /// The second line must be drawn and share style and weight with the first; colour is not
  /// compared.
  /// </summary>
  private static bool CanJoin(BorderLine a, BorderLine b) => b.IsDrawn() && a.GetStyle() == b.GetStyle() && a.GetWeight() == b.GetWeight();

  /// <summary>
  /// b always receives the effective width. The result is false with a default pen when that width
  /// is zero, and also when CreatePen returns an empty pen.
  /// </summary>
  private static bool TryGetPen(BorderLine a, out double b, out Pen2 c)
  {
    b = a.GetEffectiveWidth();
    if (b == 0.0)
    {
      c = default(Pen2);
      return false;
    }
    c = BorderPainter.CreatePen(a);
    return !c.IsEmpty();
  }

  private static Pen2 CreatePen(BorderLine c)
  {
    if (c.GetStyle() == BorderKind.Nil || c.GetStyle() == BorderKind.None)
      return default(Pen2);
    double thickness = c.GetEffectiveWidth();
    // The dash pattern is looked up by the style's integer value, so every style reaching this
    // line must be a valid index into PrimaryDashPresets.
    return thickness != 0.0 ? new Pen2(c.GetEffectiveColor(), thickness, CapKind.Flat, JoinKind.Miter, 10.0, DashPatterns.PrimaryDashPresets[(int) c.GetStyle()]) : default(Pen2);
  }

  /// <summary>
  /// Shared fallback provider whose every corner query returns BorderLine.Default.
  /// </summary>
  private sealed class EmptyBorderProvider : IBorderProvider
  {
    private EmptyBorderProvider()
    {
    }

    public static readonly IBorderProvider Instance = new BorderPainter.EmptyBorderProvider();

    public BorderLine GetBorder(Side gdd, Side gde) => BorderLine.Default;
  }
}

/// <summary>
/// Draws the borders of one box edge by edge from an EdgeValueMap of BorderSpec values, and reports
/// how much width each edge takes up. Each Draw method looks up the edge's spec and asks TryGetPen
/// for a visible stroke. It then draws either one centred line or, for styles that DoubleLineStyles
/// has metrics for, three parallel lines whose ends are trimmed where they meet a matching
/// neighbouring border. Neighbours come from two places: the map's own perpendicular edges at one
/// end, and the IBorderStyleSource at the other. The style source starts as a shared empty source
/// and can be replaced at any time, while the edges map is fixed at construction.
/// </summary>
internal struct BorderPainter
{
    /// <summary>
    /// Per-edge border specs; every width query and draw call indexes this map by Edge.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly EdgeValueMap edges;
    /// <summary>
    /// Supplies the borders beyond this box for the join tests. It is never null, because both the
    /// constructor and SetStyleSource substitute the shared empty source.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private IBorderStyleSource styleSource;

    internal BorderPainter(EdgeValueMap edges)
    {
        this.edges = edges;
        this.styleSource = BorderPainter.EmptyStyleSource.Instance;
    }

    public IBorderStyleSource GetStyleSource() => this.styleSource;

    /// <summary>
    /// Passing null restores the empty source, so later GetBorder calls need no null check.
    /// </summary>
    public void SetStyleSource(IBorderStyleSource source) => this.styleSource = source ?? BorderPainter.EmptyStyleSource.Instance;

    /// <summary>
    /// True only when the edge has a nonzero display width and a pen that is not invisible; the
    /// computed width and pen are discarded.
    /// </summary>
    public bool TryGetPen(Edge edge)
    {
        double width;
        Stroke pen;
        return TryGetPen(this.edges[edge], out width, out pen);
    }

    public double GetInsideWidth(Edge edge) => this.edges[edge].GetRenderedWidth();

    /// <summary>
    /// Rendered stroke width plus the spec's inset, which equals GetInsideWidth plus
    /// GetOutsideWidth.
    /// </summary>
    public double GetTotalWidth(Edge edge)
    {
        BorderSpec border = this.edges[edge];
        return border.GetRenderedWidth() + border.GetInset();
    }

    public double GetOutsideWidth(Edge edge) => this.edges[edge].GetInset();

    /// <summary>
    /// Draws a left or right edge as a vertical run of length len starting at y1. Here x1 is the
    /// left side of the stroke band, not its centre.
    /// </summary>
    internal void DrawVerticalBorder(DrawingContext3 context, Edge edge, double x1, double y1, double len)
    {
        BorderSpec border = this.edges[edge];
        double width;
        Stroke pen;
        if (TryGetPen(border, out width, out pen)) {
            // Styles with double-line metrics take the three-line path, and the four flags say for
            // each line and end whether a matching border meets it there. For a right edge, the
            // inner tests use this map's top and bottom edges and the outer tests use the source's
            // Right borders; a left edge swaps which tests use the map.
            if (DoubleLineStyles.GetMetrics(border.GetStyle()).HasValue)
            {
                this.DrawDoubleVerticalBorder(context, edge, width, pen, x1, y1, len,
                    IsJoined(border, edge == Edge.Right ? this.edges[Edge.Top] : this.GetStyleSource().GetBorder(Side.Left, Side.Top)),
                    IsJoined(border, edge == Edge.Right ? this.edges[Edge.Bottom] : this.GetStyleSource().GetBorder(Side.Left, Side.Bottom)),
                    IsJoined(border, edge == Edge.Left ? this.edges[Edge.Top] : this.GetStyleSource().GetBorder(Side.Right, Side.Top)),
                    IsJoined(border, edge == Edge.Left ? this.edges[Edge.Bottom] : this.GetStyleSource().GetBorder(Side.Right, Side.Bottom)));
            }
            else
            {
                // Shifting by half the width makes the centred stroke cover x1 to x1 + width; the
                // line runs from the bottom end up to y1.
                x1 += width / 2.0;
                context.DrawLine(pen, GeometryHelpers.CreateVector(x1, y1 + len), GeometryHelpers.CreateVector(x1, y1));
            }
        }
    }

    /// <summary>
    /// Draws the three strokes of a double-line style side by side from x1 rightward (inner,
    /// middle, outer), each as thick as width times its metric scale. At a joined end, a short
    /// horizontal cap is drawn and the lines are shortened so the corner closes: the middle line by
    /// width, and the joined inner or outer line by 2 × width. Example with width 1, all scales 1,
    /// len 20 and only drawInnerTop set: inner is centred at x1 + 0.5 from y1 + 2 to y1 + 20,
    /// middle at x1 + 1.5 from y1 + 1, and outer at x1 + 2.5 at full length.
    /// </summary>
    private void DrawDoubleVerticalBorder(DrawingContext3 context, Edge edge, double width, Stroke tablePen, double x1, double y1, double len, bool drawInnerTop, bool drawInnerBottom, bool drawOuterTop, bool drawOuterBottom)
    {
        double localX1;
        double localY1;
        double localHeight;
        double offset1;
        double offset2;
        // Pen for the middle line and the end caps, built from PresetColors.AllInk at the full
        // border width rather than taken from the border's own pen.
        Stroke pen = new Stroke(PresetColors.AllInk, width, StrokeCap.Flat, StrokeJoin.Miter, 10.0, default(DashPattern));
        Stroke innerPen, outerPen, middlePen;
        DoubleLineMetrics settings = DoubleLineStyles.GetMetrics(this.edges[edge].GetStyle()).Value;

        // A scale of exactly 1.0 reuses the incoming pen unchanged; any other scale copies it with
        // a thickness of width × scale.
        innerPen = settings.GetInnerLineWidthScale() == 1.0 ? tablePen : tablePen.WithThickness(width * settings.GetInnerLineWidthScale());
        outerPen = settings.GetOuterLineWidthScale() == 1.0 ? tablePen : tablePen.WithThickness(width * settings.GetOuterLineWidthScale());
        middlePen = settings.GetMiddleLineWidthScale() == 1.0 ? pen : pen.WithThickness(width * settings.GetMiddleLineWidthScale());

        // The top cap is drawn when either outer line joins at the top: a horizontal segment at y1
        // + distance/2 × width, running distance × width to the right of x1.
        if (drawInnerTop || drawOuterTop)
        {
            localX1 = x1;
            localY1 = y1 + settings.GetDistanceBetweenLines() / 2.0 * width;
            localHeight = settings.GetDistanceBetweenLines() * width;
            context.DrawLine(pen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1 + localHeight, localY1));
        }

        if (drawInnerBottom || drawOuterBottom)
        {
            localX1 = x1;
            localY1 = y1 + len - settings.GetDistanceBetweenLines() / 2.0 * width;
            localHeight = settings.GetDistanceBetweenLines() * width;
            context.DrawLine(pen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1 + localHeight, localY1));
        }

        // The middle line is trimmed by one width at each end that has any join.
        offset1 = drawInnerTop || drawOuterTop ? width : 0.0;
        offset2 = drawInnerBottom || drawOuterBottom ? width : 0.0;

        localX1 = x1 + innerPen.GetThickness() + middlePen.GetThickness() / 2.0;
        localY1 = y1 + offset1;
        localHeight = len - (offset1 + offset2);
        context.DrawLine(middlePen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1, localY1 + localHeight));

        // The inner line is trimmed by two widths only at ends where the inner line itself joins.
        offset1 = drawInnerTop ? 2.0 * width : 0.0;
        offset2 = drawInnerBottom ? 2.0 * width : 0.0;

        localX1 = x1 + innerPen.GetThickness() / 2.0;
        localY1 = y1 + offset1;
        localHeight = len - (offset1 + offset2);
        context.DrawLine(innerPen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1, localY1 + localHeight));

        // The outer line follows the same rule, using its own join flags.
        offset1 = drawOuterTop ? 2.0 * width : 0.0;
        offset2 = drawOuterBottom ? 2.0 * width : 0.0;

        // The outer line sits past the inner and middle thicknesses, centred on half its own
        // thickness.
        localX1 = x1 + innerPen.GetThickness() + middlePen.GetThickness() + outerPen.GetThickness() / 2.0;
        localY1 = y1 + offset1;
        localHeight = len - (offset1 + offset2);
        context.DrawLine(outerPen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1, localY1 + localHeight));
    }

    /// <summary>
    /// Draws a top or bottom edge as a horizontal run from x1 to x1 + len. Here y1 is the top of
    /// the stroke band.
    /// </summary>
    internal void DrawHorizontalBorder(DrawingContext3 context, Edge edge, double x1, double y1, double len)
    {
        BorderSpec border = this.edges[edge];
        double width;
        Stroke pen;
        if (TryGetPen(border, out width, out pen)) {
            // Each join flag also requires this border to rank above the source's vertical border
            // on the same side, using CompareTo. The test is strictly greater on the left and
            // greater-or-equal on the right, so a tie joins only at the right end. The map's left
            // and right edges feed the inner tests for a bottom edge and the outer tests for a top
            // edge.
            if (DoubleLineStyles.GetMetrics(border.GetStyle()).HasValue)
            {
                Side side = edge == Edge.Bottom ? Side.Bottom : Side.Top;
                this.DrawDoubleHorizontalBorder(context, edge, width, pen, x1, y1, len,
                    border.CompareTo(this.GetStyleSource().GetBorder(Side.Left, side)) > 0 && IsJoined(border, edge == Edge.Bottom ? this.edges[Edge.Left] : this.GetStyleSource().GetBorder(Side.Top, Side.Left)),
                    border.CompareTo(this.GetStyleSource().GetBorder(Side.Right, side)) >= 0 && IsJoined(border, edge == Edge.Bottom ? this.edges[Edge.Right] : this.GetStyleSource().GetBorder(Side.Top, Side.Right)),
                    border.CompareTo(this.GetStyleSource().GetBorder(Side.Left, side)) > 0 && IsJoined(border, edge == Edge.Top ? this.edges[Edge.Left] : this.GetStyleSource().GetBorder(Side.Bottom, Side.Left)),
                    border.CompareTo(this.GetStyleSource().GetBorder(Side.Right, side)) >= 0 && IsJoined(border, edge == Edge.Top ? this.edges[Edge.Right] : this.GetStyleSource().GetBorder(Side.Bottom, Side.Right)));
            }
            else
            {
                // Centres the stroke half a width below y1; the line is drawn from the right end
                // back to x1.
                y1 += width / 2.0;
                context.DrawLine(pen, GeometryHelpers.CreateVector(x1 + len, y1), GeometryHelpers.CreateVector(x1, y1));
            }
        }
    }

    /// <summary>
    /// Horizontal counterpart of DrawDoubleVerticalBorder with x and y swapped. The strokes stack
    /// downward from y1 (inner, middle, outer), the end caps are short vertical segments, and
    /// joined ends trim the middle line by width and the joined line by 2 × width.
    /// </summary>
    private void DrawDoubleHorizontalBorder(DrawingContext3 context, Edge edge, double width, Stroke tablePen, double x1, double y1, double len, bool drawInnerLeft, bool drawInnerRight, bool drawOuterLeft, bool drawOuterRight)
    {
        double localX1;
        double localY1;
        double localHeight;
        double offset1;
        double offset2;
        Stroke pen = new Stroke(PresetColors.AllInk, width, StrokeCap.Flat, StrokeJoin.Miter, 10.0, default(DashPattern));
        Stroke innerPen, outerPen, middlePen;
        DoubleLineMetrics settings = DoubleLineStyles.GetMetrics(this.edges[edge].GetStyle()).Value;

        innerPen = settings.GetInnerLineWidthScale() == 1.0 ? tablePen : tablePen.WithThickness(width * settings.GetInnerLineWidthScale());
        outerPen = settings.GetOuterLineWidthScale() == 1.0 ? tablePen : tablePen.WithThickness(width * settings.GetOuterLineWidthScale());
        middlePen = settings.GetMiddleLineWidthScale() == 1.0 ? pen : pen.WithThickness(width * settings.GetMiddleLineWidthScale());

        // The left cap is a vertical segment at x1 + distance/2 × width, running distance × width
        // downward from y1.
        if (drawInnerLeft || drawOuterLeft)
        {
            localX1 = x1 + settings.GetDistanceBetweenLines() / 2.0 * width;
            localY1 = y1;
            localHeight = settings.GetDistanceBetweenLines() * width;
            context.DrawLine(pen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1, localY1 + localHeight));
        }

        if (drawInnerRight || drawOuterRight)
        {
            localX1 = x1 + len - settings.GetDistanceBetweenLines() / 2.0 * width;
            localY1 = y1;
            localHeight = settings.GetDistanceBetweenLines() * width;
            context.DrawLine(pen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1, localY1 + localHeight));
        }

        offset1 = drawInnerLeft || drawOuterLeft ? width : 0.0;
        offset2 = drawInnerRight || drawOuterRight ? width : 0.0;

        localX1 = x1 + offset1;
        localY1 = y1 + innerPen.GetThickness() + middlePen.GetThickness() / 2.0;
        localHeight = len - (offset1 + offset2);
        context.DrawLine(middlePen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1 + localHeight, localY1));

        offset1 = drawInnerLeft ? 2.0 * width : 0.0;
        offset2 = drawInnerRight ? 2.0 * width : 0.0;

        localX1 = x1 + offset1;
        localY1 = y1 + innerPen.GetThickness() / 2.0;
        localHeight = len - (offset1 + offset2);
        context.DrawLine(innerPen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1 + localHeight, localY1));

        offset1 = drawOuterLeft ? 2.0 * width : 0.0;
        offset2 = drawOuterRight ? 2.0 * width : 0.0;

        localX1 = x1 + offset1;
        localY1 = y1 + innerPen.GetThickness() + middlePen.GetThickness() + outerPen.GetThickness() / 2.0;
        localHeight = len - (offset1 + offset2);
        context.DrawLine(outerPen, GeometryHelpers.CreateVector(localX1, localY1), GeometryHelpers.CreateVector(localX1 + localHeight, localY1));
    }

    /// <summary>
    /// Draws a corner-to-corner line clipped to the rectangle (x1, y1, width, height). Here width
    /// and height are the box size, not the stroke width.
    /// </summary>
    internal void DrawDiagonalBorder(DrawingContext3 context, Edge edge, double x1, double y1, double width, double height)
    {
        BorderSpec border = this.edges[edge];
        Stroke actualPen;
        double actualWidth;

        if (TryGetPen(border, out actualWidth, out actualPen))
        {
            // Push comes before the clip so that the Pop below removes it again. An edge other
            // than the two diagonals draws nothing but still balances the pair.
            context.Push();
            context.IntersectClip(new PreciseRect(x1, y1, width, height));

            // Only BorderLineStyle.Double takes the two-line path here; other styles that have
            // double-line metrics are drawn as a single diagonal.
            if (border.GetStyle() == BorderLineStyle.Double)
            {
                this.DrawDoubleDiagonalBorder(context, edge, x1, y1, width, height);
            }
            else
            {
                // DiagonalUp runs from bottom-left to top-right; DiagonalDown runs from top-left
                // to bottom-right.
                if (edge == Edge.DiagonalUp)
                    context.DrawLine(actualPen, GeometryHelpers.CreateVector(x1, y1 + height), GeometryHelpers.CreateVector(x1 + width, y1));
                else if (edge == Edge.DiagonalDown)
                    context.DrawLine(actualPen, GeometryHelpers.CreateVector(x1, y1), GeometryHelpers.CreateVector(x1 + width, y1 + height));
            }

            context.Pop();
        }
    }

    /// <summary>
    /// Draws two copies of the diagonal, shifted to opposite sides of the corner-to-corner line and
    /// clipped to the box.
    /// </summary>
    private void DrawDoubleDiagonalBorder(DrawingContext3 context, Edge edge, double x1, double y1, double width, double height)
    {
        double actualWidth;
        Stroke actualPen;

        if (TryGetPen(this.edges[edge], out actualWidth, out actualPen))
        {
            context.Push();
            context.IntersectClip(new PreciseRect(x1, y1, width, height));

            // Shifting both coordinates by w/√2 moves each copy a distance w from the centre line
            // in a square box, so the two copies end up 2 × w apart. For example, a width of 1
            // gives an offset of about 0.707.
            double offset = actualWidth / System.Math.Sqrt(2.0);

            switch (edge)
            {
                case Edge.DiagonalUp:
                    context.DrawLine(actualPen, GeometryHelpers.CreateVector(x1 - offset, y1 + height - offset), GeometryHelpers.CreateVector(x1 + width - offset, y1 - offset));
                    context.DrawLine(actualPen, GeometryHelpers.CreateVector(x1 + offset, y1 + height + offset), GeometryHelpers.CreateVector(x1 + width + offset, y1 + offset));
                    break;
                case Edge.DiagonalDown:
                    context.DrawLine(actualPen, GeometryHelpers.CreateVector(x1 - offset, y1 + offset), GeometryHelpers.CreateVector(x1 + width - offset, y1 + height + offset));
                    context.DrawLine(actualPen, GeometryHelpers.CreateVector(x1 + offset, y1 - offset), GeometryHelpers.CreateVector(x1 + width + offset, y1 + height - offset));
                    break;
            }

            context.Pop();
        }
    }

    /// <summary>
    /// Two borders join only when the connected one is visible and both have exactly the same style
    /// and width.
    /// </summary>
    private static bool IsJoined(BorderSpec border, BorderSpec connected)
    {
        return connected.IsVisible() && border.GetStyle() == connected.GetStyle() && border.GetWidth() == connected.GetWidth();
    }

    /// <summary>
    /// The width comes from GetDisplayWidth. Zero returns false with a default pen before CreatePen
    /// runs; otherwise the pen's own visibility decides the result.
    /// </summary>
    private static bool TryGetPen(BorderSpec border, out double width, out Stroke pen)
    {
        width = border.GetDisplayWidth();

        if (width == 0.0)
        {
            pen = default(Stroke);
            return false;
        }
        else
        {
            pen = CreatePen(border);
            return !pen.IsInvisible();
        }
    }

    /// <summary>
    /// NotSet, None and a zero display width all return the default Stroke. Any other style becomes
    /// a flat-capped, mitred pen in the border's effective colour.
    /// </summary>
    private static Stroke CreatePen(BorderSpec border)
    {
        if (border.GetStyle() == BorderLineStyle.NotSet || border.GetStyle() == BorderLineStyle.None)
        {
            return default(Stroke);
        }

        double width = border.GetDisplayWidth();
        if (width == 0.0)
        {
            return default(Stroke);
        }

        // The dash pattern is looked up in PolynomialTables.PrimaryBasis by the style's numeric
        // enum value, so that table needs an entry for every style value that reaches this line.
        return new Stroke(border.GetEffectiveColor(), width, StrokeCap.Flat, StrokeJoin.Miter, 10.0, PolynomialTables.PrimaryBasis[(int)border.GetStyle()]);
    }

    /// <summary>
    /// Shared fallback source that answers BorderSpec.Blank for every pair of sides. Its private
    /// constructor makes Instance the only object of this type.
    /// </summary>
    private sealed class EmptyStyleSource : IBorderStyleSource
    {
        public static readonly IBorderStyleSource Instance = new BorderPainter.EmptyStyleSource();

        private EmptyStyleSource()
        {
        }

        public BorderSpec GetBorder(Side first, Side second) => BorderSpec.Blank;
    }
}

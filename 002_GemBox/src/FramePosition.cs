/*
 * Places a frame of a given size on a page. For each axis it takes a range from the anchor (line,
 * character, column, margin, page, paragraph or a margin strip), then puts the frame's near edge
 * at an alignment or at an offset within that range. Inside and outside anchors and alignments are
 * mirrored by page-index parity. The constructor computes both coordinates once and, if asked,
 * shifts them so the frame's bounds stay inside the style's container; the getters return those
 * stored values.
 */
using System;
using System.Numerics;

/// <summary>
/// Computes the position of a frame on a page.
/// </summary>
internal sealed partial class FramePosition
{
    private readonly DoubleSize _size;
    private readonly IStrokeStyle _style;
    private readonly int _pageIndex;
    private readonly Vector2 _linePosition;
    private readonly Vector2 _paragraphPosition;
    private readonly double _horizontalPosition;
    private readonly double _verticalPosition;

    public FramePosition(BreakOpportunity breakOpportunity, FloatingObject floatingObject, DoubleSize size, IStrokeStyle style, int pageIndex, Vector2 linePosition, Vector2 paragraphPosition, bool keepInsideContainer)
    {
        // The fields read by the Calculate methods are assigned before those methods run.
        _breakOpportunity = breakOpportunity;
        _size = size;
        _style = style;
        _pageIndex = pageIndex;
        _linePosition = linePosition;
        _paragraphPosition = paragraphPosition;

        _horizontalPosition = CalculateHorizontalPosition();
        _verticalPosition = CalculateVerticalPosition();

        if (keepInsideContainer)
        {
            // The container comes from the style for this floating object, and the clamped pair
            // replaces both coordinates.
            var position = KeepInsideContainer((_horizontalPosition, _verticalPosition), floatingObject, _style.GetContainerBounds(floatingObject));

            _horizontalPosition = position.Item1;
            _verticalPosition = position.Item2;
        }
    }

    public double GetHorizontalPosition() => _horizontalPosition;

    public double GetVerticalPosition() => _verticalPosition;

    private double CalculateHorizontalPosition()
    {
        // Anchor and alignment are resolved for the page index first, since the range and compute
        // switches have no Inside or Outside cases and throw on them.
        GetHorizontalRange(ResolveHorizontalAnchor(_breakOpportunity.GetFrameFormat().GetHorizontalRelativeTo(), _pageIndex), out var minimum, out var maximum);

        return ComputeHorizontalPosition(
            _breakOpportunity.GetFrameFormat().GetHorizontalPositioning(),
            ResolveHorizontalAlignment(_breakOpportunity.GetFrameFormat().GetHorizontalPositioning().GetAlignment(), _pageIndex),
            minimum,
            maximum);
    }

    /// <summary>
    /// Resolves inside and outside margins to the left or right margin of the page.
    /// </summary>
    private static ClipContext ResolveHorizontalAnchor(ClipContext anchor, int pageIndex)
    {
        // An index whose remainder isn't 1, such as 0 or 2, maps InsideMargin to RightMargin and
        // OutsideMargin to LeftMargin, and odd indices swap them; a negative odd index has
        // remainder -1 and takes the first branch.
        if (anchor == ClipContext.InsideMargin)
        {
            if (pageIndex % 2 != 1) return ClipContext.RightMargin;
            else return ClipContext.LeftMargin;
        }

        if (anchor == ClipContext.OutsideMargin)
        {
            if (pageIndex % 2 != 1) return ClipContext.LeftMargin;
            else return ClipContext.RightMargin;
        }

        return anchor;
    }

    private static Alignment ResolveHorizontalAlignment(Alignment alignment, int pageIndex)
    {
        // Mirrors the anchor rule: on index 0 Inside aligns Right and Outside Left, on index 1 the
        // reverse.
        if (alignment == Alignment.Inside)
        {
            if (pageIndex % 2 != 1) return Alignment.Right;
            else return Alignment.Left;
        }

        if (alignment == Alignment.Outside)
        {
            if (pageIndex % 2 != 1) return Alignment.Left;
            else return Alignment.Right;
        }

        return alignment;
    }

    private void GetHorizontalRange(ClipContext anchor, out double minimum, out double maximum)
    {
        switch (anchor)
        {
            case ClipContext.Character:
                // The range collapses to the line's x, so Right gives x minus the width and Center
                // gives x minus half the width.
                minimum = maximum = _linePosition.X;
                return;
            case ClipContext.Column:
                // The column range starts at _style.GetOpacity() and spans the column width.
                minimum = _style.GetOpacity();
                maximum = _style.GetOpacity() + _style.GetColumnWidth();
                return;
            case ClipContext.Margin:
                minimum = _style.GetMarginBounds().GetLeft();
                maximum = _style.GetMarginBounds().GetRight();
                return;
            case ClipContext.Page:
                minimum = _style.GetFillBrush().GetLeft();
                maximum = _style.GetFillBrush().GetRight();
                return;
            // LeftMargin spans from the page edge to the left margin; RightMargin spans from the
            // right margin to the page edge.
            case ClipContext.LeftMargin:
                minimum = _style.GetFillBrush().GetLeft();
                maximum = _style.GetMarginBounds().GetLeft();
                return;
            case ClipContext.RightMargin:
                minimum = _style.GetMarginBounds().GetRight();
                maximum = _style.GetFillBrush().GetRight();
                return;
            default:
                throw new InvalidOperationException();
        }
    }

    private double ComputeHorizontalPosition(GraphicsState2 positioning, Alignment alignment, double minimum, double maximum)
    {
        var width = _size.GetWidth();

        switch (alignment)
        {
            case Alignment.Undefined:
                // An offset from the range start; e.g. a range of 72 to 540 with offset 20 gives
                // 92.
                return minimum + positioning.GetOffset();
            case Alignment.Left:
                return minimum;
            case Alignment.Right:
                // The far edge sits on maximum: 540 - 100 = 440 for width 100.
                return maximum - width;
            case Alignment.Center:
                // Example: 72 to 540 with width 100 gives (72 + 540 - 100) / 2 = 256.
                return (minimum + maximum - width) / 2;
            default:
                throw new InvalidOperationException();
        }
    }

    private double CalculateVerticalPosition()
    {
        GetVerticalRange(ResolveVerticalAnchor(_breakOpportunity.GetFrameFormat().GetVerticalRelativeTo(), _pageIndex), out var minimum, out var maximum);

        return ComputeVerticalPosition(
            _breakOpportunity.GetFrameFormat().GetVerticalPositioning(),
            ResolveVerticalAlignment(_breakOpportunity.GetFrameFormat().GetVerticalPositioning().GetAlignment(), _pageIndex),
            minimum,
            maximum);
    }

    /// <summary>
    /// Resolves inside and outside margins to the top or bottom margin of the page.
    /// </summary>
    internal static ParagraphKind ResolveVerticalAnchor(ParagraphKind anchor, int pageIndex)
    {
        if (anchor == ParagraphKind.InsideMargin || anchor == ParagraphKind.OutsideMargin)
        {
            // Inside resolves to the bottom margin on even indices and the top margin on odd ones;
            // outside resolves to the opposite margin.
            if ((pageIndex % 2 != 1) == (anchor == ParagraphKind.InsideMargin)) return ParagraphKind.BottomMargin;
            else return ParagraphKind.TopMargin;
        }
        else return anchor;
    }

    internal static Alignment ResolveVerticalAlignment(Alignment alignment, int pageIndex)
    {
        if (alignment == Alignment.Inside)
        {
            // This test uses remainder 0: index 0 maps Inside to Bottom and Outside to Top, index
            // 1 maps them to Top and Bottom.
            if (pageIndex % 2 != 0) return Alignment.Top;
            else return Alignment.Bottom;
        }

        if (alignment == Alignment.Outside)
        {
            if (pageIndex % 2 != 0) return Alignment.Bottom;
            else return Alignment.Top;
        }

        return alignment;
    }

    private void GetVerticalRange(ParagraphKind anchor, out double minimum, out double maximum)
    {
        switch (anchor)
        {
            case ParagraphKind.Line:
                // Line and Paragraph anchors collapse the range to a single y.
                minimum = maximum = _linePosition.Y;
                return;
            case ParagraphKind.Margin:
                // If the format asks for container bounds and the style is a FilterState, the
                // margin range is its initial state's top and bottom; otherwise it is the margin
                // bounds.
                if (_breakOpportunity.GetFrameFormat().GetUseContainerBounds())
                {
                    var filterState = _style as FilterState;
                    if (filterState != null)
                    {
                        minimum = filterState.GetInitialState().GetTop();
                        maximum = filterState.GetInitialState().GetBottom();
                        return;
                    }
                }
                minimum = _style.GetMarginBounds().GetTop();
                maximum = _style.GetMarginBounds().GetBottom();
                return;
            case ParagraphKind.Page:
                minimum = _style.GetFillBrush().GetTop();
                maximum = _style.GetFillBrush().GetBottom();
                return;
            case ParagraphKind.Paragraph:
                minimum = maximum = _paragraphPosition.Y;
                return;
            case ParagraphKind.TopMargin:
                minimum = _style.GetFillBrush().GetTop();
                maximum = _style.GetMarginBounds().GetTop();
                return;
            case ParagraphKind.BottomMargin:
                minimum = _style.GetMarginBounds().GetBottom();
                maximum = _style.GetFillBrush().GetBottom();
                return;
            default:
                throw new InvalidOperationException();
        }
    }

    private double ComputeVerticalPosition(ResourceContext3 positioning, Alignment alignment, double minimum, double maximum)
    {
        var height = _size.GetHeight();

        switch (alignment)
        {
            case Alignment.Undefined:
                return minimum + positioning.GetOffset();
            case Alignment.Center:
                return (minimum + maximum - height) / 2;
            case Alignment.Top:
                return minimum;
            case Alignment.Bottom:
                return maximum - height;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Moves the offset so that the frame stays inside the <paramref name="container"/> bounds.
    /// </summary>
    private (double, double) KeepInsideContainer((double, double) offset, FloatingObject floatingObject, PreciseRect container)
    {
        var horizontalOffset = offset.Item1;
        var verticalOffset = offset.Item2;
        double overflow;

        var bounds = new PreciseRect(horizontalOffset, verticalOffset, _size.GetWidth(), _size.GetHeight());

        if (floatingObject != null)
        {
            var paintState = _breakOpportunity.GetPaintState();
            if (paintState != null)
            {
                // For these paint states the content bounds can differ from the frame size, so the
                // object is moved to the frame location, measured, then put back at its earlier
                // location.
                if (paintState.GetLevel() != 0 || paintState.GetEnabled() || paintState.GetHidden())
                {
                    var location = floatingObject.Location();
                    floatingObject.SetLocation(bounds.GetLocation());
                    bounds = floatingObject.ContentBounds();
                    floatingObject.SetLocation(location);
                }
            }
        }

        if (!_breakOpportunity.IsOverflowAllowed())
        {
            // Right overflow is pulled back only when overflow is not allowed, and the left check
            // that follows always runs, so the left edge wins. Example: container 0 to 500, frame
            // at 0 with width 600 moves to -100, then back to 0.
            if ((overflow = bounds.GetRight() - container.GetRight()) > 0)
            {
                offset.Item1 -= overflow;
                bounds.SetX(bounds.GetX() - overflow);
            }
        }

        if ((overflow = container.GetLeft() - bounds.GetLeft()) > 0)
        {
            // Offset and bounds move by the same amount, so the returned offset keeps its distance
            // from the measured bounds.
            offset.Item1 += overflow;
            bounds.SetX(bounds.GetX() + overflow);
        }

        if (!_breakOpportunity.IsOverflowAllowed())
        {
            // Same order vertically: bottom overflow first when not allowed, then the top edge,
            // which wins.
            if ((overflow = bounds.GetBottom() - container.GetBottom()) > 0)
            {
                offset.Item2 -= overflow;
                bounds.SetY(bounds.GetY() - overflow);
            }
        }

        if ((overflow = container.GetTop() - bounds.GetTop()) > 0)
        {
            offset.Item2 += overflow;
            bounds.SetY(bounds.GetY() + overflow);
        }

        return offset;
    }
}

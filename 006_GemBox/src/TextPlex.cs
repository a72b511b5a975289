/*
 * Layout element that carries fill and line switches, a size, border geometry, start and end
 * items, closed, clipped and patterned states, a segment list and an optional container. State is
 * set only through constructors. The size-based constructor turns fill and line on, leaves the end
 * items and container null, and starts an empty segment list. The copying constructor takes the
 * size, geometry and segment list from another instance and replaces everything else. The
 * capability queries come from the two switches: shadow needs both, text follows fill, and outline
 * follows line.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class TextPlex : SizedElementBase
{
    /// <summary>
    /// Set only by the private constructor. The parameterless constructor leaves both false.
    /// </summary>
    private readonly bool hasFill;
    private readonly bool hasLine;
    private BorderGeometry graphicsState;
    private LayoutItem startNode;
    private LayoutItem endNode;
    private bool isClosed;
    private bool isClipped;
    private bool isPatterned;
    private List<LayoutItem> segments;
    private LayoutContainer container;

    /// <summary>
    /// Leaves every field at its default, including a null segment list, so TotalLength needs
    /// segments that this path never sets.
    /// </summary>
    public TextPlex()
    {
    }

    private TextPlex(bool hasFill, bool hasLine, double width, double height, BorderGeometry graphicsState, LayoutItem startNode, LayoutItem endNode,
        bool isClosed, bool isClipped, bool isPatterned, List<LayoutItem> segments, LayoutContainer container)
    {
        this.hasFill = hasFill;
        this.hasLine = hasLine;
        SetWidth(width);
        SetHeight(height);
        SetGraphicsState(graphicsState);
        SetStartNode(startNode);
        SetEndNode(endNode);
        SetClosed(isClosed);
        SetClipped(isClipped);
        SetPatterned(isPatterned);
        SetSegments(segments);
        SetContainer(container);
    }

    public TextPlex(double width, double height, BorderGeometry graphicsState, bool isPatterned)
        : this(true, true, width, height, graphicsState, null, null, false, false, isPatterned, new List<LayoutItem>(), null)
    {
    }

    public TextPlex(TextPlex other, bool hasFill, bool hasLine, LayoutItem startNode, LayoutItem endNode, bool isClosed, bool isClipped, bool isPatterned, LayoutContainer container)
        : this(hasFill, hasLine, other.GetWidth(), other.GetHeight(), other.GetGraphicsState(), startNode, endNode, isClosed, isClipped, isPatterned, other.GetSegments(), container)
    {
    }

    public BorderGeometry GetGraphicsState()
    {
        return graphicsState;
    }

    private void SetGraphicsState(BorderGeometry value)
    {
        graphicsState = value;
    }

    public LayoutItem GetStartNode()
    {
        return startNode;
    }

    private void SetStartNode(LayoutItem value)
    {
        startNode = value;
    }

    public LayoutItem GetEndNode()
    {
        return endNode;
    }

    private void SetEndNode(LayoutItem value)
    {
        endNode = value;
    }

    public bool IsClosed()
    {
        return isClosed;
    }

    private void SetClosed(bool value)
    {
        isClosed = value;
    }

    public bool IsClipped()
    {
        return isClipped;
    }

    private void SetClipped(bool value)
    {
        isClipped = value;
    }

    public bool IsPatterned()
    {
        return isPatterned;
    }

    private void SetPatterned(bool value)
    {
        isPatterned = value;
    }

    public List<LayoutItem> GetSegments()
    {
        return segments;
    }

    private void SetSegments(List<LayoutItem> value)
    {
        segments = value;
    }

    public LayoutContainer GetContainer()
    {
        return container;
    }

    private void SetContainer(LayoutContainer value)
    {
        container = value;
    }

    public double TotalLength()
    {
        // Adds up the total extent of every segment; an empty list gives 0.
        return GetSegments().Sum(segment => segment.GetTotalExtent());
    }

    public override bool HasFill()
    {
        return hasFill;
    }

    public override bool HasLine()
    {
        return hasLine;
    }

    public override bool HasShadow()
    {
        // Only an element with both fill and line reports a shadow. For example, fill on and line
        // off gives false.
        return HasFill() && HasLine();
    }

    public override bool HasText()
    {
        return HasFill();
    }

    public override bool HasOutline()
    {
        return HasLine();
    }

    public override bool HasEffect()
    {
        // Requires a non-null container; the size-based constructor sets none, so such instances
        // report no effect.
        return GetContainer() != null && GetContainer().IsActive() && !IsClosed();
    }
}

/*
 * Holds border settings for six edges. Left, Top, Right and Bottom go through the EdgeValueMap
 * base indexer, while Horizontal and Vertical are kept in two fields of this class, and the
 * overridden indexer routes them there. EnumerateEdges returns a fixed array of all six, so any
 * code that iterates the map also visits the two inner edges. The drawn, rounded and shaded flags,
 * the thickness and the spacing are stored alongside these, with plain accessors that perform no
 * checks.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class BorderStyle2 : EdgeValueMap
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BorderSpec horizontal;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BorderSpec vertical;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isDrawn;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isRounded;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isShaded;

    /// <summary>
    /// Thickness and spacing are stored unvalidated, so zero, negative or NaN values pass through
    /// their setters unchanged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double thickness;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double spacing;

    public BorderStyle2()
    {
    }

    /// <summary>
    /// EnumerateEdges yields the edges in this order. The array is one static instance shared by
    /// every BorderStyle2 and is returned without a copy.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Edge[] edges = { Edge.Left, Edge.Top, Edge.Right, Edge.Bottom, Edge.Horizontal, Edge.Vertical };

    public BorderSpec GetHorizontal()
    {
        return horizontal;
    }

    public void SetHorizontal(BorderSpec value)
    {
        horizontal = value;
    }

    public BorderSpec GetVertical()
    {
        return vertical;
    }

    public void SetVertical(BorderSpec value)
    {
        vertical = value;
    }

    public bool GetIsDrawn()
    {
        return isDrawn;
    }

    public void SetIsDrawn(bool value)
    {
        isDrawn = value;
    }

    public bool GetIsRounded()
    {
        return isRounded;
    }

    public void SetIsRounded(bool value)
    {
        isRounded = value;
    }

    public bool GetIsShaded()
    {
        return isShaded;
    }

    public void SetIsShaded(bool value)
    {
        isShaded = value;
    }

    public double GetThickness()
    {
        return thickness;
    }

    public void SetThickness(double value)
    {
        thickness = value;
    }

    public double GetSpacing()
    {
        return spacing;
    }

    public void SetSpacing(double value)
    {
        spacing = value;
    }

    [SpecialName]
    protected override IEnumerable<Edge> EnumerateEdges()
    {
        return edges;
    }

    /// <summary>
    /// Edge.Horizontal and Edge.Vertical read and write this class's own fields. Any other edge,
    /// such as Edge.Left, falls through to the base indexer, so values for the two inner edges
    /// never reach the base through this indexer.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override BorderSpec this[Edge edge]
    {
        get
        {
            switch (edge)
            {
                case Edge.Horizontal:
                    return GetHorizontal();

                case Edge.Vertical:
                    return GetVertical();

                default:
                    return base[edge];
            }
        }
        set
        {
            switch (edge)
            {
                case Edge.Horizontal:
                    SetHorizontal(value);
                    break;

                case Edge.Vertical:
                    SetVertical(value);
                    break;

                default:
                    base[edge] = value;
                    break;
            }
        }
    }
}

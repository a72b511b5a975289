/*
 * Table border set that adds Horizontal and Vertical inner lines to the four outer sides kept by
 * BorderLineSet. The indexer routes those two sides to this class's fields and passes the other
 * sides to the base. The class also holds lock, visibility and primary flags and a thickness and
 * spacing value as plain settable fields.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class TableBorders : BorderLineSet
{
    /// <summary>
    /// A single shared array lists the sides in the order EnumerateSides reports them, with the two
    /// inner lines last.
    /// </summary>
    private static readonly BorderSide3[] sides = new BorderSide3[] { BorderSide3.Left, BorderSide3.Top, BorderSide3.Right, BorderSide3.Bottom, BorderSide3.Horizontal, BorderSide3.Vertical };

    private BorderLine horizontal;
    private BorderLine vertical;
    private bool isLocked;
    private bool isVisible;
    private bool isPrimary;
    private double thickness;
    private double spacing;

    public BorderLine GetHorizontal()
    {
        return horizontal;
    }

    public void SetHorizontal(BorderLine value)
    {
        horizontal = value;
    }

    public BorderLine GetVertical()
    {
        return vertical;
    }

    public void SetVertical(BorderLine value)
    {
        vertical = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    public bool GetIsPrimary()
    {
        return isPrimary;
    }

    public void SetIsPrimary(bool value)
    {
        isPrimary = value;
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

    protected override IEnumerable<BorderSide3> EnumerateSides()
    {
        return sides;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override BorderLine this[BorderSide3 side]
    {
        get
        {
            // Only Horizontal and Vertical are stored here; every other side is read from the base
            // set.
            switch (side)
            {
                case BorderSide3.Horizontal:
                    return GetHorizontal();
                case BorderSide3.Vertical:
                    return GetVertical();
                default:
                    return base[side];
            }
        }
        set
        {
            // Writes mirror the getter, so a value set through the indexer reads back from the
            // same storage.
            switch (side)
            {
                case BorderSide3.Horizontal:
                    SetHorizontal(value);
                    return;
                case BorderSide3.Vertical:
                    SetVertical(value);
                    return;
                default:
                    base[side] = value;
                    return;
            }
        }
    }
}

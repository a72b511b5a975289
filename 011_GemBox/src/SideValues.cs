/*
 * Holds one Border per side of a box and exposes them through getters, through a BorderLine
 * indexer, and through a read-only Side indexer that maps via ToSide. Enumeration yields side and
 * border pairs in the order EnumerateSides gives (Left, Top, Right, Bottom unless a subclass
 * overrides it), reading each value through the virtual indexer. ToString builds its text from
 * that enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal class SideValues : IEnumerable<KeyValuePair<BorderLine, Border>>
{
    /// <summary>
    /// This array is shared by all instances and supplies the default enumeration order, and
    /// therefore the order that ToString uses.
    /// </summary>
    private static readonly BorderLine[] sideOrder = new BorderLine[] { BorderLine.Left, BorderLine.Top, BorderLine.Right, BorderLine.Bottom };

    private Border left;
    private Border right;
    private Border top;
    private Border bottom;

    public SideValues()
    {
    }

    public Border GetLeft()
    {
        return left;
    }

    public void SetLeft(Border value)
    {
        left = value;
    }

    public Border GetRight()
    {
        return right;
    }

    public void SetRight(Border value)
    {
        right = value;
    }

    public Border GetTop()
    {
        return top;
    }

    public void SetTop(Border value)
    {
        top = value;
    }

    public Border GetBottom()
    {
        return bottom;
    }

    public void SetBottom(Border value)
    {
        bottom = value;
    }

    protected virtual IEnumerable<BorderLine> EnumerateSides()
    {
        return sideOrder;
    }

    /// <summary>
    /// The indexer is virtual, so a subclass can change how a side is stored; enumeration reads
    /// through it and sees the override.
    /// </summary>
    public virtual Border this[BorderLine side]
    {
        get
        {
            switch (side)
            {
                case BorderLine.Left:
                    return GetLeft();
                case BorderLine.Right:
                    return GetRight();
                case BorderLine.Top:
                    return GetTop();
                case BorderLine.Bottom:
                    return GetBottom();
                default:
                    // Any other BorderLine value throws, for reads and writes alike.
                    throw new NotSupportedException(StringTable.GetString(-1060876504));
            }
        }
        set
        {
            switch (side)
            {
                case BorderLine.Left:
                    SetLeft(value);
                    return;
                case BorderLine.Right:
                    SetRight(value);
                    return;
                case BorderLine.Top:
                    SetTop(value);
                    return;
                case BorderLine.Bottom:
                    SetBottom(value);
                    return;
                default:
                    throw new NotSupportedException(StringTable.GetString(-1060876504));
            }
        }
    }

    /// <summary>
    /// No setter is declared, so writes must go through the BorderLine indexer.
    /// </summary>
    public Border this[Side side]
    {
        get { return this[ToSide(side)]; }
    }

    public static BorderLine ToSide(Side side)
    {
        switch (side)
        {
            case Side.Left:
                return BorderLine.Left;
            case Side.Right:
                return BorderLine.Right;
            case Side.Top:
                return BorderLine.Top;
            case Side.Bottom:
                return BorderLine.Bottom;
            default:
                // Side values other than the four sides throw here, before the BorderLine indexer
                // is reached.
                throw new NotSupportedException(StringTable.GetString(-1060876535));
        }
    }

    public IEnumerator<KeyValuePair<BorderLine, Border>> GetEnumerator()
    {
        foreach (BorderLine side in EnumerateSides())
        {
            // Each border is read when the enumerator reaches it, so a change to a later side made
            // during iteration is seen.
            yield return new KeyValuePair<BorderLine, Border>(side, this[side]);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public sealed override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<BorderLine, Border> pair in this)
        {
            builder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetString(-1060876525), pair.Key, pair.Value);
        }
        // Every pair is written with the same format. The last two characters of the result are
        // dropped when at least two were written, and an empty result is returned unchanged.
        if (builder.Length >= 2)
        {
            builder.Length -= 2;
        }
        return builder.ToString();
    }

    public sealed override bool Equals(object obj)
    {
        // These members are sealed and forward to object, so two instances are equal only when
        // they are the same reference, whatever their borders hold.
        return base.Equals(obj);
    }

    public sealed override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

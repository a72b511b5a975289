/*
 * Extends the base border line set with two diagonal lines kept in their own fields. The indexer
 * sends the two diagonal sides to the virtual getters and setters and every other side to the base
 * indexer, so overrides of those accessors also change indexed access. EnumerateSides reports the
 * four edges followed by both diagonals.
 */
using System.Diagnostics;

internal class BorderSet : BorderLineSet
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BorderLine diagonalDown;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BorderLine diagonalUp;
    /// <summary>
    /// Shared by every instance and returned as is from EnumerateSides, so the order here is the
    /// order callers see.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly BorderSide3[] sides = {
        BorderSide3.Left,
        BorderSide3.Top,
        BorderSide3.Right,
        BorderSide3.Bottom,
        BorderSide3.DiagonalDown,
        BorderSide3.DiagonalUp
    };

    public virtual BorderLine GetDiagonalDown()
    {
        return diagonalDown;
    }

    public virtual void SetDiagonalDown(BorderLine value)
    {
        diagonalDown = value;
    }

    public virtual BorderLine GetDiagonalUp()
    {
        return diagonalUp;
    }

    public virtual void SetDiagonalUp(BorderLine value)
    {
        diagonalUp = value;
    }

    protected override System.Collections.Generic.IEnumerable<BorderSide3> EnumerateSides()
    {
        return sides;
    }

    /// <summary>
    /// Diagonal cases go through the virtual accessors rather than the fields, so a subclass that
    /// overrides them is honoured by indexed reads and writes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override BorderLine this[BorderSide3 side]
    {
        get
        {
            switch (side)
            {
                case BorderSide3.DiagonalDown:
                {
                    return GetDiagonalDown();
                }

                case BorderSide3.DiagonalUp:
                {
                    return GetDiagonalUp();
                }

                default:
                {
                    return base[side];
                }
            }
        }
        set
        {
            switch (side)
            {
                case BorderSide3.DiagonalDown:
                {
                    SetDiagonalDown(value);
                    return;
                }

                case BorderSide3.DiagonalUp:
                {
                    SetDiagonalUp(value);
                    return;
                }

                default:
                {
                    base[side] = value;
                    return;
                }
            }
        }
    }
}

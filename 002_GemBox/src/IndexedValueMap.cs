/*
 * Keeps two integer values per glyph index, falling back to two defaults given at construction. A
 * state byte per glyph selects where each value comes from. Glyphs that were never overridden stay
 * in state 0 and read the defaults. Overridden glyphs read from two arrays that are allocated
 * together, sized to the glyph count, on the first override.
 */
using System;

internal sealed class IndexedValueMap
{
    private byte[] states;
    private int firstDefault;
    private int secondDefault;
    private int[]? firstValues;
    private int[]? secondValues;

    private enum CellState : byte
    {
        BlankGlyph = 0,
        FilledExternally = 1,
        FilledByContourPoints = 2,
        FilledByCompositeIndices = 3
    }

    public IndexedValueMap(int nGlyphs, int cellCharWidth, int cellCharHeight)
    {
        firstDefault = cellCharWidth;
        secondDefault = cellCharHeight;

        states = new byte[nGlyphs];
    }

    public int GetFirstDefault() => firstDefault;
    public int GetSecondDefault() => secondDefault;

    /// <summary>
    /// Both coordinates negative is rejected. A single negative coordinate is replaced by its
    /// default, so x = -1, y = 12 stores firstDefault and 12. The state is marked before the arrays
    /// are checked, so they are created here when still null.
    /// </summary>
    public void SetOverride(int glyphIndex, int x, int y)
    {
        if (x < 0 && y < 0) throw new ArgumentException();

        states[glyphIndex] = (byte)CellState.FilledExternally;

        if (firstValues is null)
        {
            firstValues = new int[states.Length];
            secondValues = new int[states.Length];
        }

        firstValues[glyphIndex] = x < 0 ? firstDefault : x;
        secondValues![glyphIndex] = y < 0 ? secondDefault : y;

        throw new NotImplementedException(ResourceStrings.ResolveString(1898336996));
    }

    public byte GetState(int glyphIndex)
    {
        return states[glyphIndex];
    }

    /// <summary>
    /// An index at or past the glyph count given to the constructor throws from the array access.
    /// </summary>
    public int GetFirst(int glyphIndex)
    {
        switch ((CellState)states[glyphIndex])
        {
            case CellState.BlankGlyph:
                return firstDefault;

            case CellState.FilledExternally:
                return firstValues![glyphIndex];

            case CellState.FilledByContourPoints:
                throw new NotImplementedException();

            case CellState.FilledByCompositeIndices:
                throw new NotImplementedException();

            default: throw new InvalidOperationException(ResourceStrings.ResolveString(1898366355));
        }
    }

    public int GetSecond(int glyphIndex)
    {
        switch ((CellState)states[glyphIndex])
        {
            case CellState.BlankGlyph:
                return secondDefault;

            case CellState.FilledExternally:
                return secondValues![glyphIndex];

            case CellState.FilledByContourPoints:
                throw new NotImplementedException();

            case CellState.FilledByCompositeIndices:
                throw new NotImplementedException();

            default: throw new InvalidOperationException(ResourceStrings.ResolveString(1898366355));
        }
    }
}

/*
 * Pairs a run index with an owning IMeasureProvider and picks the bidi direction for a break at
 * that index. It looks for the nearest glyphs with bdga() equal to 0 on each side within the
 * TextLine.
 */
#pragma warning disable 1591

internal readonly struct ElementLocator(
    int rowIndex,
    IMeasureProvider cell
)
{
    public int GetIndex() => rowIndex;

    public IMeasureProvider GetOwner() => cell;

    internal BidiDirection ResolveBreak(TextLine context)
    {
        var leftBoundary = FindPreviousDirection(context);
        var rightBoundary = FindNextDirection(context);
        // If both neighbours agree, that direction wins, or the paragraph's direction if neither
        // was found. Otherwise an LTR paragraph prefers the left side and other paragraphs prefer
        // the right. For example, left RTL and right missing in an LTR paragraph gives RTL.
        if (rightBoundary == leftBoundary)
            return (int)leftBoundary >= 0 ?
                leftBoundary :
                context.GetParagraphProperties().bjmi().bjzn();

        var defaultBoundary =
            context.GetParagraphProperties().bjmi().bjzn() == BidiDirection.LeftToRight
                ? ((int)leftBoundary >= 0 ? leftBoundary : rightBoundary)
                : ((int)rightBoundary >= 0 ? rightBoundary : leftBoundary);

        return defaultBoundary;
    }

    private BidiDirection FindPreviousDirection(TextLine context)
    {
        for (int i = GetIndex() - 1; i >= 0; i--)
        {
            Glyph glyph = context[i];
            if (glyph.bdga() == 0)
            {
                return glyph.bdge().cyzc.caxe();
            }
        }
        // -1 means no qualifying glyph was found. ResolveBreak detects it by testing (int)value >=
        // 0.
        return (BidiDirection)(-1);
    }

    private BidiDirection FindNextDirection(TextLine context)
    {
        for (int i = GetIndex() + 1; i < context.RunCount(); i++)
        {
            Glyph glyph = context[i];
            if (glyph.bdga() == 0)
            {
                return glyph.bdge().cyzc.caxe();
            }
        }
        return (BidiDirection)(-1);
    }
}

#pragma warning restore 1591

/*
 * Cursor over a glyph list that steps past the glyphs the lookup flags say to skip. The
 * constructor and Reset decode the flags into three ignore switches and a mark filter taken from
 * the high byte, and Next and Advance move in single filtered steps. MatchesFilter returns true
 * for a glyph that must be skipped, not for one that is kept.
 */
using System.Diagnostics;

internal struct GlyphCursor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ElementProcessor processor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool ignoreMarks;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool ignoreBaseGlyphs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool ignoreLigatures;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort markFilter;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly EntryListBase2 glyphs;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int position;

    public GlyphCursor(ElementProcessor processor, EntryListBase2 glyphs, int index, ColorMapperOptions flags)
    {
        this.processor = processor;
        this.glyphs = glyphs;
        this.SetPosition(index);
        this.ignoreMarks = (flags & ColorMapperOptions.IgnoreMarks) != 0;
        this.ignoreBaseGlyphs = (flags & ColorMapperOptions.IgnoreBaseGlyphs) != 0;
        this.ignoreLigatures = (flags & ColorMapperOptions.IgnoreLigatures) != 0;
        // High byte of the flags; flags 0x0208 give a filter of 2, while 0 turns the filter off.
        this.markFilter = (ushort)(((ushort)flags & 0xFF00) >> 8);
    }

    public readonly EntryListBase2 Glyphs() => this.glyphs;

    public readonly int Position() => this.position;

    public void SetPosition(int a) => this.position = a;

    public int Next()
    {
        this.IterateToMatch(1);
        return this.Position();
    }

    public int Advance(int a)
    {
        // The sign only sets the direction: Advance(-2) makes two backward filtered steps and
        // Advance(0) leaves the position unchanged.
        var step = a < 0 ? -1 : 1;
        a = System.Math.Abs(a);

        while (a-- > 0)
        {
            this.IterateToMatch(step);
        }
        
        return this.Position();
    }

    public void Reset(int a, ColorMapperOptions b)
    {
        this.SetPosition(a);
        this.ignoreMarks = (b & ColorMapperOptions.IgnoreMarks) != 0;
        this.ignoreBaseGlyphs = (b & ColorMapperOptions.IgnoreBaseGlyphs) != 0;
        this.ignoreLigatures = (b & ColorMapperOptions.IgnoreLigatures) != 0;
        this.markFilter = (ushort)(((ushort)b & 0xFF00) >> 8);
    }

    private void IterateToMatch(int step)
    {
        // Always moves at least one slot, then keeps moving while the glyph there is skipped; it
        // can stop at -1 or at EntryCount(), meaning no acceptable glyph was found in that
        // direction.
        this.SetPosition(this.Position() + step);

        while (this.Position() >= 0 && this.Position() < this.Glyphs().EntryCount())
        {
            if (!this.MatchesFilter(this.Position()))
            {
                break;
            }

            this.SetPosition(this.Position() + step);
        }
    }

    private readonly bool MatchesFilter(int index)
    {
        var glyphInfo = this.Glyphs()[index];
        var glyphClass = RuleMatcher2.zgb(this.processor, glyphInfo.ruf(), glyphInfo);

        if (this.ignoreMarks && glyphClass.jdm()
            || this.ignoreBaseGlyphs && glyphClass.jdn()
            || this.ignoreLigatures && glyphClass.jdo())
        {
            return true;
        }

        // With a nonzero filter, a mark whose jdp() differs from it is skipped; base glyphs and
        // ligatures are never affected by this test.
        return this.markFilter > 0 && glyphClass.jdm() && glyphClass.jdp() != this.markFilter;
    }
}

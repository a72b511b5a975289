using System;
using System.Diagnostics;

/// <summary>
/// Provides a buffer wrapper that supports traversing forwards and backwards.
/// </summary>
struct GlyphCursor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Element7 font;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool ignoreMarks;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool ignoreBaseGlyphs;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool ignoreLigatures;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    ushort markAttachmentType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly GlyphRun2 buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int index;

    /// <summary>
    /// Initializes a new instance of the <see cref="GlyphCursor"/> struct.
    /// </summary>
    public GlyphCursor(Element7 face, GlyphRun2 buffer, int index, LoadOptions2 flags)
    {
        // index starts at 0 because a struct constructor must assign every field before calling an
        // instance method.
        this.font = face;
        this.buffer = buffer;
        this.index = 0;
        this.SetIndex(index);
        this.ignoreMarks = (flags & LoadOptions2.IgnoreMarks) != 0;
        this.ignoreBaseGlyphs = (flags & LoadOptions2.IgnoreBaseGlyphs) != 0;
        this.ignoreLigatures = (flags & LoadOptions2.IgnoreLigatures) != 0;
        // The high byte of the flags holds the mark attachment type; for example, flags 0x0300
        // give type 3, and 0 disables that filter.
        this.markAttachmentType = (ushort) (((ushort) flags & 0xFF00) >> 8);
    }

    /// <summary>
    /// The internal buffer.
    /// </summary>
    public readonly GlyphRun2 GetGlyphInfos() => this.buffer;

    /// <summary>
    /// The overall position in the buffer.
    /// </summary>
    public readonly int GetIndex() => this.index;

    /// <summary>
    /// Sets the overall position in the buffer.
    /// </summary>
    public void SetIndex(int value) => this.index = value;

    /// <summary>
    /// Moves forward in buffer to the next accepted position.
    /// </summary>
    public int Next()
    {
        this.Move(1);

        return this.GetIndex();
    }

    /// <summary>
    /// Moves by the number of accepted positions specified by <paramref name="count"/>.
    /// </summary>
    public int Advance(int count)
    {
        // A negative count moves backwards, and a count of 0 leaves the position unchanged.
        int step = count < 0 ? -1 : 1;
        count = Math.Abs(count);

        while (count-- > 0)
        {
            this.Move(step);
        }

        return this.GetIndex();
    }

    /// <summary>
    /// Sets the overall position and the lookup flags.
    /// </summary>
    public void Reset(int value, LoadOptions2 flags)
    {
        this.SetIndex(value);
        this.ignoreMarks = (flags & LoadOptions2.IgnoreMarks) != 0;
        this.ignoreBaseGlyphs = (flags & LoadOptions2.IgnoreBaseGlyphs) != 0;
        this.ignoreLigatures = (flags & LoadOptions2.IgnoreLigatures) != 0;
        this.markAttachmentType = (ushort)(((ushort)flags & 0xFF00) >> 8);
    }

    /// <summary>
    /// Moves to the nearest position that is not skipped.
    /// </summary>
    void Move(int step)
    {
        // Moves at least one step, then keeps going while glyphs are skipped. When none are left,
        // it stops one past either end, at -1 or at Count, and callers must check for that.
        this.SetIndex(this.GetIndex() + step);

        while (this.GetIndex() >= 0 && this.GetIndex() < this.GetGlyphInfos().GetCount())
        {
            if (!this.ShouldSkip(this.GetIndex()))
            {
                break;
            }

            this.SetIndex(this.GetIndex() + step);
        }
    }

    /// <summary>
    /// Determines if a position must be skipped.
    /// </summary>
    readonly bool ShouldSkip(int position)
    {
        var info = this.GetGlyphInfos()[position];
        var value = LookupMatcher.GetGlyphClassFlags(this.font, info.GetFormatCode(), info);

        if (this.ignoreMarks && value.IsMark())
        {
            return true;
        }

        if (this.ignoreBaseGlyphs && value.IsBaseGlyph())
        {
            return true;
        }

        if (this.ignoreLigatures && value.IsLigature())
        {
            return true;
        }

        // When a mark attachment type is set, marks of any other attachment class are skipped, but
        // base glyphs and ligatures are not affected.
        return this.markAttachmentType > 0 && value.IsMark() && value.GetMarkAttachmentClass() != this.markAttachmentType;
    }
}

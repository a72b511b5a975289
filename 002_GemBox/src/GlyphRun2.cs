/*
 * An immutable pair of a code point and a rectangle, exposed through getters and formatted by
 * ToString.
 */
using System.Diagnostics;

internal readonly struct GlyphRun2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CodePoint first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Rect2 second;

    public GlyphRun2(CodePoint first, in Rect2 second)
    {
        this.first = first;
        this.second = second;
    }

    public CodePoint GetFirst()
    {
        return first;
    }

    public Rect2 GetSecond()
    {
        return second;
    }

    public override string ToString()
    {
        // The text interleaves resource strings with both parts, in order.
        return $"{ResourceStrings.ResolveString(1898420778)}{GetFirst()}{ResourceStrings.ResolveString(1898420820)}{GetSecond()}{ResourceStrings.ResolveString(1898442050)}";
    }
}

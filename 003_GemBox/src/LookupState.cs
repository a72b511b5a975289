/*
 * Keeps the font descriptor, the resolved style and a locked flag, and exposes them through
 * explicit IFontFile2 members. Resolve must run first to set font and style; until then both read
 * as null. Equality is handed to FontFileComparer.
 */
using System.Diagnostics;

internal class LookupState : IFontFile2, IEquatable<IFontFile2>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly StyleCache cache = new();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontDescriptor5 font;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private StyledElementBase style;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected bool locked;

    public LookupState() : base() { }

    internal StyledElementBase Resolve(FontPathResolver cs, FontDescriptor5 bi, out bool wasCached)
    {
        font = bi;

        // wasCached and locked both receive the negation of GetOrCreate's result, so they match
        // right after Resolve. SetLocked can change locked later.
        wasCached = locked = !cache.GetOrCreate(cs, out ElementBase2 format);
        // The style is created from the child collection of the cached or newly made format
        // element. Each call replaces the previous style.
        style = format.GetChildCollection().Create(bi);

        return style;
    }

    bool IEquatable<IFontFile2>.Equals(
        IFontFile2 other)
        => FontFileComparer.AreEqual(this, other);

    ICellStyleHandle IFontFile2.GetStyleHandle()
        => cache;
    FontDescriptor5 IFontFile2.GetFont()
        => font;
    /// <summary>
    /// No base style handle is offered. HasStyle below returns false even when a style is set.
    /// </summary>
    ICellStyleHandle IFontFile2.GetBaseStyleHandle()
        => null;
    StyledElementBase IFontFile2.GetStyle()
        => style;
    void IFontFile2.SetStyle(StyledElementBase value)
        => style = value;
    bool IFontFile2.IsLocked()
        => locked;
    void IFontFile2.SetLocked(bool value)
        => locked = value;
    bool IFontFile2.HasStyle() => false;
}

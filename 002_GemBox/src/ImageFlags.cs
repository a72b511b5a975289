/*
 * Immutable value holding three style switches (bold, italic, underlined) and a 16-bit weight,
 * each set once by the constructor and read through its own getter. The weight is stored
 * independently of the bold switch, so nothing keeps the two consistent with each other.
 */
using System.Diagnostics;

#nullable disable
internal readonly struct ImageFlags
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool _IsBold;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool _IsItalic;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool _IsUnderlined;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort _Weight;

    public ImageFlags(bool isBold, bool isItalic, bool isUnderlined, ushort weight)
    {
        this._IsBold = isBold;
        this._IsItalic = isItalic;
        this._IsUnderlined = isUnderlined;
        this._Weight = weight;
    }

    public bool GetIsBold() => this._IsBold;

    public bool GetIsItalic() => this._IsItalic;

    public bool GetIsUnderlined() => this._IsUnderlined;

    public ushort GetWeight() => this._Weight;
}
#nullable restore

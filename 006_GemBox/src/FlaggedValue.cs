/*
 * Immutable triple of a long offset, an int extra length and a kdf kind, with ToString producing a
 * readable label.
 */
using System;
using System.Globalization;

/// <exclude/>
internal readonly struct FlaggedValue
{
    public FlaggedValue(long offset, int recordLength, kdf simpleType)
    {
        this._offset = offset;
        this._extra = recordLength;
        this._kind = simpleType;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long _offset;

    public long GetOffset()
    {
        return _offset;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int _extra;

    public int GetExtra()
    {
        return _extra;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly kdf _kind;

    public kdf GetKind()
    {
        return _kind;
    }

    public override string ToString()
    {
        string text;

        // Defined kdf values print as the enum name followed by BitOps.bayb of it in parentheses;
        // undefined ones fall back to FontFormatTables.ToTagString on the raw uint value.
        if (System.Enum.IsDefined(typeof(kdf), GetKind()))
            text = GetKind().ToString() + " (" + BitOps.bayb(GetKind()) + ")";
        else
            text = FontFormatTables.ToTagString((uint)GetKind());

        // Zero or negative values are left out, so only a positive length adds ", RecordLength:
        // n".
        if (GetExtra() > 0)
            text += ", RecordLength: " + GetExtra().ToString(CultureInfo.InvariantCulture);

        return text;
    }
}

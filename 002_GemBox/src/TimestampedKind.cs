/*
 * Immutable value that pairs a tick count, a sequence number and a ChunkType, with a ToString that
 * describes the kind.
 */
using System;

internal readonly struct TimestampedKind
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly   long    ticks;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly   int     sequence;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly   ChunkType     kind;

    public TimestampedKind(long nativeNameFlags, int err, ChunkType code)
    {
        // Values are stored by position: the first as ticks, the second as sequence, the third as
        // kind.
        ticks = nativeNameFlags;
        sequence = err;
        kind = code;
    }

    public long GetTicks() => ticks;

    public int GetSequence() => sequence;

    public ChunkType GetKind() => kind;

    public override string ToString()
    {
        string   decompResult;
        // Enum.IsDefined is false for undefined numeric values, and ErrorText.rfc formats those
        // from the raw uint instead. Ticks never appear in the text.
        if (Enum.IsDefined(typeof(ChunkType), GetKind()))
            decompResult = GetKind().ToString() + ResourceStrings.ResolveString(1898360664)+EnumHelpers.GetDescription(GetKind())+ResourceStrings.ResolveString(1898437031);
        else
            decompResult = ErrorText.rfc((uint) GetKind());

        // The sequence is appended only when it is positive; 0 or a negative value adds nothing.
        if (GetSequence() > 0)
            decompResult += ResourceStrings.ResolveString(1898293558) + GetSequence().ToString(System.Globalization.CultureInfo.InvariantCulture);

        return decompResult;
    }
}

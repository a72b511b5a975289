/// <summary>
/// An immutable value that pairs a JpegMarker kind with a 64-bit offset and an int index, returns
/// each through a getter and formats them for display.
/// </summary>
internal readonly struct ItemReference
{
    /// <summary>
    /// The fields are hidden from debugger views; GetOffset, GetKind and GetIndex return them
    /// unchanged.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly long _totalRecordsLength;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly JpegMarker _chunkType;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly int _destRecordsOffset;

    public ItemReference(long totalRecordsLength, JpegMarker chunkType, int destRecordsOffset)
    {
        this._totalRecordsLength = totalRecordsLength;
        this._chunkType = chunkType;
        this._destRecordsOffset = destRecordsOffset;
    }

    public long GetOffset() => this._totalRecordsLength;
    public JpegMarker GetKind() => this._chunkType;
    public int GetIndex() => this._destRecordsOffset;

    public override string ToString()
    {
        var str = GetKind() + $" ({EnumHelper.GetDescription<JpegMarker>(GetKind())}V)";

        // An index of 0 or less is left out; for index 3 the text ends in " destRecordsOffset:3",
        // written with the invariant culture so digits do not depend on the thread culture.
        if (GetIndex() > 0)
        {
            str += $" destRecordsOffset:{GetIndex().ToString(System.Globalization.CultureInfo.InvariantCulture)}";
        }

        return str;
    }
}

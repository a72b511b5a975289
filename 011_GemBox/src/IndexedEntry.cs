/*
 * An immutable pairing of an integer index with a FontDescriptor; both fields are hidden from
 * debugger variable views.
 */
using System.Diagnostics;
internal readonly struct IndexedEntry
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int Index;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FontDescriptor Payload;

    public IndexedEntry(int index, FontDescriptor payload)
    {
        Index = index;
        Payload = payload;
    }
}

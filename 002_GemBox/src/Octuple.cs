/*
 * Fixed block of eight unmanaged values of one type, stored as separate fields so the whole block
 * sits inline in the struct. ToString lists the element type followed by all eight values.
 */
using System.Diagnostics;

internal struct Octuple<T> where T : unmanaged
{
    /// <summary>
    /// Structs default to sequential layout, so the slots sit in declaration order with Slot0
    /// first.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Slot0;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Slot1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Slot2;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Slot3;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Slot4;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Slot5;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Slot6;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Slot7;

    /// <summary>
    /// Marked readonly, so calling it on a readonly instance needs no defensive copy. The text is a
    /// prefix, the type name, a separator, the eight values joined by one repeated separator, and a
    /// closing piece.
    /// </summary>
    public override readonly string ToString()
    {
        return ResourceStrings.ResolveString(1898389296) + typeof(T)
            + ResourceStrings.ResolveString(1898414023) + Slot0
            + ResourceStrings.ResolveString(1898437281) + Slot1
            + ResourceStrings.ResolveString(1898437281) + Slot2
            + ResourceStrings.ResolveString(1898437281) + Slot3
            + ResourceStrings.ResolveString(1898437281) + Slot4
            + ResourceStrings.ResolveString(1898437281) + Slot5
            + ResourceStrings.ResolveString(1898437281) + Slot6
            + ResourceStrings.ResolveString(1898437281) + Slot7
            + ResourceStrings.ResolveString(1898437031);
    }
}

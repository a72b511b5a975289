/// <summary>
/// Stores eight unmanaged values inline as the fields Slot0 to Slot7, so the struct's size is eight
/// times that of T0. Each slot is hidden from debugger views, and ToString instead gives a single
/// readable line with the element type and all eight values. The slots are public fields, so
/// callers read and write them directly.
/// </summary>
internal struct OctetBuffer<T0> where T0 : unmanaged {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0 Slot0;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0 Slot1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0 Slot2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0 Slot3;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0 Slot4;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0 Slot5;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0 Slot6;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0 Slot7;

    public override readonly string ToString() {
        // A single separator string is fetched once and reused between each pair of adjacent
        // slots, seven times in all.
        string separator = StringTable.GetString(-1060705800);
        // Concatenates a prefix, the name of T0, an opening text, the slots from 0 to 7 in order
        // and a closing text.
        return StringTable.GetString(-1060750983) + typeof(T0) + StringTable.GetString(-1060742624)
            + Slot0 + separator + Slot1 + separator + Slot2 + separator + Slot3 + separator
            + Slot4 + separator + Slot5 + separator + Slot6 + separator + Slot7
            + StringTable.GetString(-1060702148);
    }
}

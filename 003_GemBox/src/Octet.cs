/*
 * Value type holding exactly eight fields of one unmanaged type, all hidden from the debugger's
 * field view. ToString joins labels, the type name and the eight elements in order, with the same
 * separator label between each neighbouring pair.
 */
using System.Diagnostics;

#pragma warning disable 1591

internal struct Octet<T0>
    where T0 : unmanaged
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 element1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 element2;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 element3;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 element4;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 element5;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 element6;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 element7;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 element8;

    /// <summary>
    /// Declared readonly, so calling it on a readonly instance needs no defensive copy and cannot
    /// change the fields.
    /// </summary>
    public override readonly string ToString() => $"{StringTable.GetLabel(-535571530)}{typeof(T0)}{StringTable.GetLabel(-535579796)}{this.element1}{StringTable.GetLabel(-535625524)}{this.element2}{StringTable.GetLabel(-535625524)}{this.element3}{StringTable.GetLabel(-535625524)}{this.element4}{StringTable.GetLabel(-535625524)}{this.element5}{StringTable.GetLabel(-535625524)}{this.element6}{StringTable.GetLabel(-535625524)}{this.element7}{StringTable.GetLabel(-535625524)}{this.element8}{StringTable.GetLabel(-535621368)}";
}

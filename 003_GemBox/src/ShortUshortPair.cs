/*
 * Pairs a signed 16-bit Low with an unsigned 16-bit High, both hidden from debugger views.
 */
using System;
using System.Diagnostics;

internal struct ShortUshortPair
{
    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Int16 Low;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public UInt16 High;

    #endregion
}

/*
 * Immutable record pairing a long offset with a JpegMarker and an int generation, with a text form
 * for display.
 */
using System;
using System.Diagnostics;

internal readonly struct JpegSegment
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long _offset;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly JpegMarker _object;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int _generationNumber;

    public JpegSegment(long offset, JpegMarker theObject, int generationNumber)
    {
        _offset = offset;
        _object = theObject;
        _generationNumber = generationNumber;
    }

    public long Offset() => _offset;

    public JpegMarker Target() => _object;

    public int Generation() => _generationNumber;

    /// <summary>
    /// Joins the marker, resource-string separators and the marker's enum description, then appends
    /// the generation only when it is above zero, formatted with the invariant culture.
    /// </summary>
    public override string ToString()
    {
        var sb = Target().ToString() + ResourceStrings.ResolveString(1898360664) + EnumHelpers.GetDescription<JpegMarker>(Target()) + ResourceStrings.ResolveString(1898437031);

        if (Generation() > 0)
            sb += ResourceStrings.ResolveString(1898293558) + Generation().ToString(System.Globalization.CultureInfo.InvariantCulture);

        return sb;
    }
}

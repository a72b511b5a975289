using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;


internal readonly struct IndexedPair {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort flags;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GlyphValueRecord first;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GlyphValueRecord second;
    
    /// <summary>
    /// The fields are read in stream order: the flags as a UInt16, then the first value record,
    /// then the second.
    /// </summary>
    public IndexedPair(ByteReader reader, ValueFormat firstFormat, ValueFormat secondFormat) {
        flags = reader.ReadUInt16();
        first = new GlyphValueRecord(reader, firstFormat);
        second = new GlyphValueRecord(reader, secondFormat);
    }

    public ushort GetFlags() {
        return flags;
    }

    public GlyphValueRecord GetFirst() {
        return first;
    }

    public GlyphValueRecord GetSecond() {
        return second;
    }
}

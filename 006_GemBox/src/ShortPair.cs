using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using GemBox.Document;

internal readonly struct ShortPair {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort second;
    public ShortPair(BigEndianReader reader, long offset) {
        // The offset parameter is not used; both values are read from the reader's current
        // position, first then second.
        first = reader.ReadUInt16Value();
        second = reader.ReadUInt16Value();
    }
    public ushort GetFirst() {
        return first;
    }
    public ushort GetSecond() {
        return second;
    }
}

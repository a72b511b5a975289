using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;


internal readonly struct ShortPair {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short first;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short second;

    public ShortPair(short first, short second) {
        this.first = first;
        this.second = second;
    }

    public short GetFirst() {
        return first;
    }

    public short GetSecond() {
        return second;
    }
}

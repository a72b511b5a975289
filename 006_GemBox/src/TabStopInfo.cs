using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

internal struct TabStopInfo {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly TabLeaderKind Leader;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly double Position;

    public TabStopInfo(TabLeaderKind leader, double position) {
        Leader = leader;
        Position = position;
    }
}

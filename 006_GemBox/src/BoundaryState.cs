using System;
using System.Diagnostics;

internal enum BoundaryState : byte {
    [EnumMemberName("None")]
    None = 0,
    [EnumMemberName("Open")]
    Open = 1,
    [EnumMemberName("Close")]
    Close = 2,
}

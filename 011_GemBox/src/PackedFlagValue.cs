/*
 * An immutable value that pairs a byte level, a long offset and a bool flag, and reads them back
 * through inlined getters. Its ToString shows only the level, formatted with a string from
 * StringTable.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

using Regex = System.Text.RegularExpressions.Regex;
using System.Numerics;
using System.Security.Cryptography;

using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

internal readonly struct PackedFlagValue
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool flag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte level;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long offset;

    /// <summary>
    /// The two-argument form sets the flag to false.
    /// </summary>
    public PackedFlagValue(byte index, long startOffset)
        : this(index, startOffset, false)
    {
    }

    /// <summary>
    /// index is stored as level, startOffset as offset and isVisible as flag.
    /// </summary>
    public PackedFlagValue(byte index, long startOffset, bool isVisible)
    {
        this.level = index;
        this.offset = startOffset;
        this.flag = isVisible;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool GetFlag()
    {
        return flag;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte GetLevel()
    {
        return level;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public long GetOffset()
    {
        return offset;
    }

    public override string ToString()
    {
        // The flag and offset are left out of the text.
        return GetLevel().ToString(StringTable.bvwc(-1060729858));
    }
}

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

/// <summary>
/// Integer range whose end is exclusive, since the length is end minus start. For example, (3, 7)
/// has length 4. The constructor validates start against end before storing them.
/// </summary>
internal readonly struct BlockRange : IEquatable<BlockRange> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int _start;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int _end;

    /// <param name="start">The first integer in the range.</param>
    /// <param name="end">The end of the range.</param>
    public BlockRange(int start, int end) {
        Guard.MustBeLessThanOrEqualTo(start, end, ResourceStrings.GetString(-1865156478));
        _start = start;
        _end = end;
    }

    /// <summary>Gets the first integer in the range.</summary>
    public int GetStart() {
        return _start;
    }

    /// <summary>Gets the end of the range.</summary>
    public int GetEnd() {
        return _end;
    }

    /// <summary>Gets the length of the range.</summary>
    public int GetLength() {
        return GetEnd() - GetStart();
    }

    public static bool operator ==(BlockRange a, BlockRange b) => a.Equals(b);
    public static bool operator !=(BlockRange a, BlockRange b) => !a.Equals(b);

    public bool Equals(BlockRange other) {
        return GetStart() == other.GetStart() && GetEnd() == other.GetEnd();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) {
        if (obj != null && obj is BlockRange range)
            return Equals(range);

        return false;
    }

    /// <inheritdoc />
    public override int GetHashCode() {
        return HashCombiner.Of(GetStart(), GetEnd());
    }

    /// <inheritdoc />
    public override string ToString() => $"{ResourceStrings.GetString(-1865156472)}{GetStart()}{ResourceStrings.GetString(-1865156380)}{GetEnd()}{ResourceStrings.GetString(-1865222878)}";

    /// <summary>
    /// Moves the start forward by offset and keeps the end. For example, (3, 7).Slice(1) gives (4,
    /// 7).
    /// </summary>
    internal BlockRange Slice(int offset) {
        return new BlockRange(GetStart() + offset, GetEnd());
    }

    /// <summary>
    /// Takes length items starting at start plus offset. For example, (3, 7).Slice(1, 2) gives (4,
    /// 6). The constructor's check still applies to the result.
    /// </summary>
    internal BlockRange Slice(int offset, int length) {
        return new BlockRange(GetStart() + offset, GetStart() + offset + length);
    }
}

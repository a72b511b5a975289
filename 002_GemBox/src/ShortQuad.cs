using System;
using System.Diagnostics;
/// <summary>
/// Four counts, each clamped to 0 through 32, with NonZeroCount recording how many are non-zero.
/// </summary>
internal readonly struct ShortQuad : IEquatable<ShortQuad>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ushort First, Second, Third, Fourth;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte NonZeroCount;
    public ShortQuad(ushort vertex1Flag, ushort vertex2Flag, ushort vertex3Flag, ushort vertex4Flag = 0)
    {
        // Values are clamped rather than rejected, so 40 is stored as 32.
        First = (ushort)AbsDifferenceSums.Clamp(vertex1Flag, 0, 32);
        Second = (ushort)AbsDifferenceSums.Clamp(vertex2Flag, 0, 32);
        Third = (ushort)AbsDifferenceSums.Clamp(vertex3Flag, 0, 32);
        Fourth = (ushort)AbsDifferenceSums.Clamp(vertex4Flag, 0, 32);
        NonZeroCount = 0;
        NonZeroCount += (byte)(First != 0 ? 1 : 0);
        NonZeroCount += (byte)(Second != 0 ? 1 : 0);
        NonZeroCount += (byte)(Third != 0 ? 1 : 0);
        NonZeroCount += (byte)(Fourth != 0 ? 1 : 0);
    }
    /// <summary>
    /// Builds a quad from the first one to four entries. Missing entries become 0, and entries
    /// beyond four are ignored. Returns false for null or empty input.
    /// </summary>
    public static bool TryCreate(ushort[] flags, out ShortQuad vertexFlags)
    {
        if ((flags is null) || (flags.Length == 0))
        {
            vertexFlags = default;
            return false;
        }
        // Set only existing flags.
        ushort vertex4Flag = 0;
        ushort vertex3Flag,
        vertex2Flag,
        vertex1Flag;
        switch (flags.Length)
        {
        case 4: vertex4Flag = flags[3];
            vertex3Flag = flags[2];
            vertex2Flag = flags[1];
            vertex1Flag = flags[0]; break;
        case 3: vertex3Flag = flags[2];
            vertex2Flag = flags[1];
            vertex1Flag = flags[0]; break;
        case 2: vertex3Flag = 0;
            vertex2Flag = flags[1];
            vertex1Flag = flags[0]; break;
        // Lengths of 1 and of 5 or more both fall here, so for five or more entries only the first
        // is used.
        default: vertex3Flag = 0;
            vertex2Flag = 0;
            vertex1Flag = flags[0]; break;
        }
        vertexFlags = new ShortQuad(vertex1Flag, vertex2Flag, vertex3Flag, vertex4Flag);
        return true;
    }
    public override bool Equals(object? other) => other is ShortQuad otherVertexFlags && Equals(otherVertexFlags);
    public bool Equals(ShortQuad other) => (First == other.First) && (Second == other.Second) && (Third == other.Third) && (Fourth == other.Fourth);
    public override int GetHashCode() => HashCode.Combine(First, Second, Third, Fourth);
    /// <summary>
    /// Trailing components are trimmed at the first zero after First, so a zero in the middle hides
    /// any later non-zero values. For example, (8,0,8,0) yields [8].
    /// </summary>
    public ushort[] ToArray()
    {
        if (Second == 0)
        {
            return new[] {First};
        }
        else if (Third == 0)
        {
            return new[] {First, Second};
        }
        else if (Fourth == 0)
        {
            return new[] {First, Second, Third};
        }
        else
        {
            return new[] {First, Second, Third, Fourth};
        }
    }
    public BitDepth Total()
    {
        // The sum fits easily in the enum's range, since at most 4 × 32 = 128.
        return (BitDepth)(First + Second + Third + Fourth);
    }
    public override string ToString()
    {
        // The output lists three components unless Fourth is non-zero, so a zero Second or Third
        // is still printed.
        if (Fourth != 0)
        {
            return $"{ResourceStrings.ResolveString(1898400346)}{First}{ResourceStrings.ResolveString(1898437567)}{Second}{ResourceStrings.ResolveString(1898437567)}{Third}{ResourceStrings.ResolveString(1898437567)}{Fourth}{ResourceStrings.ResolveString(1898437031)}";
        }
        else
        {
            return $"{ResourceStrings.ResolveString(1898400346)}{First}{ResourceStrings.ResolveString(1898437567)}{Second}{ResourceStrings.ResolveString(1898437567)}{Third}{ResourceStrings.ResolveString(1898437031)}";
        }
    }
}

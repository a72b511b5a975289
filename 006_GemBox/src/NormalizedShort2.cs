/*
 * Packs a 2D vector into one uint as two signed 16-bit values, X in the low half and Y in the high
 * half. The "Minimum" pair maps each component between 0..1 and the stored range, while the
 * "Maximum" pair reads and writes the raw short values. Every CopyFrom overload passes through
 * that normalized 0..1 form. Equality, hashing and the descriptor's lazily built type info all
 * work from the packed bits only.
 */
using System;

struct NormalizedShort2 : IVector4Range
{
    /// <summary>
    /// Both bounds are set in the static constructor to the short range on each axis, so writes are
    /// clamped to -32768..32767.
    /// </summary>
    private static readonly System.Numerics.Vector2 maxBounds;

    private static readonly System.Numerics.Vector2 minBounds;

    /// <summary>
    /// Low 16 bits hold X and high 16 bits hold Y, each in two's complement.
    /// </summary>
    private uint packedValue;

	public NormalizedShort2(float x, float y)
        : this(new System.Numerics.Vector2(x, y))
    {
    }

    public NormalizedShort2(System.Numerics.Vector2 point)
    {
        packedValue = ConvertPositionToUInt(point);
    }

    static NormalizedShort2()
    {
        maxBounds = new System.Numerics.Vector2(short.MaxValue);
        minBounds = new System.Numerics.Vector2(short.MinValue);
    }

	[System.Runtime.CompilerServices.SpecialName]
    public readonly uint PackedValue()
    {
        return packedValue;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public void SetPackedValue(uint value)
    {
        packedValue = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(NormalizedShort2 left, NormalizedShort2 right) => left.Equals(right);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(NormalizedShort2 left, NormalizedShort2 right) => !left.Equals(right);

    public readonly Encoder2<NormalizedShort2> GetDescriptor() => new NormalizedShort2Descriptor();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetMinimum(System.Numerics.Vector4 vector)
    {
        var point = new System.Numerics.Vector2(vector.X, vector.Y);
        // Maps 0..1 onto -32767..32767: 0 becomes 0*65534-32767 = -32767, 0.5 becomes 0, and 1
        // becomes 65534-32767 = 32767. Inputs outside 0..1 are clamped later by
        // ConvertPositionToUInt. Z and W are dropped.
        point *= ushort.MaxValue - 1;
        point -= new System.Numerics.Vector2(short.MaxValue);
        SetPackedValue(ConvertPositionToUInt(point));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector4 GetMinimum()
    {
        var point = ToRawVector2();

        // Inverse of SetMinimum, (raw+32767)/65534, so 32767 gives 1 and 0 gives 0.5. A raw -32768
        // gives -1/65534, just below 0. Z is always 0 and W is always 1.
        return new System.Numerics.Vector4((point + new System.Numerics.Vector2(short.MaxValue)) / (ushort.MaxValue - 1), 0, 1);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetMaximum(System.Numerics.Vector4 vector)
    {
        var point = new System.Numerics.Vector2(vector.X, vector.Y);
        // Takes X and Y as raw short values, with no scaling; they are rounded and clamped to the
        // short range.
        SetPackedValue(ConvertPositionToUInt(point));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector4 GetMaximum()
    {
        // The casts to short keep only the low 16 bits and restore the sign: for packed
        // 0xFFFF0001, X reads 1 and Y reads -1.
        return new System.Numerics.Vector4(
            (short)PackedValue(),
            (short)(PackedValue() >> 0x10),
            0, 1);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceA source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceB source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceC source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceD source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceE source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceF source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceG source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceH source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceI source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceJ source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(ColorSample source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(ref ColorSample destination)
    {
        // Unlike the other overloads this one writes outward: it puts this value's normalized form
        // into the destination passed by ref.
        destination.SetMinimum(GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceK source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(NormalizedVector4SourceL source)
    {
        SetMinimum(source.GetMinimum());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector2 ToRawVector2()
    {
        return new System.Numerics.Vector2(
            (short)PackedValue(),
            (short)(PackedValue() >> 0x10));
    }

    /// <summary>
    /// Values compare equal only when their packed bits match, so two inputs that round and clamp
    /// to the same shorts are equal.
    /// </summary>
    public override readonly bool Equals(object obj) => obj is NormalizedShort2 && Equals((NormalizedShort2)obj);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(NormalizedShort2 other) => PackedValue().Equals(other.PackedValue());
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override readonly int GetHashCode() => PackedValue().GetHashCode();

    public override readonly string ToString()
    {
        var point = ToRawVector2();
        // Prints the raw short values using invariant culture, for example "1, -1".
        return System.FormattableString.Invariant($"{point.X}, {point.Y}");
    }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static uint ConvertPositionToUInt(System.Numerics.Vector2 position)
    {
        // Clamping first keeps each rounded value within a short, so masking with 0xFFFF cannot
        // lose magnitude.
        position = System.Numerics.Vector2.Clamp(position, minBounds, maxBounds);
        // Math.Round uses round-half-to-even, so 2.5 becomes 2 and 3.5 becomes 4. A negative value
        // masked to 16 bits keeps its two's complement pattern, e.g. -1 becomes 0xFFFF.
        int vector2 = System.Convert.ToInt32(System.Math.Round(position.X)) & 0xFFFF;
        // Y goes in the high half: -1 becomes 0xFFFF << 16 = 0xFFFF0000, and ORed with X = 1 the
        // result is 0xFFFF0001.
        uint vector1 = (uint)((System.Convert.ToInt32(System.Math.Round(position.Y)) & 0xFFFF) << 0x10);
        return (uint)vector2 | vector1;
    }

    /// <summary>
    /// GetDescriptor creates a new descriptor on each call, but all instances share the one static
    /// type info.
    /// </summary>
    internal sealed class NormalizedShort2Descriptor : Encoder2<NormalizedShort2>
    {
        private static readonly Lazy<PixelDepthInfo> typeInfoLazy;

        public NormalizedShort2Descriptor()
        {
        }

		static NormalizedShort2Descriptor()
        {
            // The thread-safe Lazy builds the type info once, on first use, even under concurrent
            // calls.
            typeInfoLazy = new Lazy<PixelDepthInfo>(() => PixelDepthInfo.Create<NormalizedShort2>(DescriptorOptions.None), true);
        }

        public override PixelDepthInfo GetTypeInfo() => typeInfoLazy.Value;
    }

}

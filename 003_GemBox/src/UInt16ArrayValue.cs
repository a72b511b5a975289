/// <summary>
/// Holds a non-null ushort array, stored and returned without copying, tagged with
/// ArrayKind.UInt16Array and a profile kind that defaults to Unknown. Two instances are equal when
/// they are the same object, or when the base comparison succeeds and the arrays match element by
/// element. The hash mixes the array kind with every element, so changing the shared array changes
/// both equality and hash.
/// </summary>
internal sealed class UInt16ArrayValue : ColorSpaceBase, System.IEquatable<UInt16ArrayValue>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort[] values;

    public UInt16ArrayValue(ushort[] items)
      : this(items, ColorProfileKind.Unknown)
    {
    }

    public UInt16ArrayValue(ushort[] items, ColorProfileKind profileKind)
      : base(ArrayKind.UInt16Array, profileKind)
    {
        values = items != null ? items : throw new System.ArgumentNullException(StringTable.GetLabel(-535575365));
    }

    public ushort[] GetValues() => values;

    public override bool Equals(ColorSpaceBase other) => other is UInt16ArrayValue value && this.Equals(value);

    public bool Equals(UInt16ArrayValue other) => other != null && ((object)this == (object)other || base.Equals((ColorSpaceBase)other) && System.MemoryExtensions.SequenceEqual<ushort>(System.MemoryExtensions.AsSpan<ushort>(this.GetValues()), (System.ReadOnlySpan<ushort>)other.GetValues()));

    public override bool Equals(object obj) => obj is UInt16ArrayValue value && this.Equals(value);

    public override int GetHashCode()
    {
        var hash = default(HashBuilder);
        hash.Add(this.GetArrayKind());
        foreach (ushort value in this.GetValues())
        {
            hash.Add(value);
        }
        return hash.ToHashCode();
    }
}

/// <summary>
/// Immutable pairing of a value with an optional PixelConverter and that converter's inverse, which
/// is computed once at construction. A null converter leaves both converters null, and ToString
/// then prints only the value. Otherwise ToString appends a resource-string separator and the
/// converter.
/// </summary>
readonly struct EncodedPayload<T>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly T Value;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly PixelConverter Converter;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly PixelConverter InverseConverter;

    public EncodedPayload(T value, PixelConverter converter)
    {
        Value = value;
        Converter = converter;
        InverseConverter = converter?.Invert();
    }

    public override string ToString()
    {
        var s = Value.ToString();
        if (Converter != null)
            s += StringResources.GetString(1104348586) + Converter;

        return s;
    }
}

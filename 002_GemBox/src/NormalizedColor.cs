/// <summary>
/// Immutable RGBA color of four floats, built from components or from a Vector4 that is first
/// passed to AbsDifferenceSums.vtp with bounds 0 and 1. Equality compares all four components with
/// float.Equals. Hashing combines the same four values, so equal colors hash alike.
/// </summary>
internal readonly struct NormalizedColor : System.IEquatable<NormalizedColor> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float Red;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float Green;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float Blue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float Alpha;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public NormalizedColor(float red, float green, float blue, float alpha) : this(new System.Numerics.Vector4(red, green, blue, alpha)) {
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public NormalizedColor(System.Numerics.Vector4 vector) {
        vector = AbsDifferenceSums.vtp(vector, Min, Max);
        Red = vector.X;
        Green = vector.Y;
        Blue = vector.Z;
        Alpha = vector.W;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Numerics.Vector4 Min = System.Numerics.Vector4.Zero;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Numerics.Vector4 Max = System.Numerics.Vector4.One;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(NormalizedColor left, NormalizedColor right) {
        return left.Equals(right);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(NormalizedColor left, NormalizedColor right) {
        return !left.Equals(right);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode() {
        return System.HashCode.Combine<float, float, float, float>(Red, Green, Blue, Alpha);
    }
    public override string ToString() {
        // Formats through FormattableString.Invariant, so decimal separators do not depend on the
        // current culture.
        return System.FormattableString.Invariant(System.Runtime.CompilerServices.FormattableStringFactory.Create(ResourceStrings.ResolveString(1898440995), new object[]{Red, Green, Blue, Alpha}));
    }
    public override bool Equals(object obj) {
        // Null, or a boxed value of any other type, gives false.
        if (obj is NormalizedColor) {
            NormalizedColor other = (NormalizedColor)obj;
            return Equals(other);
        }
        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool Equals(NormalizedColor other) {
        // float.Equals treats NaN as equal to NaN and 0 as equal to -0. The == and != operators
        // therefore follow these rules rather than plain IEEE comparison.
        return Red.Equals(other.Red) && Green.Equals(other.Green) && Blue.Equals(other.Blue) && Alpha.Equals(other.Alpha);
    }
}

/// <summary>
/// Immutable value holding three float coordinates plus a Point3D color, with value equality over
/// all four. Every constructor funnels into the Vector3-and-color one. Any constructor without a
/// color argument fills in DefaultColor. So a result built with no color and one built with
/// DefaultColor passed explicitly compare equal.
/// </summary>
internal readonly struct ColorResult : System.IEquatable<ColorResult> {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float X;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float Y;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float Z;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Point3D Color;
    /// <summary>
    /// Chains through a Vector3 so the coordinates are copied in one place; the color falls back to
    /// DefaultColor.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ColorResult(float x, float y, float z) : this(new System.Numerics.Vector3(x, y, z), DefaultColor) {
    }
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ColorResult(float x, float y, float z, Point3D color) : this(new System.Numerics.Vector3(x, y, z), color) {
    }
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ColorResult(System.Numerics.Vector3 vector) : this(vector, DefaultColor) {
    }
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ColorResult(System.Numerics.Vector3 vector, Point3D color) {
        X = vector.X;
        Y = vector.Y;
        Z = vector.Z;
        Color = color;
    }
    /// <summary>
    /// Read from WhitePointKind.Default once, when the type is initialized; every color-less
    /// constructor uses this same value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly Point3D DefaultColor = WhitePointKind.Default;
    public static bool operator ==(ColorResult left, ColorResult right) {
        return left.Equals(right);
    }
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(ColorResult left, ColorResult right) {
        return !left.Equals(right);
    }
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode() {
        // Hashes the same four members that Equals compares, so equal results hash alike.
        return HashBuilder.Combine<float, float, float, Point3D>(X, Y, Z, Color);
    }
    public override string ToString() {
        // Formats only X, Y and Z, using the invariant culture, so the text is the same on every
        // locale. The color never appears, so two unequal results can print identically.
        return System.FormattableString.Invariant(System.Runtime.CompilerServices.FormattableStringFactory.Create(StringTable.GetLabel(-535609024), X, Y, Z));
    }
    public override bool Equals(object obj) {
        // Any object that is not a ColorResult, including null, is unequal; a boxed ColorResult is
        // unboxed and compared member by member.
        if (obj is ColorResult) {
            ColorResult other = (ColorResult) obj;
            return Equals(other);
        }
        return false;
    }
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool Equals(ColorResult other) {
        // Uses float.Equals rather than ==, so a NaN coordinate equals a NaN coordinate here; all
        // three coordinates and the color must match.
        return (((X.Equals(other.X)) && (Y.Equals(other.Y))) && (Z.Equals(other.Z)))
            && Color.Equals(other.Color);
    }
}

/*
 * An immutable three-float value type that converts to and from System.Numerics.Vector3, with
 * per-component equality and an invariant-culture text form.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly struct FloatVector3 : IEquatable<FloatVector3>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly float X, Y, Z;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public FloatVector3(float x, float y, float z) : this(new Vector3(x, y, z))
    {
    }

    public FloatVector3(Vector3 vector3) : this()
    {
        this.X = vector3.X;
        this.Y = vector3.Y;
        this.Z = vector3.Z;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator ==(FloatVector3 left, FloatVector3 right) => left.Equals(right);
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator !=(FloatVector3 left, FloatVector3 right) => !left.Equals(right);

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public Vector3 ToVector3() => new Vector3(this.X, this.Y, this.Z);

    public override int GetHashCode() => HashCombiner.Combine(this.X, this.Y, this.Z);

    /// <summary>
    /// Invariant culture keeps the dot as decimal separator, e.g. 1.5, 2, 3.
    /// </summary>
    public override string ToString() => FormattableString.Invariant($"{this.X}, {this.Y}, {this.Z}");

    public override bool Equals(object obj) => obj is FloatVector3 vector3F && this.Equals(vector3F);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(FloatVector3 other) => this.X.Equals(other.X) && this.Y.Equals(other.Y) && this.Z.Equals(other.Z);
}

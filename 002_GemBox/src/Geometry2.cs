/// <summary>
/// Abstract base for geometry values whose hashing and object equality are sealed here and routed
/// to the abstract AddToHash and typed Equals, so subclasses define both through those hooks.
/// ToString formats with a null format and provider. Emptiness and transparency default to false,
/// and Transform throws NotSupportedException unless overridden.
/// </summary>
internal abstract class Geometry2 : System.IEquatable<Geometry2>
{
    public abstract BoundsMode GetDescriptor();
    internal abstract void AddToHash(ref System.HashCode hash);
    public abstract bool Equals(Geometry2 other);
    public abstract string Format(string format, System.IFormatProvider provider);

    protected Geometry2() { }

    public virtual bool IsEmpty() => false;
    public virtual bool IsTransparent() => false;

    internal virtual Geometry2 Transform(in System.Numerics.Matrix3x2 matrix) => throw new System.NotSupportedException();

    public sealed override int GetHashCode()
    {
        var hash = new System.HashCode();
        this.AddToHash(ref hash);
        return hash.ToHashCode();
    }

    public sealed override bool Equals(object obj) => obj is Geometry2 other && this.Equals(other);

    public override string ToString() => this.Format(null, null);
}

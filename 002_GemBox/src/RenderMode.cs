/*
 * Abstract base for a pair of float mappings, Forward and Inverse, that subclasses supply. It
 * stores a curve value and a domain value.
 */
#nullable disable
internal abstract class RenderMode
{
    private readonly ContextType curve;
    private readonly TripleKey2 domain;

    public abstract float Forward(float x);

    public abstract float Inverse(float x);

    protected RenderMode(ContextType table, TripleKey2 composition)
    {
        curve = table;
        domain = composition;
    }

    public ContextType GetCurve()
    {
        return curve;
    }

    public TripleKey2 GetDomain()
    {
        return domain;
    }

    /// <summary>
    /// Equality compares only the curve and the domain, so two instances of different derived types
    /// with the same values count as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        return obj is RenderMode other &&
            GetCurve().Equals(other.GetCurve()) &&
            GetDomain().Equals(other.GetDomain());
    }

    public override int GetHashCode()
    {
        // Hashes the same two values that Equals compares, so equal objects get equal hashes.
        return System.HashCode.Combine(GetCurve(), GetDomain());
    }
}

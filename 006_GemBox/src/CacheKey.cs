/*
 * An immutable key made of a Uuid signature and an array of Value components, suited to hashed
 * lookups. Equals compares the signatures and then the components element by element through span
 * SequenceEqual. GetHashCode combines both through HashCombiner, so equal keys hash alike.
 */
using System;
using System.Linq;

#pragma warning disable 1591

internal readonly struct CacheKey : IEquatable<CacheKey>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Uuid signature;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Value[] components;

    public CacheKey(Uuid signature, Value[] components)
    {
        this.signature = signature;
        // A null component array is rejected. The array reference itself is kept, so later changes
        // to its elements change this key's equality and hash.
        this.components = components ?? throw new ArgumentNullException(nameof(components));
    }

    public Uuid GetSignature()
    {
        return signature;
    }

    public Value[] GetElements()
    {
        return components;
    }

    public bool Equals(CacheKey value)
    {
        return this.GetSignature().Equals(value.GetSignature()) &&
            this.GetElements().AsSpan().SequenceEqual(value.GetElements());
    }

    public override bool Equals(object obj)
    {
        if (obj is CacheKey)
        {
            CacheKey value = (CacheKey)obj;
            return this.Equals(value);
        }

        return false;
    }

    public override int GetHashCode()
    {
        return HashCombiner.Of(this.GetSignature(), this.GetElements());
    }
}

/*
 * Struct-valued set built on ValueSetBase, with a static, lazily created default instance;
 * equality goes through an inherited comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class ValueSet<T> : ValueSetBase<T> where T : struct, System.IEquatable<T>
{
    public ValueSet()
    {
    }
    public ValueSet(System.Collections.Generic.IEnumerable<T> values) : base(values)
    {
    }
    /// <summary>
    /// Runs once for each closed type T, so each T gets its own default.
    /// </summary>
    static ValueSet()
    {
        ValueSet<T>.jhk = ValueSet<T>.CreateDefault();
    }
    static ValueSet<T> CreateDefault()
    {
        ValueSet<T> set = new ValueSet<T>();
        set.__nf5396efe73940c6d9dc5729a(null);
        return set;
    }
    public bool Equals(ValueSet<T> other)
    {
        return opf(other);
    }
}

/*
 * Defines a set of struct values, built empty or from a sequence, with a shared Empty instance and
 * a typed Equals overload.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ValueSet<T0> : StructSetBase<T0> where T0 : struct, System.IEquatable<T0>
{
    public ValueSet()
    {
    }

    public ValueSet(IEnumerable<T0> e) : base(e)
    {
    }

    static ValueSet()
    {
        // The static constructor runs once per closed T0, so each element type gets its own Empty
        // instance.
        Empty = CreateEmpty();
    }

    private static ValueSet<T0> CreateEmpty()
    {
        ValueSet<T0> e = new ValueSet<T0>();
        e.wh(null);
        return e;
    }

    public bool Equals(ValueSet<T0> e)
    {
        return ahq(e);
    }
}

/*
 * Extends ValueCollection for equatable struct values, builds a shared default instance whose
 * owner is set to null, and compares instances through ContentEquals.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ValueSet<T0> : ValueCollection<T0>
    where T0 : struct, IEquatable<T0>
{
    public ValueSet()
    {
    }

    public ValueSet(IEnumerable<T0> c) : base(c)
    {
    }

    static ValueSet() { DefaultInstance = NewDefaultInstance(); }

    private static ValueSet<T0> NewDefaultInstance()
    {
        var c = new ValueSet<T0>();
        c.SetOwner(null);
        return c;
    }

    public bool Equals(ValueSet<T0> c) { return ContentEquals(c); }
}

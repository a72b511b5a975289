/*
 * Holds a set of struct values, built empty or from a sequence, with one shared Empty instance per
 * T and typed equality handed to iua.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ValueSet<T> : aqo<T> where T : struct, System.IEquatable<T> {
    public ValueSet() {
    }
    public ValueSet(System.Collections.Generic.IEnumerable<T> values) : base(values) {
    }
    static ValueSet() {
        // Runs once per closed T, before Empty is first read.
        ValueSet<T>.Empty = ValueSet<T>.CreateEmpty();
    }
    private static ValueSet<T> CreateEmpty() {
        ValueSet<T> set = new ValueSet<T>();
        set.__n9c0d665ec5417c0c1d92abbf((object)null);
        return set;
    }
    public bool Equals(ValueSet<T> other) {
        return iua(other);
    }
}

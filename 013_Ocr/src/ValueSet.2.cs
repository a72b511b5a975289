/*
 * Sets of struct values built on ValueSetBase, with one shared empty instance created at type
 * initialization and equality delegated to SetEquals.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ValueSet<T> : ValueSetBase<T> where T : struct, IEquatable<T>
{
    public ValueSet() { }
    public ValueSet(IEnumerable<T> values) : base(values) { }
    /// <summary>
    /// A static constructor runs once for each closed T, so every element type gets its own Empty
    /// instance.
    /// </summary>
    static ValueSet() => Empty = CreateEmpty();
    private static ValueSet<T> CreateEmpty()
    {
        var set = new ValueSet<T>();
        return set;
    }
    public bool Equals(ValueSet<T> other) => SetEquals(other);
}

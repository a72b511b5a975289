using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Mutable box whose equality and hash code follow the current value. Changing the value while the
/// box sits in a hashed collection leaves the entry under its old hash.
/// </summary>
internal sealed class ValueBox<T0> : IEquatable<ValueBox<T0>>
    where T0 : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T0 storedValue;

    public ValueBox() { }
    public T0 GetValue() => storedValue;
    public void SetValue(T0 value) => storedValue = value;

    public override int GetHashCode() => GetValue().GetHashCode();

    public override bool Equals(object obj) => obj is ValueBox<T0> other && Equals(other);
    /// <summary>
    /// A null argument compares unequal. Value comparison uses the default comparer for T0.
    /// </summary>
    public bool Equals(ValueBox<T0> other) => other is not null && EqualityComparer<T0>.Default.Equals(GetValue(), other.GetValue());
    public override string ToString() => GetValue().ToString();
}

/*
 * Mutable reference-type box around a struct value whose equality, hash code and text all come
 * from the value it currently holds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ValueHolder2<T> : IEquatable<ValueHolder2<T>> where T : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T value;

    public ValueHolder2()
    {
    }

    /// <summary>
    /// Returns default(T) until SetValue is called.
    /// </summary>
    public T GetValue()
    {
        return value;
    }

    /// <summary>
    /// Changing the value changes the hash code, so a holder must not be changed while it is a
    /// dictionary key or set member.
    /// </summary>
    public void SetValue(T newValue)
    {
        value = newValue;
    }

    public override int GetHashCode()
    {
        return GetValue().GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Null or any object that is not a ValueHolder2<T> becomes null through as and compares
        // false.
        return Equals(obj as ValueHolder2<T>);
    }

    public bool Equals(ValueHolder2<T> other)
    {
        if (other == null)
        {
            return false;
        }
        return EqualityComparer<T>.Default.Equals(GetValue(), other.GetValue());
    }

    public override string ToString()
    {
        return GetValue().ToString();
    }
}

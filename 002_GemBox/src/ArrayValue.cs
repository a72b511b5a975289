/*
 * Holds an array of T as the value of a collection-kind BaseValue, and lets callers read or
 * replace it either directly or through a boxed object.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class ArrayValue<T> : BaseValue, IValueContainer<T[]>, Cloneable, CloneableBase2<Cloneable>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T[] values;

    protected ArrayValue(UShortValue<T[]> type)
        : base(type)
    {
    }

    protected ArrayValue(TagKind kind)
        : base(kind)
    {
    }

    internal ArrayValue(ArrayValue<T> other)
        : base(other)
    {
    }

    [SpecialName]
    public override bool IsCollection() => true;

    [SpecialName]
    public T[] GetValue() => values;

    [SpecialName]
    public void SetValue(T[] value) => values = value;

    public override object GetBoxedValue() => GetValue();

    /// <summary>
    /// Accepts three inputs. Null clears the array. An object whose runtime type is exactly T[] is
    /// stored by reference. A single T is wrapped in a new one-element array, so for
    /// ArrayValue&lt;int&gt; a boxed 5 becomes { 5 }. Anything else returns false and leaves the
    /// value unchanged, and because the type test is exact, subclasses of T are rejected.
    /// </summary>
    public override bool TrySetValue(object value)
    {
        if (value == null)
        {
            SetValue(null);
            return true;
        }

        Type type = value.GetType();
        if (value.GetType() == typeof(T[]))
        {
            SetValue((T[])value);
            return true;
        }

        if (type == typeof(T))
        {
            SetValue(new T[1] { (T)value });
            return true;
        }

        return false;
    }
}

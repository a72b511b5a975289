/*
 * Stores one nullable value of type T for a cell, exposes it boxed, and formats it with a name
 * lookup first and the subclass's FormatValue second.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class ValueBase<T> : CellBase, IValueHolder2<T>, CloneableValue, IDeepCopy<CloneableValue>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T? _value;

    protected abstract string FormatValue();

    protected ValueBase(ValueSeries<T> aspEntityFactory) : base(aspEntityFactory)
    {
    }

    protected ValueBase(ValueSource aspBase) : base(aspBase)
    {
    }

    internal ValueBase(CellBase tag) : base(tag)
    {
    }

    [SpecialName]
    public T? GetValue2() => _value;

    [SpecialName]
    public void SetValue(T? value) => _value = value;

    public override object? GetBoxedValue() => GetValue2();

    public override bool TryAssign(object? value)
    {
        if (value == null)
        {
            SetValue(default(T));
            return true;
        }

        // Only an exact runtime type match is accepted. An int passed to a ValueBase<long>, or an
        // instance of a subclass of T, returns false and leaves the value unchanged.
        if (value.GetType() == typeof(T))
        {
            SetValue((T?)value);
            return true;
        }

        return false;
    }
    
    public override string? ToString()
    {
        if (GetValue2() == null)
            return null;

        // A name found for this tag id and value wins, and FormatValue is used only when the
        // lookup returns null.
        return ValueNameAttribute.LookupName(GetTagId(), GetValue2()) ?? FormatValue();
    }
}

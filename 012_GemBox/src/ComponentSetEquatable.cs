/*
 * Gives subclasses value equality: two instances of any ComponentSetEquatable types are equal when
 * their edge modes match and their value arrays hold equal elements in the same order, compared
 * with the default comparer.
 */
using System;
using System.Diagnostics;

internal abstract class ComponentSetEquatable : EquatableBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly EdgeMode edgeMode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FloatWithValue[] values;

    protected ComponentSetEquatable(EdgeMode edgeMode, params FloatWithValue[] values)
    {
        this.edgeMode = edgeMode;
        this.values = values;
    }

    protected EdgeMode GetEdgeMode() => edgeMode;

    protected FloatWithValue[] GetValues() => values;

    public override bool Equals(EquatableBase other)
    {
        if (other is ComponentSetEquatable equatable)
        {
            if (GetEdgeMode() == equatable.GetEdgeMode())
            {
                FloatWithValue[] ownValues = GetValues();
                // A null own array is never equal, even to another null; a null array on the other
                // side acts as an empty span.
                if (ownValues == null)
                    return false;

                return new ReadOnlySpan<FloatWithValue>(ownValues).SequenceEqual(new ReadOnlySpan<FloatWithValue>(equatable.GetValues()), null);
            }

            return false;
        }

        return false;
    }
}

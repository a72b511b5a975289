/*
 * Extension methods that hand a comparable value to a Constraint: one returns the result of Check,
 * the other the result of IsSatisfied.
 */
using System;

internal static class ComparableExtensions
{
    public static T ToRangeValue<T>(this T value, Constraint<T> constraint) where T : IComparable<T>
    {
        return constraint.Check(value);
    }

    public static bool IsWithinRange<T>(this T value, Constraint<T> constraint) where T : IComparable<T>
    {
        return constraint.IsSatisfied(value);
    }
}

/*
 * Compares calculation values for use as dictionary or set keys. Two values are equal when both
 * are null, when they are the same instance, or when they have the same value type and equal
 * content, with text and error text matching case-insensitively. Hash codes follow the same rules,
 * hashing strings upper-cased so that case variants collide. One shared instance is handed out by
 * GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

internal sealed class ObjectComparer : IEqualityComparer<CalcValue>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ObjectComparer instance = new();

    public static ObjectComparer GetInstance()
    {
        return instance;
    }

    public bool Equals(CalcValue a, CalcValue b)
    {
        if (a == null && b == null)
            return true;

        if (a == null || b == null)
            return false;

        if (ReferenceEquals(a, b))
            return true;

        // Different value types never match, so a number never equals text that looks like it.
        if (a.GetValueType() != b.GetValueType())
            return false;

        // Text and error text ignore case, so "abc" equals "ABC"; any other value type throws.
        return a.GetValueType() switch
        {
            CellValueType2.NoValue => true,
            CellValueType2.Boolean => ((BooleanNode)a).GetValue().Equals(((BooleanNode)b).GetValue()),
            CellValueType2.Numeric => ((NumericValue)a).GetValue4().Equals(((NumericValue)b).GetValue4()),
            CellValueType2.DateTime => ((DateTimeValue)a).GetValue2().Equals(((DateTimeValue)b).GetValue2()),
            CellValueType2.Character => string.Equals(((CharacterToken)a).GetValue3(), ((CharacterToken)b).GetValue3(), StringComparison.OrdinalIgnoreCase),
            CellValueType2.Error => string.Equals(((ErrorValue3)a).GetText(), ((ErrorValue3)b).GetText(), StringComparison.OrdinalIgnoreCase),
            _ => throw new NotImplementedException()
        };
    }

    public int GetHashCode(CalcValue a)
    {
        if (a == null)
            return 0;

        // Null text hashes to 0. Other text is upper-cased with the invariant culture, so "abc"
        // and "ABC" share a hash.
        return a.GetValueType() switch
        {
            CellValueType2.NoValue => 0,
            CellValueType2.Boolean => ((BooleanNode)a).GetValue() ? 1 : 0,
            CellValueType2.Numeric => ((NumericValue)a).GetValue4().GetHashCode(),
            CellValueType2.DateTime => ((DateTimeValue)a).GetValue2().GetHashCode(),
            CellValueType2.Character => ((CharacterToken)a).GetValue3()?.ToUpper(CultureInfo.InvariantCulture).GetHashCode() ?? 0,
            CellValueType2.Error => ((ErrorValue3)a).GetText()?.ToUpper(CultureInfo.InvariantCulture).GetHashCode() ?? 0,
            _ => throw new NotImplementedException()
        };
    }
}

/*
 * Converts loosely typed values to text, numbers, characters, dates and normalized forms, and
 * tests what kind of value something is. Sequences are mostly reduced to their first item through
 * FirstItem, while FlattenInto expands them item by item instead. Formatting and parsing take
 * their format provider from the context's bqit. Target types that ConvertValue has no built-in
 * case for go to the context's own conversion method. Floating-point values can be cut to a fixed
 * number of digits by TrimToPrecision or TruncateDouble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal static partial class ValueConversions
{
    /// <summary>
    /// Only the types listed here get a built-in case in ConvertValue; any other target type,
    /// nullable forms included, goes to the context.
    /// </summary>
    private static readonly Dictionary<System.Type, TypeCode> typeCodes = new Dictionary<System.Type, TypeCode>
        {
            { typeof(bool), TypeCode.Boolean },
            { typeof(sbyte), TypeCode.SByte },
            { typeof(byte), TypeCode.Byte },
            { typeof(short), TypeCode.Int16 },
            { typeof(ushort), TypeCode.UInt16 },
            { typeof(int), TypeCode.Int32 },
            { typeof(uint), TypeCode.UInt32 },
            { typeof(long), TypeCode.Int64 },
            { typeof(ulong), TypeCode.UInt64 },
            { typeof(float), TypeCode.Single },
            { typeof(double), TypeCode.Double },
            { typeof(decimal), TypeCode.Decimal },
            { typeof(char), TypeCode.Char },
            { typeof(string), TypeCode.String },
            { typeof(DateTime), TypeCode.DateTime },
        };
    private static T ConvertTo<T>(object value, EvaluationContext2 context)
    {
        return (T)context.__nf748ff19fbe0b163aa31fe92(value, typeof(T));
    }
    /// <summary>
    /// Returns the first item only, or null when the sequence is empty; a null first item is also
    /// returned as null.
    /// </summary>
    public static object FirstItem(System.Collections.IEnumerable items)
    {
        foreach (object item in items)
        {
            return item;
        }
        return null;
    }

    public static System.Nullable<double> TryToDouble(object value, EvaluationContext2 context)
    {
        try
        {
            return ToDouble(value, context);
        }
        catch
        {
            return null;
        }
    }

    public static char ToChar(object value, EvaluationContext2 context)
    {
        var text = ToText(value, context);
        // Uses the first character of ToText's result; null or empty input gives '\0'.
        return !string.IsNullOrEmpty(text) ? text[0] : '\0';
    }

    public static string ToText(object value, EvaluationContext2 context)
    {
        if (value is null)
        {
            return string.Empty;
        }

        // Strings are checked before IEnumerable because a string is itself a sequence of chars
        // and would otherwise be reduced to its first character.
        if (value is string text)
        {
            return text;
        }

        // When the context's check is true, a double goes through decimal, which keeps at most 15
        // significant digits, so 0.1 + 0.2 prints as 0.3 rather than 0.30000000000000004. NaN,
        // infinities and values outside decimal's range throw OverflowException.
        if (value is double number && context.__n6a6f1ce9e8beb965c7fe13cd())
        {
            return ((decimal)number).ToString(null, context.bqit());
        }

        if (value is IFormattable formattable)
        {
            return formattable.ToString(null, context.bqit());
        }

        // Other sequences are rendered by their first item, recursively, so an empty sequence
        // gives an empty string.
        if (value is System.Collections.IEnumerable items)
        {
            return ToText(FirstItem(items), context);
        }

        return value.ToString();
    }

    public static void FlattenInto(object value, IList<string> target, EvaluationContext2 context)
    {
        if (value is null)
        {
            // Unlike ToText, null is kept as a null entry, and sequences below are expanded
            // recursively so that every nested item lands in target in order.
            target.Add(null);
            return;
        }

        if (value is string text)
        {
            target.Add(text);
        }
        else if (value is IFormattable formattable)
        {
            target.Add(formattable.ToString(null, context.bqit()));
        }
        else if (value is System.Collections.IEnumerable items)
        {
            foreach (object item in items)
            {
                FlattenInto(item, target, context);
            }
        }
        else if (value is bool)
        {
            // bool is not IFormattable, so it reaches this branch, where true becomes "TRUE"
            // instead of "True".
            target.Add(value.ToString().ToUpperInvariant());
        }
        else
        {
            target.Add(value.ToString());
        }
    }

    /// <summary>
    /// Collapses a value to bool, double, DateTime, string, an ExtendedValue or null. Every integer
    /// type becomes double, and a char becomes a one-character string.
    /// </summary>
    public static object NormalizeValue(object value, bool trim)
    {
        switch (System.Convert.GetTypeCode(value))
        {
            case TypeCode.Boolean:
                return (bool)value;
            case TypeCode.Byte:
                return (double)(byte)value;
            case TypeCode.SByte:
                return (double)(sbyte)value;
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.UInt16:
                return (double)(ushort)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.UInt32:
                return (double)(uint)value;
            case TypeCode.Int64:
                return (double)(long)value;
            case TypeCode.UInt64:
                return (double)(ulong)value;
            case TypeCode.Single:
                // Both branches of this conditional are typed double, so a float comes back boxed
                // as double whether or not trim is set.
                return trim ? TrimToPrecision((float)value) : (float)value;
            case TypeCode.Double:
                return trim ? TrimToPrecision((double)value) : (double)value;
            case TypeCode.Decimal:
                return trim ? TrimToPrecision(decimal.ToDouble((decimal)value)) : decimal.ToDouble((decimal)value);
            case TypeCode.DateTime:
                return (DateTime)value;
            case TypeCode.String:
                return (string)value;
            case TypeCode.Char:
                return ((char)value).ToString();
            default:
                // null has TypeCode.Empty, lands here, matches neither test and returns null. A
                // sequence is normalized through its first item.
                if (value is IEnumerable items)
                {
                    return NormalizeValue(FirstItem(items), trim);
                }

                if (value is ExtendedValue)
                {
                    return value;
                }

                return null;
        }
    }

    public static bool IsNumeric(object value)
    {
        TypeCode typeCode = System.Convert.GetTypeCode(value);
        // TypeCode's order puts SByte through DateTime in one range, so Decimal and DateTime count
        // as numeric, while Boolean, Char and String do not.
        return typeCode is >= TypeCode.SByte and <= TypeCode.DateTime;
    }

    public static bool IsWiderNumericType(System.Type first, System.Type second)
    {
        var order = new List<System.Type> { typeof(byte), typeof(short), typeof(int), typeof(long), typeof(decimal), typeof(float), typeof(double) };
        // Rank in this list decides, and types missing from it, such as sbyte, ushort, uint or
        // ulong, make the result false. For (double, int) the indexes are 6 and 2, giving true;
        // decimal ranks below float.
        return order.Contains(first) && order.Contains(second) && order.IndexOf(first) > order.IndexOf(second);
    }

    public static object ConvertValue(object value, System.Type targetType, EvaluationContext2 context)
    {
        // Looks up the exact Type, so only the listed types avoid the context's conversion.
        if (!typeCodes.TryGetValue(targetType, out var typeCode))
        {
            return context.__nf748ff19fbe0b163aa31fe92(value, targetType);
        }

        switch (typeCode)
        {
            case TypeCode.Boolean:
                return ToBoolean(value, context);
            case TypeCode.Byte:
                return (byte)ToDouble(value, context);
            case TypeCode.SByte:
                return (sbyte)ToDouble(value, context);
            case TypeCode.Int16:
                return (short)ToDouble(value, context);
            case TypeCode.UInt16:
                return (ushort)ToDouble(value, context);
            case TypeCode.Int32:
                return (int)ToDouble(value, context);
            case TypeCode.UInt32:
                return (uint)ToDouble(value, context);
            case TypeCode.Int64:
                return (long)ToDouble(value, context);
            case TypeCode.UInt64:
                return (ulong)ToDouble(value, context);
            case TypeCode.Single:
                return (float)ToDouble(value, context);
            case TypeCode.Double:
                return ToDouble(value, context);
            case TypeCode.Decimal:
                // The double-to-decimal cast throws OverflowException for NaN, infinities and
                // values beyond decimal's range.
                return (decimal)ToDouble(value, context);
            case TypeCode.DateTime:
                return ToDateTime(value, context);
            case TypeCode.Char:
                return ToChar(value, context);
            default:
                // TypeCode.String is the one listed code left for this branch.
                return ToText(value, context);
        }
    }
    public static double TrimToPrecision(double value)
    {
        // A value equal to its long conversion counts as whole and is returned unchanged; any
        // other value is formatted, trimmed as text and parsed back.
        if (value == (long)value)
        {
            return value;
        }

        // Formatting with the invariant culture makes the decimal separator '.', which the search
        // below relies on.
        var text = value.ToString(ResourceStrings.GetString(-1865224156), System.Globalization.CultureInfo.InvariantCulture);
        var dotIndex = text.IndexOf('.');
        if (dotIndex >= 0)
        {
            // The number of digits kept after the dot. When the text starts with the prefix tested
            // below, each zero right after the dot adds one more.
            var digits = 17;
            if (text.StartsWith(ResourceStrings.GetString(-1865300842), StringComparison.Ordinal))
            {
                var length = text.Length;
                for (var i = dotIndex + 1; i < length && text[i] == '0'; i++)
                {
                    digits++;
                }
            }

            var exponentIndex = text.LastIndexOf('E');
            if (exponentIndex < 0)
            {
                exponentIndex = text.Length;
            }

            // Digits beyond the budget, between the dot and the exponent or the end of the text,
            // are cut, not rounded. For "1.23456789012345678901" the dot is at 1 and the length is
            // 22, so excess = 22 - 1 - 17 - 1 = 3, and the last three digits are removed.
            var excess = exponentIndex - dotIndex - digits - 1;
            if (excess > 0)
            {
                text = text.Remove(exponentIndex - excess, excess);
            }
        }

        // Parsed with the invariant culture, matching the formatting above.
        return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static double TruncateDouble(double value)
    {
        if (value == (long)value)
        {
            return value;
        }

        // Keeps 17 decimal places by truncation: the fractional part is scaled by 10^17, truncated
        // and scaled back. For 2.5 the whole part is 2 and the fraction 0.5 becomes 5e16, giving
        // 2.5 again.
        double scale = System.Math.Pow(10d, 17d);
        // The double-to-decimal conversion keeps at most 15 significant digits and throws
        // OverflowException for NaN, infinities or values beyond decimal's range.
        var number = (decimal)value;
        var whole = System.Math.Truncate(number);
        return (double)(whole + System.Math.Truncate((number - whole) * (decimal)scale) / (decimal)scale);
    }

    public static bool IsDateLike(object value, EvaluationContext2 context)
    {
        // null matches no case and gives false. A string counts when DateTime.TryParse accepts it
        // with the context's format provider, and a sequence is judged by its first item.
        switch (value)
        {
            case DateTime _:
                return true;
            case string text:
                return DateTime.TryParse(text, context.bqit(), DateTimeStyles.None, out _);
            case System.Collections.IEnumerable items:
                return IsDateLike(FirstItem(items), context);
            default:
                return false;
        }
    }

    public static bool IsExcelZeroDate(object value, EvaluationContext2 context)
    {
        switch (value)
        {
            case DateTime date:
                // A DateTime matches when its date part equals the constant date here, whatever
                // its time of day.
                return date.Date == new DateTime(1899, 12, 31);
            case string text:
                // Strings count when TimeSpan.TryParse accepts them with the current culture, so
                // "12:30" qualifies, and so does a bare "5", read as five days.
                return TimeSpan.TryParse(text, out _);
            case System.Collections.IEnumerable items:
                return IsExcelZeroDate(FirstItem(items), context);
            default:
                return false;
        }
    }

    /// <summary>
    /// Divides the ticks by TicksPerMillisecond as a decimal, rounds with Math.Round's default
    /// to-even midpoint rule, multiplies back and keeps Kind. 15000 ticks (1.5 ms) become 20000,
    /// and 25000 ticks (2.5 ms) also become 20000.
    /// </summary>
    public static DateTime RoundToMilliseconds(this DateTime value)
    {
        // Rounds to the nearest millisecond.
        return new DateTime((long)((Math.Round(value.Ticks / (decimal)TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond)), value.Kind);
    }
}

/*
 * Throw helpers for argument checks: each public method ends by throwing an ArgumentException,
 * ArgumentNullException or ArgumentOutOfRangeException and never returns normally. The public
 * Throw methods build a message from StringTable labels around the parameter name. The range
 * helpers also add the generic type name, the bound and the offending value. They then pass the
 * message to one of the last three methods, which only create and throw the exception. NoInlining
 * keeps each throw path as a separate call instead of copying it into callers.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ArgumentGuard2
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowIfNull(string paramName)
    {
        ArgumentGuard2.ThrowArgumentNull(paramName, StringTable.GetLabel(-535572153) + paramName + StringTable.GetLabel(-535572119));
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowIfNullOrInvalid(string value, string paramName)
    {
        // A null value gets ArgumentNullException. Any other value falls through to an
        // ArgumentException with a different trailing label, so a non-null call always throws as
        // well.
        if (value == null)
        {
            ArgumentGuard2.ThrowArgumentNull(paramName, StringTable.GetLabel(-535572153) + paramName + StringTable.GetLabel(-535572119));

            return;
        }

        ArgumentGuard2.ThrowArgument(StringTable.GetLabel(-535572153) + paramName + StringTable.GetLabel(-535572333), paramName);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowOutOfRange<T>(T value, T min, string paramName)
    {
        // The message reads label, name, label, type, label, min, label, value; for int with min 0
        // and value -1, both numbers appear in that order.
        ArgumentGuard2.ThrowArgumentOutOfRange(paramName, $"{StringTable.GetLabel(-535572153)}{paramName}{StringTable.GetLabel(-535572308)}{typeof(T)}{StringTable.GetLabel(-535572314)}{min}{StringTable.GetLabel(-535572287)}{value}");
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowOutOfRangeExclusive<T>(T value, T max, string paramName)
    {
        ArgumentGuard2.ThrowArgumentOutOfRange(paramName, $"{StringTable.GetLabel(-535572153)}{paramName}{StringTable.GetLabel(-535572308)}{typeof(T)}{StringTable.GetLabel(-535572226)}{max}{StringTable.GetLabel(-535572287)}{value}");
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotWithin<T>(T value, T min, string paramName)
    {
        ArgumentGuard2.ThrowArgumentOutOfRange(paramName, $"{StringTable.GetLabel(-535572153)}{paramName}{StringTable.GetLabel(-535572308)}{typeof(T)}{StringTable.GetLabel(-535572459)}{min}{StringTable.GetLabel(-535572287)}{value}");
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotLessThan<T>(T value, T min, string paramName)
    {
        ArgumentGuard2.ThrowArgumentOutOfRange(paramName, $"{StringTable.GetLabel(-535572153)}{paramName}{StringTable.GetLabel(-535572308)}{typeof(T)}{StringTable.GetLabel(-535572429)}{min}{StringTable.GetLabel(-535572287)}{value}");
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotBetween<T>(T value, T min, T max, string paramName)
    {
        ArgumentGuard2.ThrowArgumentOutOfRange(paramName, $"{StringTable.GetLabel(-535572153)}{paramName}{StringTable.GetLabel(-535572308)}{typeof(T)}{StringTable.GetLabel(-535572403)}{min}{StringTable.GetLabel(-535572382)}{max}{StringTable.GetLabel(-535572287)}{value}");
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowArgumentInvalid(int actual, string paramName)
    {
        // The actual number sits between two labels; the parameter name goes only into the
        // exception, not into the message.
        ThrowArgument($"{StringTable.GetLabel(-535571554)}{actual}{StringTable.GetLabel(-535622726)}", paramName);
    }


    /// <summary>
    /// The argument order here is message then name, as in the ArgumentException constructor, while
    /// the two helpers below take the name first like their own exceptions; mixing them up would
    /// put the message where the parameter name belongs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowArgument(string message, string paramName)
    {
        throw new ArgumentException(message, paramName);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowArgumentNull(string paramName, string message)
    {
        throw new ArgumentNullException(paramName, message);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowArgumentOutOfRange(string paramName, string message)
    {
        throw new ArgumentOutOfRangeException(paramName, message);
    }
}

/*
 * Throws ArgumentNullException naming the parameter when value is null, and NotNull plus
 * DoesNotReturn let nullable analysis treat value as non-null afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal static class ArgumentGuard
{
    public static void ThrowIfNull([NotNull] object value, string paramName)
    {
        if (value == null)
        {
            ThrowArgumentNull(paramName);
        }
    }
    [DoesNotReturn]
    internal static void ThrowArgumentNull(string paramName)
    {
        throw new ArgumentNullException(paramName);
    }
}

/*
 * Argument checks: ThrowIfNull delegates to ArgumentNullException.ThrowIfNull, and
 * ThrowNullArgument always throws, which DoesNotReturn tells flow analysis.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal static class Guard
{
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public static void ThrowIfNull([NotNull] object value, string paramName)
   {
      ArgumentNullException.ThrowIfNull(value, paramName);
   }

   [DoesNotReturn]
   internal static void ThrowNullArgument(string paramName)
   {
      throw new ArgumentNullException(paramName);
   }
}

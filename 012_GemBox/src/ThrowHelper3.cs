/*
 * Central throw helpers kept out of line by NoInlining. Each one builds a RenderException,
 * NotSupportedException or ArgumentException, adding a resource prefix to the reason where one
 * applies, and throws it at once.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ThrowHelper3
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Exception ThrowFormatError(string paramName) => throw new RenderException(paramName);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Exception ThrowUnsupportedOperation(string reason) => throw new NotSupportedException(StringResources.GetString(1104327895) + reason);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Exception ThrowUnsupportedType(string reason) => throw new NotSupportedException(StringResources.GetString(1104327910) + reason);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Exception ThrowUnsupportedMember(string reason) => throw new NotSupportedException(StringResources.GetString(1104327729) + reason);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Exception ThrowUnknownError() => throw new RenderException(StringResources.GetString(1104327722));

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void ThrowNotSupported(string reason) => throw new NotSupportedException(reason);

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void ThrowArgument(string reason) => throw new ArgumentException(reason);
}

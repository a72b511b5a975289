internal static class ArgumentGuards
{
    /// <summary>
    /// The throw lives in a separate method so this check stays small enough to be inlined at call
    /// sites.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void RequireNotNull([System.Diagnostics.CodeAnalysis.NotNull] object value, string paramName)
    {
        if (value is null)
            ThrowNullArgument(paramName);
    }

    /// <summary>
    /// Marked as never returning, so callers' null-state analysis treats the argument as non-null
    /// after the check.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.DoesNotReturn]
    internal static void ThrowNullArgument(string paramName) => throw new System.ArgumentNullException(paramName);
}

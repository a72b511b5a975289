using System;
using System.Diagnostics.CodeAnalysis;

internal abstract class FunctionEvaluator {
    protected FunctionEvaluator() {
    }
    /// <summary>
    /// Returns <see langword="true"/> and the exception to throw when the buffers are not valid.
    /// </summary>
    internal abstract bool TryValidate(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception? exception);
    /// <summary>
    /// Null checks come first because a null array converts to an empty span and would reach
    /// TryValidate unnoticed.
    /// </summary>
    internal void ValidateArrays(double[] input, double[] output) {
        if (input is null)
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898123415));
        if (output is null)
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898123402));
        if (TryValidate(input, output, out var exception))
            throw exception;
    }
    /// <summary>
    /// Throws when the buffers are not valid.
    /// </summary>
    public void ValidateSpans(Span<double> input, Span<double> output) {
        // TryValidate returns true on failure, so a true result throws.
        if (TryValidate(input, output, out var exception))
            throw exception;
    }
}

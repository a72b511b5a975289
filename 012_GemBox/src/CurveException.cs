/*
 * Exception for curve-related failures, passing message and optional inner exception to
 * RenderException.
 */
using System;

internal sealed class CurveException : RenderException
{
    public CurveException(string message)
        : base(message)
    {
    }

    public CurveException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

/*
 * Three overloads build a Kernel with default settings, with a given precision, or with a
 * precision plus options, and return what Canvas2's __n06625523b0600d6e1f3bf54b gives back for it.
 */
using System.Diagnostics.CodeAnalysis;

internal static class ContentStreamExtensions
{
    public static Canvas2 WithDefaultOperator(this Canvas2 stroke)
    {
        return stroke.__n06625523b0600d6e1f3bf54b(new Kernel());
    }

    public static Canvas2 WithDefaultOperator(this Canvas2 stroke, int precision)
    {
        return stroke.__n06625523b0600d6e1f3bf54b(new Kernel(precision));
    }

    public static Canvas2 WithDefaultOperator(this Canvas2 stroke, int precision, Context options)
    {
        return stroke.__n06625523b0600d6e1f3bf54b(new Kernel(precision), options);
    }
}
